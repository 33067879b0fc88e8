// Stand-in for Android's Android.App members that the app calls: activities, dialogs and fragments.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandInDevice;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public string Icon { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The application context of the running app.</summary>
        public static Android.Content.Context Context => Device.Current.Application;
    }

    public class ActionBar
    {
        public string Title { get; set; }
    }

    /// <summary>A screen: its content view, the focused view, the options menu and the action bar.</summary>
    public class Activity : Context
    {
        internal View Content;
        internal View Focused;
        internal Menu Menu;

        public Window Window { get; } = new Window();
        public IWindowManager WindowManager => Window.WindowManager;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater();
        public FragmentManager FragmentManager => new FragmentManager(this);
        public ActionBar ActionBar { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void Create()
        {
            OnCreate(null);
            Menu = new Menu();
            OnCreateOptionsMenu(Menu);
        }

        /// <summary>
        /// Always true, unlike Android, which throws once content is set.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null);
        public View FindViewById(int id) => Content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>
        /// The toolbar is ignored and the title starts null, while Android makes the toolbar the
        /// action bar, titled with the activity's label.
        /// </summary>
        public void SetActionBar(Toolbar toolbar) => ActionBar = new ActionBar();
        /// <summary>
        /// Removes the activity at once with no lifecycle callbacks, unlike Android, which finishes
        /// it asynchronously.
        /// </summary>
        public void Finish() => Device.Current.Remove(this);
        public void FinishAffinity() => Device.Current.EndTask();

        internal void MoveFocus(View view)
        {
            if (Focused == view) return;
            var old = Focused;
            Focused = view;
            old?.RaiseFocusChange(false);
            view?.RaiseFocusChange(true);
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class Dialog
    {
        internal readonly Context Owner;
        internal Dialog(Context context) { Owner = context; }
        public Window Window { get; } = new Window();
        public void SetCancelable(bool flag) { }
        public virtual void Show() { }
        public virtual void Hide() { }
        public void Dismiss() => Hide();
    }

    /// <summary>The open alert dialog is the device's: title, message and buttons.</summary>
    public class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        internal string Title;
        internal string Message;
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

        public void SetMessage(string message) => Message = message;
        /// <summary>
        /// Replaces any open alert, while Android can show several dialogs at once.
        /// </summary>
        public override void Show() => Device.Current.Alert = this;
        public override void Hide() { if (Device.Current.Alert == this) Device.Current.Alert = null; }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            /// <summary>
            /// A second positive or negative button is added as a further entry, while Android's
            /// builder replaces the earlier one.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -1, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -2, handler)); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    /// <summary>Shown progress dialogs are counted by the device until hidden.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public override void Show() => Device.Current.Progress.Add(this);
        public override void Hide() => Device.Current.Progress.Remove(this);
    }

    public class DatePickerDialog
    {
        public class DateSetEventArgs : EventArgs
        {
            public DateTime Date { get; set; }
        }
    }

    public class FragmentManager
    {
        internal readonly Activity Activity;
        internal FragmentManager(Activity activity) { Activity = activity; }
    }

    /// <summary>A dialog whose view the fragment builds; the device shows it as the open dialog.</summary>
    public class DialogFragment
    {
        internal View View;
        public Dialog Dialog { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public void Show(FragmentManager manager, string tag)
        {
            Dialog = new Dialog(manager.Activity);
            View = OnCreateView(manager.Activity.LayoutInflater, null, null);
            // Builds the view and shows it at once, while Android commits the fragment later.
            Device.Current.Fragment = this;
        }

        public void Dismiss()
        {
            if (Device.Current.Fragment == this) Device.Current.Fragment = null;
        }
    }
}
