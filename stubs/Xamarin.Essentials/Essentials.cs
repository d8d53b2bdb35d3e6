// Stand-in for Xamarin.Essentials: the served 1.8.1 is a reference build whose Preferences,
// Connectivity and Permissions throw off the phone. Same assembly and namespace, only the members
// the app calls: Preferences are kept in the device folder (CALRIMEX_DISPOSITIVO) between launches,
// and a runtime permission request is answered by CALRIMEX_PERMISO (granted unless "denied").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
        }
    }

    /// <summary>Android's SharedPreferences: typed values, read back with the type they were stored with.</summary>
    public static class Preferences
    {
        private static readonly object candado = new object();

        private static string Archivo => Path.Combine(Android.OS.Environment.CarpetaDispositivo, "preferences.json");

        private static JObject Leer() => File.Exists(Archivo) ? JObject.Parse(File.ReadAllText(Archivo)) : new JObject();

        private static T Get<T>(string key, T defaultValue, JTokenType tipo)
        {
            lock (candado)
            {
                var valor = Leer()[key];
                if (valor == null || valor.Type == JTokenType.Null)
                    return defaultValue;
                if (valor.Type != tipo)
                    throw new InvalidCastException("Preference '" + key + "' is a " + valor.Type + ", not a " + tipo);
                return valor.ToObject<T>();
            }
        }

        private static void Set(string key, JToken value)
        {
            lock (candado)
            {
                var datos = Leer();
                datos[key] = value;
                File.WriteAllText(Archivo, datos.ToString());
            }
        }

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, JTokenType.String);

        public static int Get(string key, int defaultValue) => Get(key, defaultValue, JTokenType.Integer);

        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, JTokenType.Boolean);

        public static void Set(string key, string value) => Set(key, value == null ? JValue.CreateNull() : new JValue(value));

        public static void Set(string key, int value) => Set(key, new JValue(value));

        public static void Set(string key, bool value) => Set(key, new JValue(value));
    }

    public enum NetworkAccess
    {
        None = 1,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>Internet while a network interface is up (the back end here is on loopback).</summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up
                || i.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public enum PermissionStatus
    {
        Denied = 1,
        Granted = 3
    }

    public static class Permissions
    {
        private static readonly Dictionary<Type, PermissionStatus> respuestas = new Dictionary<Type, PermissionStatus>();

        public abstract class BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (respuestas)
                return Task.FromResult(respuestas.TryGetValue(typeof(TPermission), out var estado) ? estado : PermissionStatus.Denied);
        }

        /// <summary>The user's answer to the system dialog: CALRIMEX_PERMISO, granted unless "denied".</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var respuesta = string.Equals(Environment.GetEnvironmentVariable("CALRIMEX_PERMISO"), "denied", StringComparison.OrdinalIgnoreCase)
                ? PermissionStatus.Denied : PermissionStatus.Granted;
            Console.Error.WriteLine("I/Permissions: " + typeof(TPermission).Name + " -> " + respuesta);
            lock (respuestas)
                respuestas[typeof(TPermission)] = respuesta;
            return Task.FromResult(respuesta);
        }
    }
}
