/*
 * Extends the Xamarin.Forms Picker with bindable settings for a left and a right image, their
 * alignment, their size and a line color. Each setting is a CLR property that reads and writes its
 * BindableProperty through GetValue and SetValue, so XAML, bindings and styles can set it. Nothing
 * in this class draws these values; it only holds them for other code to read. The constructor
 * sets a starting height before any of them are assigned.
 */
using Xamarin.Forms;

namespace CalriMex.CustomControls
{
    public class ImageRoundedPicker : Picker
    {
        /// <summary>
        /// Image names default to the empty string rather than null, so code reading Image or
        /// ImageRight gets a string even when nothing was set.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
           BindableProperty.Create("Image", typeof(string), typeof(ImagePlaceHolderEntry), string.Empty);

        public static readonly BindableProperty ImageRightProperty =
           BindableProperty.Create("ImageRight", typeof(string), typeof(ImagePlaceHolderEntry), string.Empty);


        public static readonly BindableProperty LineColorProperty =
           BindableProperty.Create("LineColor", typeof(Color), typeof(ImagePlaceHolderEntry), Color.White);

        /// <summary>
        /// The default image size is 10 wide by 8 high. Width and height are separate properties,
        /// so setting one leaves the other at its default.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
          BindableProperty.Create("ImageHeight", typeof(int), typeof(ImagePlaceHolderEntry), 8);

        public static readonly BindableProperty ImageWidthProperty =
          BindableProperty.Create("ImageWidth", typeof(int), typeof(ImagePlaceHolderEntry), 10);

        /// <summary>
        /// The left image defaults to Left and the right image to Right, both values of
        /// ImageAlignmentPicker.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
         BindableProperty.Create("ImageAlignment", typeof(ImageAlignmentPicker), typeof(ImagePlaceHolderEntry), ImageAlignmentPicker.Left);

        public static readonly BindableProperty ImageRightAlignmentProperty =
             BindableProperty.Create("ImageRightAlignment", typeof(ImageAlignmentPicker), typeof(ImagePlaceHolderEntry), ImageAlignmentPicker.Right);

        public ImageRoundedPicker()
        {
            // Sets a 40-unit height request at construction; a HeightRequest assigned later in
            // XAML or code replaces it.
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


        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public string ImageRight
        {
            get => (string)GetValue(ImageRightProperty);
            set => SetValue(ImageRightProperty, value);
        }

        public ImageAlignmentPicker ImageAlignment
        {
            get => (ImageAlignmentPicker)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        public ImageAlignmentPicker ImageRightAlignment
        {
            get => (ImageAlignmentPicker)GetValue(ImageRightAlignmentProperty);
            set => SetValue(ImageRightAlignmentProperty, value);
        }
    }
}
