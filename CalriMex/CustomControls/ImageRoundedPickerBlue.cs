/*
 * A variant of the picker with only a right-hand image, holding the image name, its size, its
 * alignment and a line color as bindable properties read and written through GetValue and
 * SetValue. It has no left image or left alignment, and its alignment uses
 * ImageAlignmentPickerBlue rather than ImageAlignmentPicker. Its defaults match the other picker:
 * an empty image name, a 10 by 8 size, a white line, Right alignment and a height of 40.
 */
using Xamarin.Forms;

namespace CalriMex.CustomControls
{
    public class ImageRoundedPickerBlue : Picker
    {
        public static readonly BindableProperty ImageRightProperty =
           BindableProperty.Create("ImageRight", typeof(string), typeof(ImagePlaceHolderEntry), string.Empty);

        public static readonly BindableProperty LineColorProperty =
           BindableProperty.Create("LineColor", typeof(Color), typeof(ImagePlaceHolderEntry), Color.White);

        public static readonly BindableProperty ImageHeightProperty =
          BindableProperty.Create("ImageHeight", typeof(int), typeof(ImagePlaceHolderEntry), 8);

        public static readonly BindableProperty ImageWidthProperty =
          BindableProperty.Create("ImageWidth", typeof(int), typeof(ImagePlaceHolderEntry), 10);

        /// <summary>
        /// With no left image, this is the only alignment setting, and it defaults to Right.
        /// </summary>
        public static readonly BindableProperty ImageRightAlignmentProperty =
             BindableProperty.Create("ImageRightAlignment", typeof(ImageAlignmentPickerBlue), typeof(ImagePlaceHolderEntry), ImageAlignmentPickerBlue.Right);

        public ImageRoundedPickerBlue()
        {
            // Uses the same 40-unit starting height as ImageRoundedPicker; a later assignment
            // replaces it.
            HeightRequest = 40;
        }

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public int ImageWidth
        {
            get => (int)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public int ImageHeight
        {
            get => (int)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }


        public string ImageRight
        {
            get => (string)GetValue(ImageRightProperty);
            set => SetValue(ImageRightProperty, value);
        }

        public ImageAlignmentPickerBlue ImageRightAlignment
        {
            get => (ImageAlignmentPickerBlue)GetValue(ImageRightAlignmentProperty);
            set => SetValue(ImageRightAlignmentProperty, value);
        }
    }
}
