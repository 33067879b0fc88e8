/*
 * Screen with two buttons: one opens the dispatch flow in MainActivity, the other the equipment
 * return flow in EquipmentReturn. Each button closes this screen with Finish, so Back does not
 * lead here. OnCreate loads the layout, wires the buttons and sets a toolbar titled with the
 * user's name and id from UserSession, and it logs any setup error instead of failing. The options
 * menu routes Logout, Equp and Home by title. Logout blanks the saved login preferences before it
 * kills the app process.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Net;
using Android;
using Android.Content;
using System.Reflection;
using Android.Content.PM;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using Android.Util;
using Android.Views;
using Toolbar = Android.Widget.Toolbar;
namespace eGuardScanner
{
    [Activity(Label = "HomePageActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HomePageActivity : Activity
    {
        Button btnDispatch;
        Button btnRetrunEqup;        
        /// <summary>
        /// Filled in OnCreate from the package's VersionName; stays empty if that lookup throws.
        /// </summary>
        string appVersionNumber = "";
        private static readonly string TAG = "eGuardScanner";

        protected override void OnCreate(Bundle savedInstanceState)
        {            
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.HomePage);
            //initilize all  the button views
            btnDispatch = FindViewById<Button>(Resource.Id.btnDispatch);
            btnRetrunEqup = FindViewById<Button>(Resource.Id.btnEqup);
            
            //event  handling
            btnDispatch.Click += BtnDispatch_Click;
           
            btnRetrunEqup.Click += BtnRetrunEqup_Click;
            //setting of the menu bar like (name,userid)
            try
            {
                var appContext = this.ApplicationContext;
                appVersionNumber = appContext.PackageManager.GetPackageInfo(appContext.PackageName, 0).VersionName;
                

                Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_actionbar);
                SetActionBar(toolbar);
                ActionBar.Title = "Hi "+UserSession.UserName+"("+UserSession.UserID+")";

            }
            catch (System.Exception ex)
            {
                
                Android.Util.Log.Error(TAG, "HomePageActivity_OnCreate_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()));
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            Log.Debug(TAG, "HomePageActivity_OnCreateOptionsMenu:start");
            try
            {
                // Uses the same actionbutton menu resource as the scan screen, so the titles
                // handled below must match it.
                MenuInflater.Inflate(Resource.Menu.actionbutton, menu);

                return base.OnCreateOptionsMenu(menu);
            }
            catch (System.Exception ex)
            {
                Log.Error(TAG, "HomePageActivity_OnCreateOptionsMenu_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()));
                return false;
            }

        }
        /// <summary>
        /// Menu  Bar  Action  on  options  item  selected  by  item name
        /// </summary>
        /// <param  name="item">Item item slected</param>
        /// <returns>bool >>true</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Dispatch is by title text, so the cases must match the menu titles exactly; any
            // other title goes straight to the base handler.
            string item_name = item.TitleFormatted.ToString();

            switch (item_name)
            {
                case "Logout":
                    VibrationOnButtonClick();
                    Logout();

                    break;
                case "Equp":
                    VibrationOnButtonClick();
                    Intent iEquipmentReturn = new Intent(this, typeof(EquipmentReturn));
                    StartActivity(iEquipmentReturn);
                    // Finish drops this screen from the back stack after the new one starts.
                    Finish();
                    break;
                case "Home":
                    VibrationOnButtonClick();
                    // Home starts a fresh HomePageActivity and finishes this one, which reloads
                    // the screen.
                    Intent homePageActivity = new Intent(this, typeof(HomePageActivity));
                    StartActivity(homePageActivity);
                    Finish();
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// don't  want  to  user on  this  page  anymore
        /// so here we go  
        /// the  method  to delete the sheared preferences
        /// to logout  user
        /// </summary>
        void DeleteUserPreference()
        {
            Log.Debug(TAG, "HomePageActivity_DeleteUserPreference:start");
            try
            {

                // Blanking UserId and Password in the shared preferences file ends the saved
                // login for the next start.
                var editor = Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private).Edit();
                // CurrentButton is blanked as well. Each PutString returns the same editor, so
                // every Commit writes all edits made so far, and the Apply and Commit at the end
                // have nothing new to write.
                editor.PutString("CurrentButton", "").Commit();
                editor.PutString("UserId", "").Commit();
                editor.PutString("Password", "").Commit();
                editor.Apply();
                editor.Commit();
            }
            catch (System.Exception e)
            {
                Log.Error(TAG, "HomePageActivity_DeleteUserPreference_Error: " + e.Message + Utility.LogErrorLineNumber(e, System.Reflection.MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            Log.Debug(TAG, "HomePageActivity_DeleteUserPreference:end");
        }
        /// <summary>
        /// Preferences are blanked before KillProcess, because killing the process ends the app at
        /// once and Finish and the end log may not run.
        /// </summary>
        async void Logout()
        {
            Log.Debug(TAG, "HomePageActivity_Logout:start");
            try
            {
               
                DeleteUserPreference();
              Android.OS.Process.KillProcess(Android.OS.Process.MyPid());               
                Finish();
            }
            catch (System.Exception ex)
            {

                Log.Error(TAG, "HomePageActivity_Logout_error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()));
            }
            Log.Debug(TAG, "HomePageActivity_Logout:end");
        }
        #region events and implmenetation
        /// <summary>
        /// Vibrates, opens the equipment return screen and finishes this one.
        /// </summary>
        void BtnRetrunEqup_Click(object sender, EventArgs e)
        {
            VibrationOnButtonClick();
            Intent iEquipmentReturn = new Intent(this, typeof(EquipmentReturn));
            StartActivity(iEquipmentReturn);
            Finish();
            
        }
        /// <summary>
        /// Vibrates, opens MainActivity for dispatch and finishes this one.
        /// </summary>
        void BtnDispatch_Click(object sender, EventArgs e)
        {
            VibrationOnButtonClick();
            Intent iMain = new Intent(this, typeof(MainActivity));
            StartActivity(iMain);
            Finish();
            
        }
        #endregion

        #region application pattern to make application easy to  use
        /// <summary>
        ///here  comes the  vibration  on  the onclick  listeners  of  button action view 
        /// this  will  make the application easy  to  use
        /// </summary>
        private void VibrationOnButtonClick()
        {
            ((Android.OS.Vibrator)GetSystemService(Context.VibratorService)).Vibrate(200);
        } 
        
        #endregion
    }
}
