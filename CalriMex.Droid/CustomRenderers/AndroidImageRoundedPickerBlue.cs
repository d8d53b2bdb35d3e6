/*
 * Android renderer for ImageRoundedPickerBlue that shows one drawable resource after the picker
 * text and applies the border_drawable_pickerblue background. The element is kept on first attach
 * so the scaling helpers can read its ImageWidth and ImageHeight.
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


[assembly: ExportRenderer(typeof(ImageRoundedPickerBlue), typeof(AndroidImageRoundedPickerBlue))]
namespace CalriMex.Droid.CustomRenderers
{
    public class AndroidImageRoundedPickerBlue : PickerRenderer

    {
        private ImageRoundedPickerBlue element = null;

        public AndroidImageRoundedPickerBlue(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // Only the first attach configures the control.
            if (e.OldElement != null || e.NewElement == null)
                return;

            element = (ImageRoundedPickerBlue)Element;

            var control = Control;
            // Only ImageRight is drawn here; Image and ImageWidth play no part in this path.
            if (!string.IsNullOrEmpty(element.ImageRight))
            {

                // Both alignment values put the image in the right slot, so ImageRightAlignment
                // does not change the layout.
                switch (element.ImageRightAlignment)
                {

                    case (CustomControls.ImageAlignmentPickerBlue.Left):
                        control.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable2(element.ImageRight), null);
                        break;
                    case (CustomControls.ImageAlignmentPickerBlue.Right):
                        control.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable2(element.ImageRight), null);
                        break;
                }
                

            }

            control.CompoundDrawablePadding = 25;

            Android.Graphics.Color color = element.LineColor.ToAndroid();
            // The tint applies to the background present now, which is then replaced by the
            // pickerblue border drawable.
            Control.Background.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
            // Set border color click
            if (Control != null)
                Control.SetBackground(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.border_drawable_pickerblue, null));
        }

        private BitmapDrawable GetDrawable(string imageEntryImage)
        {
            // Scales the named drawable to twice ImageWidth by twice ImageHeight.
            int imageResource = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);

            var image = ContextCompat.GetDrawable(Context, imageResource);

            Bitmap bitmap = ((BitmapDrawable)image).Bitmap;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (element.ImageWidth * 2), (element.ImageHeight * 2), true));

        }

        private BitmapDrawable GetDrawable2(string imageEntryImage)
        {
            // Fixes the width at 36 pixels and doubles the height, e.g. ImageHeight 14 gives a 36
            // by 28 bitmap; the cast requires a bitmap resource.
            int imageResource = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);

            var image = ContextCompat.GetDrawable(Context, imageResource);

            Bitmap bitmap = ((BitmapDrawable)image).Bitmap;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, 36, (element.ImageHeight * 2), true));

        }
    }
}
