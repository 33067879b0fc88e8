// Stand-in for Android's Android.Content, Android.Content.PM and Android.Runtime members that the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Net;
using Android.OS;
using Android.Views.InputMethods;
using StandInDevice;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    /// <summary>The app's view of the device: its package, preferences, services and activities.</summary>
    public class Context
    {
        public const string ConnectivityService = "connectivity";
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";

        public Context ApplicationContext => Android.App.Application.Context;
        public string PackageName => Device.Current.Manifest.Attribute("package").Value;
        public PM.PackageManager PackageManager => new PM.PackageManager();

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(Device.Current.DataFolder, "shared_prefs", name + ".xml"));

        public object GetSystemService(string name) => name switch
        {
            ConnectivityService => new ConnectivityManager(),
            VibratorService => new Vibrator(),
            InputMethodService => new InputMethodManager(),
            _ => null
        };

        /// <summary>
        /// Creates and starts the activity synchronously, inside this call, while Android starts it
        /// later.
        /// </summary>
        public void StartActivity(Intent intent) => Device.Current.Push(intent.Component);
    }

    public class Intent
    {
        internal Type Component;
        public Intent(Context packageContext, Type type) { Component = type; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// The button index is dropped, so these args carry no Which, unlike Xamarin's.
        /// </summary>
        internal DialogClickEventArgs(int which) { }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
        void Apply();
    }

    /// <summary>One preferences file, kept in Android's shared_prefs XML form.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string path;
        readonly Dictionary<string, string> pending = new Dictionary<string, string>();
        public SharedPreferences(string path) { this.path = path; }

        Dictionary<string, string> Load() => File.Exists(path)
            ? XDocument.Load(path).Root.Elements("string").ToDictionary(e => e.Attribute("name").Value, e => e.Value)
            : new Dictionary<string, string>();

        public bool Contains(string key) => Load().ContainsKey(key);
        public string GetString(string key, string defValue) => Load().TryGetValue(key, out var v) ? v : defValue;
        public ISharedPreferencesEditor Edit() => new SharedPreferences(path);
        public ISharedPreferencesEditor PutString(string key, string value) { pending[key] = value; return this; }
        public void Apply() => Commit();

        public bool Commit()
        {
            var all = Load();
            foreach (var p in pending) all[p.Key] = p.Value;
            pending.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Rewrites the file with string entries only, so entries of other types in it are
            // lost, unlike Android.
            new XDocument(new XElement("map", all.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value)))).Save(path);
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        /// <summary>The package's version as its AndroidManifest.xml gives it.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { VersionName = Device.Current.Manifest.Attribute(Device.AndroidNs + "versionName").Value };
    }
}

namespace Android.Runtime
{
    /// <summary>Names the app's generated Resource class, as Xamarin's build writes it.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Net
{
    public class NetworkInfo
    {
        /// <summary>
        /// Always true; offline shows only as ConnectivityManager returning null.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager
    {
        /// <summary>Null while the device is offline.</summary>
        public NetworkInfo ActiveNetworkInfo => Device.Current.Offline ? null : new NetworkInfo();
    }
}
