/*
 * Separate activity that shows the master layout, sets its toolbar as the action bar titled "My
 * Toolbar", and fills that bar from the same top_menu resource MainActivity uses; it handles no
 * menu selections itself.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace eGuardScanner
{
    [Activity(Label = "master")]
    public class master : Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.master);

            Android.Widget.Toolbar toolbar1 = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
            SetActionBar(toolbar1);
            ActionBar.Title = "My Toolbar";
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }
    }
}
