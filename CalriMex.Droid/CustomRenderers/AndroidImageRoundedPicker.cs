/*
 * Android renderer for ImageRoundedPicker that places two drawable resources inside the native
 * picker, one before and one after the text, and gives it the bordered entry background.
 * OnElementChanged keeps the element on first attach so GetDrawable and GetDrawable2 can read its
 * size properties while scaling.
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

[assembly: ExportRenderer(typeof(ImageRoundedPicker), typeof(AndroidImageRoundedPicker))]
namespace CalriMex.Droid.CustomRenderers
{
    public class AndroidImageRoundedPicker : PickerRenderer

    {
        private ImageRoundedPicker element = null;

        public AndroidImageRoundedPicker(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // Setup runs only on the first attach; later element changes leave the control
            // untouched.
            if (e.OldElement != null || e.NewElement == null)
                return;

            element = (ImageRoundedPicker)Element;

            var control = Control;
            if (!string.IsNullOrEmpty(element.Image))
            {

                // Images are added only when both Image and ImageRight are set; if either is
                // empty, the picker shows neither.
                if (!string.IsNullOrEmpty(element.ImageRight)) {

                    // Both alignment values give the same layout: Image in the left slot and
                    // ImageRight in the right slot.
                    switch (element.ImageAlignment)
                    {

                        case (CustomControls.ImageAlignmentPicker.Left):
                            control.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(element.Image), null, GetDrawable2(element.ImageRight), null);
                            break;
                        case (CustomControls.ImageAlignmentPicker.Right):
                            control.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(element.Image), null, GetDrawable2(element.ImageRight), null);
                            break;
                    }
                }


            }

            control.CompoundDrawablePadding = 25;

            Android.Graphics.Color color = element.LineColor.ToAndroid();
            // LineColor tints the current background, which the next step then replaces with
            // border_drawable_entry.
            Control.Background.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            // Set border color click
            if (Control != null)
                Control.SetBackground(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.border_drawable_entry, null));
        }

        private BitmapDrawable GetDrawable(string imageEntryImage)
        {
            // Scales the named drawable to twice ImageWidth by twice ImageHeight, e.g. 10 by 10
            // becomes 20 by 20.
            int imageResource = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);

            var image = ContextCompat.GetDrawable(Context, imageResource);

            Bitmap bitmap = ((BitmapDrawable)image).Bitmap;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (element.ImageWidth * 2), (element.ImageHeight * 2), true));

        }

        private BitmapDrawable GetDrawable2(string imageEntryImage)
        {
            // Width is fixed at 36 pixels while height follows the element, so ImageHeight 12
            // yields a 36 by 24 bitmap; a name with no drawable, or a resource that is not a
            // bitmap, makes the lookup or the cast fail.
            int imageResource = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);

            var image = ContextCompat.GetDrawable(Context, imageResource);

            Bitmap bitmap = ((BitmapDrawable)image).Bitmap;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, 36, (element.ImageHeight * 2), true));

        }
    }
}
