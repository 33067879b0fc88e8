// The stand-in device: it runs the app's activities on one UI thread, takes touch input and reports
// what the screen shows. Not part of Android's API.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace StandInDevice
{
    public record LogEntry(char Level, string Tag, string Message)
    {
        public override string ToString() => $"{Level}/{Tag}({System.Environment.ProcessId}): {Message}";
    }

    public class Device
    {
        internal const int Width = 1080, Height = 1920, StatusBarHeight = 63;
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static Device Current { get; private set; }

        readonly UiThread ui = new UiThread();
        readonly List<Activity> stack = new List<Activity>();
        readonly Type resource;
        internal readonly Application Application = new Application();
        internal readonly XElement Manifest;
        internal readonly HashSet<ProgressDialog> Progress = new HashSet<ProgressDialog>();

        /// <summary>A device with the app installed, keeping its files under dataFolder.</summary>
        public Device(Assembly app, string dataFolder, bool offline = false)
        {
            App = app;
            DataFolder = Path.GetFullPath(dataFolder);
            Offline = offline;
            var name = app.GetCustomAttribute<ResourceDesignerAttribute>()?.FullName;
            resource = name != null ? app.GetType(name) : app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            using (var s = app.GetManifestResourceStream("AndroidManifest.xml")) Manifest = XElement.Load(s);
            Current = this;
        }

        public Assembly App { get; }
        public string DataFolder { get; }
        public bool Offline { get; set; }
        public bool Ended { get; private set; }
        public IReadOnlyList<Activity> Activities => stack;
        public Activity Top => stack.LastOrDefault();
        public List<string> Toasts { get; } = new List<string>();
        public List<LogEntry> Log { get; } = new List<LogEntry>();
        public AlertDialog Alert { get; internal set; }
        public DialogFragment Fragment { get; internal set; }
        public bool ProgressShowing => Progress.Any(p => stack.Contains(p.Owner as Activity));

        /// <summary>Launches the activity whose [Activity] has MainLauncher = true.</summary>
        public Activity Launch() => Start(App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        /// <summary>Starts the activity class of that name; null when the app has none.</summary>
        public Activity Start(string name)
        {
            var type = App.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Activity).IsAssignableFrom(t));
            return type == null ? null : Start(type);
        }

        public Activity Start(Type activity)
        {
            Ended = false;
            Run(() => Push(activity));
            return Top;
        }

        /// <summary>Runs an action on the UI thread, then the posted work until every async void
        /// handler that started has completed.</summary>
        public void Run(Action action) => ui.Run(action);

        internal void Push(Type activity)
        {
            var a = (Activity)Activator.CreateInstance(activity);
            stack.Add(a);
            // Only OnCreate and then OnCreateOptionsMenu run, synchronously; there is no start or
            // resume step as on Android.
            a.Create();
        }

        internal void Remove(Activity a) => stack.Remove(a);

        internal void EndTask()
        {
            stack.Clear();
            Alert = null;
            Fragment = null;
        }

        internal void EndApp()
        {
            EndTask();
            Ended = true;
        }

        internal int Write(char level, string tag, string msg)
        {
            var entry = new LogEntry(level, tag, msg);
            Log.Add(entry);
            Console.Error.WriteLine(entry);
            return 1;
        }

        internal int ResourceId(string kind, string name) => (int)resource.GetNestedType(kind).GetField(name).GetRawConstantValue();

        internal string ResourceName(string kind, int id) =>
            resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetRawConstantValue() == id)?.Name;

        internal XElement ReadResource(string kind, int id)
        {
            using var s = App.GetManifestResourceStream(kind.ToLowerInvariant() + "/" + ResourceName(kind, id) + ".xml");
            return XElement.Load(s);
        }

        // ---- touch input: each answers null when done, else why nothing was done ----

        int? IdOf(string name) => (int?)resource.GetNestedType("Id").GetField(name)?.GetRawConstantValue();

        public View View(string id)
        {
            if (!(IdOf(id) is int value)) return null;
            return Fragment?.View?.FindViewById(value) ?? Top?.FindViewById(value);
        }

        public string Type(string id, string text) => Input(id, v =>
        {
            if (!(v is TextView t)) return id + " takes no text";
            v.RequestFocus();
            t.Text = text;
            return null;
        });

        public string Tap(string id) => Input(id, Tap);

        public string Pick(string id, int position) => Input(id, v =>
        {
            if (!(v is Spinner s) || position < 0 || position >= s.Adapter.Count) return "no item " + position + " in " + id;
            s.Select(position);
            return null;
        });

        public string Row(string id, int position, string child) => Input(id, v =>
        {
            if (!(v is ListView l) || l.Adapter == null || position < 0 || position >= l.Adapter.Count) return "no row " + position + " in " + id;
            var c = IdOf(child) is int value ? l.Adapter.GetView(position, null, l).FindViewById(value) : null;
            return c == null ? "no view " + child + " in row " + position : Tap(c);
        });

        public string Menu(string title)
        {
            var item = Top?.Menu?.Items.FirstOrDefault(i => i.TitleFormatted == title);
            if (item == null) return "no menu item " + title;
            Run(() => Top.OnOptionsItemSelected(item));
            return null;
        }

        public string Button(string text)
        {
            var alert = Alert;
            int index = alert?.Buttons.FindIndex(b => b.Text == text) ?? -1;
            if (index < 0) return "no dialog button " + text;
            var (_, which, handler) = alert.Buttons[index];
            // The alert is closed before its handler runs, so a handler that shows a new alert
            // keeps that one open.
            Alert = null;
            Run(() => handler?.Invoke(alert, new Android.Content.DialogClickEventArgs(which)));
            return null;
        }

        string Input(string id, Func<View, string> act)
        {
            var view = View(id);
            if (view == null) return "no view " + id + " on this screen";
            string result = null;
            Run(() => result = act(view));
            return result;
        }

        string Tap(View v)
        {
            if (!v.Shown) return ViewName(v) + " is hidden";
            if (!v.Enabled) return ViewName(v) + " is disabled";
            if (v is EditText) v.RequestFocus();
            if (v is CheckBox c) c.Checked = !c.Checked;
            v.PerformClick();
            return null;
        }

        // ---- the screen ----

        string ViewName(View v) => ResourceName("Id", v.Id) ?? v.GetType().Name;

        /// <summary>What the screen shows, as text.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            if (Ended) return "(the app has ended)\n";
            var top = Top;
            if (top == null) return "(no activity)\n";
            sb.Append("== ").Append(top.GetType().Name);
            if (top.ActionBar != null) sb.Append(" [").Append(top.ActionBar.Title).Append(']');
            sb.AppendLine();
            Describe(sb, top.Content, "  ");
            if (top.Menu?.Items.Count > 0) sb.AppendLine("  menu: " + string.Join(" | ", top.Menu.Items.Select(i => i.TitleFormatted)));
            if (Fragment?.View != null) { sb.AppendLine("  dialog:"); Describe(sb, Fragment.View, "    "); }
            if (Alert != null)
                sb.AppendLine($"  alert: {Alert.Title} / {Alert.Message} [{string.Join("] [", Alert.Buttons.Select(b => b.Text))}]");
            if (ProgressShowing) sb.AppendLine("  (progress dialog showing)");
            return sb.ToString();
        }

        void Describe(StringBuilder sb, View v, string indent)
        {
            if (v == null) return;
            if (v.Id != 0)
            {
                sb.Append(indent).Append(v.GetType().Name).Append(' ').Append(ViewName(v));
                if (v is TextView t) sb.Append(" \"").Append(t.Text).Append('"');
                if (v is CheckBox c && c.Checked) sb.Append(" checked");
                if (v.Visibility != ViewStates.Visible) sb.Append(" hidden");
                if (!v.Enabled) sb.Append(" disabled");
                if (v is ImageView i && i.ImageResource != 0) sb.Append(" image=").Append(ResourceName("Drawable", i.ImageResource));
                if (v.BackgroundResource != 0) sb.Append(" background=").Append(ResourceName("Drawable", v.BackgroundResource));
                if (v is Spinner s && s.SelectedItemPosition >= 0) sb.Append(" selected=").Append(s.GetItemAtPosition(s.SelectedItemPosition));
                sb.AppendLine();
            }
            if (v is ListView l && l.Adapter != null && v.Shown)
                for (int r = 0; r < l.Adapter.Count; r++)
                {
                    sb.Append(indent).Append("  row ").Append(r).AppendLine(":");
                    Describe(sb, l.Adapter.GetView(r, null, l), indent + "    ");
                }
            if (v is ViewGroup g && v.Visibility == ViewStates.Visible)
                foreach (var child in g.Children) Describe(sb, child, v.Id != 0 ? indent + "  " : indent);
        }

        /// <summary>The UI thread: posted work runs on the thread that gives the input.</summary>
        sealed class UiThread : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            int running;

            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            /// <summary>
            /// Async void methods call this when they start and OperationCompleted when they end,
            /// so running counts handlers still in flight.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref running);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref running);
                // The empty item wakes a Run loop blocked in TryTake so it re-checks the count.
                queue.Add((_ => { }, null));
            }

            public void Run(Action action)
            {
                var previous = SynchronizationContext.Current;
                SetSynchronizationContext(this);
                try
                {
                    action();
                    // Unlike Android's main looper, which returns to wait for input, this keeps
                    // taking posted work while any async void handler is running. It waits up to
                    // 120 seconds for each item, so an input returns only once its handlers
                    // finish.
                    while (queue.TryTake(out var work) || (Volatile.Read(ref running) > 0 && queue.TryTake(out work, TimeSpan.FromSeconds(120))))
                        work.Item1(work.Item2);
                }
                finally { SetSynchronizationContext(previous); }
            }
        }
    }
}
