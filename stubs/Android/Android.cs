// Stand-in for Android's runtime (Mono.Android) and AndroidX: there is no phone, no Android workload
// and no emulator here. It holds only the Android types the app's files call, each doing its work on
// this machine: storage is the device folder (CALRIMEX_DISPOSITIVO), the API level comes from
// CALRIMEX_API (34 unless set), drawables are read from the app's Resources/drawable folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    /// <summary>Names the app's Resource designer class, as Xamarin.Android's build does.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    /// <summary>Finds the application's Resource designer class, where the resource ids live.</summary>
    public static class ResourceIdManager
    {
        internal static Type Designer { get; private set; }

        public static void UpdateIdValues()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var attr = asm.GetCustomAttribute<ResourceDesignerAttribute>();
                if (attr != null && attr.IsApplication)
                    Designer = asm.GetType(attr.FullName);
            }
        }

        internal static IEnumerable<FieldInfo> Ids(string type)
        {
            if (Designer == null)
                UpdateIdValues();
            var nested = Designer?.GetNestedType(char.ToUpperInvariant(type[0]) + type.Substring(1));
            return nested == null ? Enumerable.Empty<FieldInfo>() : nested.GetFields(BindingFlags.Public | BindingFlags.Static);
        }
    }
}

namespace Android.OS
{
    /// <summary>
    /// Empty in this stub, so it carries no saved state, unlike Android's Bundle, which holds
    /// key-value pairs.
    /// </summary>
    public sealed class Bundle { }

    public enum BuildVersionCodes
    {
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The API level of the phone being played: CALRIMEX_API, else 34.</summary>
            public static BuildVersionCodes SdkInt =>
                (BuildVersionCodes)(int.TryParse(System.Environment.GetEnvironmentVariable("CALRIMEX_API"), out var nivel) ? nivel : 34);
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device folder: CALRIMEX_DISPOSITIVO, else a folder under the temp folder.</summary>
        public static string CarpetaDispositivo
        {
            get
            {
                var carpeta = System.Environment.GetEnvironmentVariable("CALRIMEX_DISPOSITIVO");
                if (string.IsNullOrWhiteSpace(carpeta))
                    carpeta = Path.Combine(Path.GetTempPath(), "calrimex-dispositivo");
                Directory.CreateDirectory(carpeta);
                return carpeta;
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(CarpetaDispositivo, type));
        }
    }
}

namespace Java.IO
{
    public class File
    {
        private readonly string path;
        public File(string path) { this.path = path; }
        public override string ToString() => path;
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes "E/tag: msg" to standard error and returns 0, unlike Android's Log.e, which
        /// writes to logcat and returns the number of bytes written.
        /// </summary>
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string texto;
        private Uri(string texto) { this.texto = texto; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => texto;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string VolumeExternal = "external";

        public static class IMediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string RelativePath = "relative_path";
        }

        public static class Downloads
        {
            public static Android.Net.Uri GetContentUri(string volumeName) =>
                Android.Net.Uri.Parse("content://media/" + volumeName + "/downloads");
        }
    }
}

namespace Android.Content
{
    public class ContentValues
    {
        internal readonly Dictionary<string, string> Valores = new Dictionary<string, string>();
        public void Put(string key, string value) { Valores[key] = value; }
    }

    /// <summary>MediaStore's provider: an insert creates the file in the device folder.</summary>
    public class ContentResolver
    {
        private static readonly Dictionary<string, string> archivos = new Dictionary<string, string>();

        /// <summary>
        /// Creates an empty file in the device folder at once and numbers uris from 1 in one table
        /// shared by all resolvers, unlike MediaStore, which adds a database row and takes the id
        /// from it.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            if (!values.Valores.TryGetValue(Android.Provider.MediaStore.IMediaColumns.DisplayName, out var nombre))
                return null;
            values.Valores.TryGetValue(Android.Provider.MediaStore.IMediaColumns.RelativePath, out var relativa);
            var carpeta = Path.Combine(Android.OS.Environment.CarpetaDispositivo, relativa ?? Android.OS.Environment.DirectoryDownloads);
            Directory.CreateDirectory(carpeta);
            var ruta = Path.Combine(carpeta, nombre);
            File.WriteAllBytes(ruta, new byte[0]);
            lock (archivos)
            {
                var uri = Android.Net.Uri.Parse(url + "/" + (archivos.Count + 1));
                archivos[uri.ToString()] = ruta;
                return uri;
            }
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string ruta;
            lock (archivos)
            {
                if (!archivos.TryGetValue(uri.ToString(), out ruta))
                    throw new FileNotFoundException("No content provider: " + uri);
            }
            return new FileStream(ruta, FileMode.Create, FileAccess.Write);
        }
    }

    public class Context
    {
        private static readonly ContentResolver resolver = new ContentResolver();

        public virtual ContentResolver ContentResolver => resolver;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Aplicacion;

        /// <summary>The package attribute of the app's AndroidManifest.xml.</summary>
        public virtual string PackageName
        {
            // Read from Properties/AndroidManifest.xml beside the program, and empty if that file
            // is absent; on Android the package name comes from the installed app.
            get
            {
                var manifiesto = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
                if (!File.Exists(manifiesto))
                    return string.Empty;
                return System.Xml.Linq.XDocument.Load(manifiesto).Root?.Attribute("package")?.Value ?? string.Empty;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        internal static readonly Resources Aplicacion = new Resources();

        internal static string Carpeta => Path.Combine(AppContext.BaseDirectory, "Resources");

        public class Theme { }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        /// <summary>
        /// defPackage is ignored here: the name is looked up only in the designer class found, and
        /// 0 means not found, as on Android.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var campo = Android.Runtime.ResourceIdManager.Ids(defType).FirstOrDefault(f => f.Name == name);
            return campo == null ? 0 : Convert.ToInt32(campo.GetValue(null));
        }

        /// <summary>Loads a drawable by id from Resources/drawable: a PNG or a shape XML.</summary>
        internal Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var campo = Android.Runtime.ResourceIdManager.Ids("drawable").FirstOrDefault(f => Convert.ToInt32(f.GetValue(null)) == id);
            if (campo == null)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var png = Path.Combine(Carpeta, "drawable", campo.Name + ".png");
            if (File.Exists(png))
                return new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.Bitmap.Leer(png));
            var xml = Path.Combine(Carpeta, "drawable", campo.Name + ".xml");
            if (File.Exists(xml))
                return new Android.Graphics.Drawables.Drawable(campo.Name, System.Xml.Linq.XDocument.Load(xml).Root?.Name.LocalName);
            throw new NotFoundException("File res/drawable/" + campo.Name + " from drawable resource ID #0x" + id.ToString("x"));
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        public Activity()
        {
            // Each new activity becomes Application.Context here, unlike Android, where that is
            // the application's own context rather than an activity.
            Application.Actual = this;
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
    }

    public static class Application
    {
        internal static Android.Content.Context Actual;

        public static Android.Content.Context Context => Actual ?? (Actual = new Android.Content.Context());
    }

    public class DownloadManager { }
}
