#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("CalriMex.Droid.Resource", IsApplication=true)]

namespace CalriMex.Droid
{
	// Aapt auto-generated file.
	//
	// This file is a part of the xamarin.android msbuild task.
	// It will be regenerated during the build.
	//
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
