// Stand-in for Android's graphics and widget types (no phone here): bitmaps know their drawable's
// name and size, drawables their name, and the EditText keeps the compound drawables, padding and
// background that the renderers set, so the device stand-in can show them.
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int a, int r, int g, int b) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }
        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public override string ToString() => "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
    }

    public class PorterDuff
    {
        public enum Mode
        {
            SrcAtop = 9
        }
    }

    public class Bitmap
    {
        private Bitmap(string nombre, int width, int height) { Nombre = nombre; Width = width; Height = height; }

        public string Nombre { get; }
        public int Width { get; }
        public int Height { get; }

        /// <summary>Reads a PNG's size from its header.</summary>
        internal static Bitmap Leer(string ruta)
        {
            var bytes = File.ReadAllBytes(ruta);
            int Entero(int i) => (bytes[i] << 24) | (bytes[i + 1] << 16) | (bytes[i + 2] << 8) | bytes[i + 3];
            return new Bitmap(Path.GetFileNameWithoutExtension(ruta), Entero(16), Entero(20));
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new ArgumentException("width and height must be > 0");
            // Only the name and the requested size are kept and no pixels are resampled, unlike
            // Android, whose createScaledBitmap returns a new bitmap with scaled pixel data.
            return new Bitmap(src.Nombre, dstWidth, dstHeight);
        }

        public override string ToString() => Nombre + " " + Width + "x" + Height;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal Drawable(string nombre, string tipo) { Nombre = nombre; Tipo = tipo; }

        public string Nombre { get; }
        internal string Tipo { get; }
        internal string Filtro { get; private set; }

        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode)
        {
            Filtro = color + " " + mode;
        }

        public override string ToString() => Nombre;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Android.Graphics.Bitmap bitmap) : base(bitmap.Nombre, "bitmap")
        {
            Bitmap = bitmap;
        }

        public Android.Graphics.Bitmap Bitmap { get; }

        public override string ToString() => Bitmap.ToString();
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Android.Content.Context context) { Context = context; }

        public Android.Content.Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context)
        {
            // Android's default underline background, which the renderers tint and then replace.
            Background = new Android.Graphics.Drawables.Drawable("edit_text_material", "selector");
        }

        public Android.Graphics.Drawables.Drawable Background { get; private set; }
        public int CompoundDrawablePadding { get; set; }
        public Android.Graphics.Drawables.Drawable[] CompoundDrawables { get; } = new Android.Graphics.Drawables.Drawable[4];

        public void SetBackground(Android.Graphics.Drawables.Drawable background)
        {
            Background = background;
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top,
            Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom)
        {
            CompoundDrawables[0] = left;
            CompoundDrawables[1] = top;
            CompoundDrawables[2] = right;
            CompoundDrawables[3] = bottom;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Context context, int id) =>
            context.Resources.GetDrawable(id);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// The theme argument is ignored here, unlike ResourcesCompat, which uses it to resolve
        /// theme attributes inside the drawable.
        /// </summary>
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) =>
            res.GetDrawable(id);
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}
