/*
 * Android renderer for ImagePlaceHolderEntry that draws a named drawable resource inside the
 * native text field and gives the field a bordered background. Setup runs once, when the renderer
 * first receives an element, and keeps that element so GetDrawable can read its size properties
 * while scaling the image.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using CalriMex.CustomControls;
using CalriMex.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ContextCompat = AndroidX.Core.Content.ContextCompat;
using ResourcesCompat = AndroidX.Core.Content.Resources.ResourcesCompat;

[assembly: ExportRenderer(typeof(ImagePlaceHolderEntry), typeof(AndroidImagePlaceHolderEntry))]
namespace CalriMex.Droid.CustomRenderers
{
    public class AndroidImagePlaceHolderEntry : EntryRenderer
    {
        private ImagePlaceHolderEntry element = null;

        public AndroidImagePlaceHolderEntry(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Only the first attach configures the control, so re-targeting or detaching leaves it
            // as it is.
            if (e.OldElement != null || e.NewElement == null)
                return;

            element = (ImagePlaceHolderEntry)Element;


            var control = Control;
            if (!string.IsNullOrEmpty(element.Image))
            {

                switch (element.ImageAlignment) {

                    // Arguments are left, top, right, bottom: Left puts the image before the text
                    // and Right after it, and any other value adds no image.
                    case (CustomControls.ImageAlignment.Left):
                      control.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(element.Image), null, null, null);
                        break;

                    case (CustomControls.ImageAlignment.Right):
                        control.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable(element.Image), null);
                        break;
                }

               
            }

            control.CompoundDrawablePadding = 25;

            Android.Graphics.Color color = element.LineColor.ToAndroid();
            // LineColor tints the background present at this point, which the next step replaces
            // with border_drawable_entry.
            Control.Background.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            // Set border color click
            if (Control != null)
                Control.SetBackground(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.border_drawable_entry, null));
        }

        private BitmapDrawable GetDrawable(string imageEntryImage)
        {
            // Looks the name up among the app's drawables and scales it to twice the element's
            // size, e.g. ImageWidth 20 and ImageHeight 15 give a 40 by 30 bitmap.
            int imageResource = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);

            var image = ContextCompat.GetDrawable(Context, imageResource);

            Bitmap bitmap = ((BitmapDrawable)image).Bitmap;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (element.ImageWidth * 2), (element.ImageHeight * 2), true));

        }
    }
}
