/*
 * Extends the Forms Entry with five bindable properties: an icon name, its width and height, its
 * alignment and an underline colour. Each CLR property only reads or writes its BindableProperty,
 * so styles, bindings and code all share the same stored value.
 */
using Xamarin.Forms;

namespace CalriMex.CustomControls
{
    /// <summary>
    /// Entry with an icon, its size, its alignment and the underline colour as bindable
    /// properties; the Android renderer draws them.
    /// </summary>
    public class ImagePlaceHolderEntry : Entry
    {
        /// <summary>
        /// The string names given to Create must match the CLR property names, or bindings by name
        /// and property-changed notifications will not line up.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
           BindableProperty.Create("Image", typeof(string), typeof(ImagePlaceHolderEntry), string.Empty);

        public static readonly BindableProperty LineColorProperty =
           BindableProperty.Create("LineColor", typeof(Color), typeof(ImagePlaceHolderEntry), Color.White);

        /// <summary>
        /// Defaults when unset are height 8 and width 10, with no unit fixed here. Image defaults
        /// to an empty string and LineColor to white.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
          BindableProperty.Create("ImageHeight", typeof(int), typeof(ImagePlaceHolderEntry), 8);

        public static readonly BindableProperty ImageWidthProperty =
          BindableProperty.Create("ImageWidth", typeof(int), typeof(ImagePlaceHolderEntry), 10);

        public static readonly BindableProperty ImageAlignmentProperty =
         BindableProperty.Create("ImageAlignment", typeof(ImageAlignment), typeof(ImagePlaceHolderEntry), ImageAlignment.Left);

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

        public ImageAlignment ImageAlignment
        {
            get => (ImageAlignment)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }
    }
}
