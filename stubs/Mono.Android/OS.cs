// Stand-in for Android's Android.OS and Android.Util members that the app calls.
using System.IO;
using StandInDevice;

namespace Android.OS
{
    public class Bundle { }

    public class Vibrator
    {
        public void Vibrate(long milliseconds) { }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Ends the app's process: every activity goes and the device reports it.</summary>
        public static void KillProcess(int pid) => Device.Current.EndApp();
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>A folder of the device's external storage, present as on a device.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(Device.Current.DataFolder, "storage", type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Util
{
    /// <summary>Writes to the device's log (logcat buffer) and to standard error.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Device.Current.Write('D', tag, msg);
        public static int Error(string tag, string msg) => Device.Current.Write('E', tag, msg);
    }

    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}
