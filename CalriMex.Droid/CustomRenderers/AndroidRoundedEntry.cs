/*
 * Android renderer for RoundedEntry that only swaps the native field's background for the
 * border_drawable_entry resource.
 */
using Android.Content;
using CalriMex.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ResourcesCompat = AndroidX.Core.Content.Resources.ResourcesCompat;

[assembly: ExportRenderer(typeof(CalriMex.CustomControls.RoundedEntry), typeof(AndroidRoundedEntry))]
namespace CalriMex.Droid.CustomRenderers
{
    public class AndroidRoundedEntry : EntryRenderer
    {
        public AndroidRoundedEntry(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // There is no first-attach check here, so the background is set again on every element
            // change while a native control exists.
            base.OnElementChanged(e);

            // Set border color click
            if (Control != null)
                Control.SetBackground(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.border_drawable_entry, null));
        }
    }
}
