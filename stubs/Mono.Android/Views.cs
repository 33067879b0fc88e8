// Stand-in for Android's Android.Views and Android.Views.InputMethods members that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using StandInDevice;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128 }
    [Flags] public enum GravityFlags { CenterHorizontal = 1, Top = 48, Center = 17 }

    /// <summary>A view keeps its id, visibility, enabled state, background and focus events.</summary>
    public class View
    {
        public View(Context context) { Context = context; }

        internal readonly Context Context;
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        internal int BackgroundResource { get; private set; }
        internal ViewGroup Parent;
        public object WindowToken => Context;
        public bool DrawingCacheEnabled { get; set; }
        public Bitmap DrawingCache { get; private set; }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public class FocusChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Drops hasFocus, unlike Xamarin.Android's FocusChangeEventArgs, which exposes it as
            /// HasFocus.
            /// </summary>
            internal FocusChangeEventArgs(bool hasFocus) { }
        }

        internal bool Shown => Visibility == ViewStates.Visible && (Parent == null || Parent.Shown);
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        internal void RaiseFocusChange(bool hasFocus) => FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public bool RequestFocus()
        {
            (Context as Activity)?.MoveFocus(this);
            return true;
        }

        public void ClearFocus()
        {
            if (Context is Activity a && a.Focused == this) a.MoveFocus(null);
        }

        /// <summary>Nothing renders, so the cache is a blank bitmap of the display.</summary>
        public void BuildDrawingCache() => DrawingCache = new Bitmap(Device.Width, Device.Height);
        public void DestroyDrawingCache() => DrawingCache = null;

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            // Sets only Top, unlike Android, which fills in all four sides of the visible frame.
            outRect.Top = Device.StatusBarHeight;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        internal readonly List<View> Children = new List<View>();

        internal void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public override View FindViewById(int id) =>
            base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public interface IMenu { }

    public interface IMenuItem
    {
        string TitleFormatted { get; }
    }

    class MenuItem : IMenuItem
    {
        public string TitleFormatted { get; set; }
    }

    class Menu : IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
    }

    public class MenuInflater
    {
        /// <summary>Adds an item per item element of the app's menu XML, with its title.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = Device.Current.ReadResource("Menu", menuRes);
            foreach (var item in xml.Elements("item"))
                ((Menu)menu).Items.Add(new MenuItem { TitleFormatted = (string)item.Attribute(Device.AndroidNs + "title") });
        }
    }

    /// <summary>Builds views from the app's layout XML: element names are view classes.</summary>
    public class LayoutInflater
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Device.Current.ReadResource("Layout", resource));
            // Returns the inflated view even when it is attached, unlike Android, which returns
            // root when root is given and attachToRoot is true.
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }

        View Build(XElement e)
        {
            var type = typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName) ?? typeof(View).Assembly.GetType("Android.Views." + e.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)e.Attribute(Device.AndroidNs + "id");
            if (id != null) view.Id = Device.Current.ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            var text = (string)e.Attribute(Device.AndroidNs + "text");
            if (text != null) ((Widget.TextView)view).Text = text;
            foreach (var child in e.Elements()) ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }

    public class Display
    {
        public int Width => Device.Width;
        public int Height => Device.Height;

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = Width;
            outMetrics.HeightPixels = Height;
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Window : IWindowManager
    {
        public View DecorView { get; } = new View(null);
        public IWindowManager WindowManager => this;
        public Display DefaultDisplay { get; } = new Display();
        /// <summary>
        /// Both do nothing here, unlike Android, where AddFlags sets window flags such as keeping
        /// the screen on and SetLayout sizes the window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetLayout(int width, int height) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>No soft keyboard: input comes from the scanner.</summary>
    public class InputMethodManager
    {
        public bool IsAcceptingText => false;
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags) => true;
    }
}
