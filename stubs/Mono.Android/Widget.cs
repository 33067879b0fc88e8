// Stand-in for Android's Android.Widget and Android.Text members that the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using StandInDevice;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A shown toast is recorded by the device.</summary>
    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Ignores gravity and offsets, unlike Android, which places the toast by them.
        /// </summary>
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Device.Current.Toasts.Add(text);
    }

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        internal Color TextColor { get; private set; }
        public event EventHandler<Text.TextChangedEventArgs> TextChanged;

        /// <summary>Setting the text raises TextChanged once.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new Text.TextChangedEventArgs());
            }
        }

        public void SetTextColor(Color color) => TextColor = color;
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class CheckBox : Button
    {
        public CheckBox(Context context) : base(context) { }
        public bool Checked { get; set; }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        internal int ImageResource { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class Toolbar : ViewGroup { public Toolbar(Context context) : base(context) { } }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        /// <summary>Rows are read again whenever the screen is read.</summary>
        public void NotifyDataSetChanged() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override object GetItem(int position) => this[position];
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly IList<T> objects;

        /// <summary>
        /// The layout resource id is ignored, unlike Android's ArrayAdapter, which inflates that
        /// layout for each row's view.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            this.objects = objects;
        }

        public override T this[int position] => objects[position];
        public override int Count => objects.Count;
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Builds a new TextView on every call and never reuses convertView, unlike Android's
        /// ArrayAdapter, which reuses it when one is given.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = objects[position].ToString() };
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public virtual BaseAdapter Adapter { get; set; }
        public object GetItemAtPosition(int position) => Adapter.GetItem(position);

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView { public ListView(Context context) : base(context) { } }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        internal int SelectedItemPosition { get; private set; } = -1;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>As when a device first lays the spinner out, item 0 is selected.</summary>
        public override BaseAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                if (value.Count > 0) Select(0);
            }
        }

        internal void Select(int position)
        {
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
        }
    }
}

namespace Android
{
    public class Resource
    {
        public class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}
