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

		public partial class Drawable
		{
			public const int azul_20x20 = 2130837504;
			public const int border_drawable_entry = 2130837505;
			public const int border_drawable_pickerblue = 2130837506;
			public const int celeste_20x20 = 2130837507;
			public const int celular = 2130837508;
			public const int cerrar_sesion = 2130837509;
			public const int cod_financiamiento = 2130837510;
			public const int contrasenia = 2130837511;
			public const int cronograma = 2130837512;
			public const int descargar_pdf = 2130837513;
			public const int detalle_financiamiento = 2130837514;
			public const int email = 2130837515;
			public const int estado_de_cuenta = 2130837516;
			public const int imagen_aficiliacion_app = 2130837517;
			public const int login3 = 2130837518;
			public const int logo100x100 = 2130837519;
			public const int mis_financiamientos = 2130837520;
			public const int nom_usuario = 2130837521;
			public const int num_documento = 2130837522;
			public const int recuperar_contrasena = 2130837523;
			public const int simulador = 2130837524;
			public const int triangulo_blaco = 2130837525;
			public const int triangulo_plomo = 2130837526;
			public const int circulo_azul_para_fondos = 2130837527;
			public const int circulo_blanco = 2130837528;
			public const int medio = 2130837529;
			public const int medioNeg = 2130837530;
			public const int negativo = 2130837531;
			public const int negativoNeg = 2130837532;
			public const int positivo = 2130837533;
			public const int positivoNeg = 2130837534;
			public const int restaSigno = 2130837535;
			public const int sumaSigno = 2130837536;

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}
		}

		public partial class Style
		{
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
