/*
 * Lets a user build a list of equipment for the current driver by scanning or typing codes, then
 * sends the whole list to the server in one save. OnCreate wires the views and buttons and puts a
 * placeholder "Header" row into equipmentList. It then shows whether the static DriverInfo is
 * validated, enables scanning only when it is, and binds the list to the ListView. Each scan goes
 * through GetScannedEquipmentInfo, which asks RestService about the code and inserts a new row
 * just below the header unless the same ScanCode is already listed. Submit turns every non-header
 * row into a DriverEquipmentDetailBDO and saves them through RestService. On an "ok" status it
 * disables Submit and blanks the DriverInfo fields.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using eGuardScanner.Model.BDO;
using eGuardScanner.Model;
using Android.Net;
using Newtonsoft.Json;
using Android.Content;
using Android.Graphics;
using System.Linq;
using System.Collections.Generic;
using Java.Lang;
using Android.Util;
using Android.Views;
using Toolbar = Android.Widget.Toolbar;

namespace eGuardScanner
{
    /// <summary>
    /// Locked to portrait; the Activity attribute registers this class with Android under the given
    /// label and icon.
    /// </summary>
    [Activity(Label = "EquipmentScanActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,Icon ="@drawable/Icon")]
    public class EquipmentScanActivity : Activity
    {
        /// <summary>
        /// Renders equipmentList in the ListView; OnCreate and bindgrid each create one, and the
        /// list view gets the one from bindgrid, which runs last.
        /// </summary>
        private EquipmentAdapter equipmentAdapter;
        /// <summary>
        /// Rows shown on screen. It starts with the placeholder row from AddGridHeader at index 0,
        /// and scanned rows are inserted at index 1.
        /// </summary>
        List<EquipmentBDO> equipmentList = new List<EquipmentBDO>();


        ListView listView;
        EditText txtScanner;
        Button btnSubmit;
        Button btnBack;       
        TextView txtDriverScan;
        ImageView imgPassFail;
        TextView textValidMessage;
        Button btnScan;
        Button btnClear;
        TextView txtFooter2;
        /// <summary>
        /// Tag shared by the Log.Debug and Log.Error calls in this activity.
        /// </summary>
        private static readonly string TAG = "eGuardScanner";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Must come before base.OnCreate and SetContentView, because Android only accepts
            // window features requested before the content is set.
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EquipmentScan);

            listView = FindViewById<ListView>(Resource.Id.equipment_list);         
            txtScanner = FindViewById<EditText>(Resource.Id.txtScanner);           
            txtDriverScan = FindViewById<TextView>(Resource.Id.TextDriverScan);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnBack = FindViewById<Button>(Resource.Id.btn_back);
            btnScan=FindViewById<Button>(Resource.Id.btnScan);
            btnClear = FindViewById<Button>(Resource.Id.btnClear);
            txtFooter2 = FindViewById<TextView>(Resource.Id.txtFooter2);
            textValidMessage = FindViewById<TextView>(Resource.Id.textValidMessage);
            btnSubmit.Click += BtnSubmit_Click;
            btnBack.Click += BtnBack_Click;
            btnScan.Click += BtnScan_Click;
            btnClear.Click += BtnClear_Click;
            imgPassFail = FindViewById<ImageView>(Resource.Id.img_passfail);
            // Runs before any adapter is built, so the placeholder already sits at index 0 ahead
            // of every scanned item.
            AddGridHeader();
            txtDriverScan.Text = "SCAN EQUIPMENT :Driver(" + DriverInfo.DriverId + ")";


            // An exception from here on, for example from the toolbar or package lookup, is caught
            // without a message, and OnCreate still reaches bindgrid.
            try
            {
                equipmentAdapter = new EquipmentAdapter(this, equipmentList);
                equipmentAdapter.OnDeleteComplete += EquipmentAdapter_OnDeleteComplete;
                var appContext = this.ApplicationContext;
                // VersionName of the installed package, appended to the footer text below.
                var versionNumber = appContext.PackageManager.GetPackageInfo(appContext.PackageName, 0).VersionName;
                

                Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_actionbar);
                SetActionBar(toolbar);
                ActionBar.Title = "Hi "+UserSession.UserName+"("+UserSession.UserID+")";
                
                txtFooter2.Text = "© 2017 Sample Trading Inc. All rights reserved." +
                    "Version " + versionNumber;
                // A validated driver gets the pass image plus a message with the current time, the
                // driver id and the VSM value; otherwise the fail image and a retry prompt are
                // shown.
                if (DriverInfo.IsValidated)
                {
                    imgPassFail.SetImageResource(Resource.Drawable.pass_);
                    textValidMessage.Text = "Truck information is validated to dispatched on " + System.DateTime.Now.ToString() + " for driver#" + DriverInfo.DriverId.ToString() + " and VSM#" + DriverInfo.VSM.ToString();
                }
                else
                {
                    imgPassFail.SetImageResource(Resource.Drawable.fail_);
                    textValidMessage.Text = "Information is not valid. Please put the correct information.";
                }
                // Only the scanner field and Submit depend on validation; Scan and Clear stay
                // enabled either way.
                EnableDisable(DriverInfo.IsValidated);
                // Focus goes to the scanner field, so typed or scanned text lands there without a
                // tap.
                txtScanner.RequestFocus();
              
            }
                
                catch (System.Exception ex)
            { }
           
            // Runs whether or not the block above threw. It puts a fresh adapter over the same
            // equipmentList and attaches it to the ListView.
            bindgrid();
        }     
    
          private void  BtnClear_Click(object sender,EventArgs e)
        {
            txtScanner.Text = "";
        }
        /// <summary>
        /// async void event handler that awaits the lookup, so the UI thread stays free while
        /// RestService works; empty input does nothing.
        /// </summary>
        private async void BtnScan_Click(object sender, EventArgs e)
        {
            if (txtScanner.Text.Length > 0)
            {
                await GetScannedEquipmentInfo(txtScanner.Text, 0);              
            }
        }
        /// <summary>
        /// Placeholder row named "Header" with code "000000". Submit skips it by that name, and its
        /// count check allows for this one row.
        /// </summary>
        private void AddGridHeader()
        {
            EquipmentBDO m = new EquipmentBDO();
            m.EquipmentName = "Header";
            m.ScanCode = "000000";
            equipmentList.Add(m);
        }
        public void EnableDisable(bool isEnable)
        {

            txtScanner.Enabled = isEnable;
            btnSubmit.Enabled = isEnable;
           
        }
        /// <summary>
        /// Inflates the actionbutton menu resource; on failure it logs the error with line details
        /// from Utility and returns false.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            Log.Debug(TAG, "SkyPatrolActivity_OnCreateOptionsMenu:start");
            try
            {
                MenuInflater.Inflate(Resource.Menu.actionbutton, menu);

                return base.OnCreateOptionsMenu(menu);
            }
            catch (System.Exception ex)
            {
                Log.Error(TAG, "SkyPatrolActivity_OnCreateOptionsMenu_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()));
                return false;
            }

        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Dispatch is by menu title text, so each case must match a title in the menu resource
            // exactly. Other titles fall through, and every path ends in the base handler.
            string item_name = item.TitleFormatted.ToString();

            switch (item_name)
            {
                case "Logout":
                    VibrationOnButtonClick();
                    Logout();

                    break;
                case "Equp":
                    VibrationOnButtonClick();
                    // This activity is not finished here, so it stays on the back stack under the
                    // new screen.
                    Intent iEquipmentReturn = new Intent(this, typeof(EquipmentReturn));
                    StartActivity(iEquipmentReturn);

                    break;
                case "Home":
                    VibrationOnButtonClick();
                    Intent homePageActivity = new Intent(this, typeof(HomePageActivity));
                    StartActivity(homePageActivity);

                    break;
                
            }
            return base.OnOptionsItemSelected(item);
        }
        void BtnSubmit_Click(object sender, System.EventArgs e)
        {
            VibrationOnButtonClick();
            Submit();
               
        }
        void BtnBack_Click(object sender, System.EventArgs e)
        {
             // Starts a new MainActivity instead of finishing this one.
             Intent iMain = new Intent(this, typeof(MainActivity));
             StartActivity(iMain);
        }

        /// <summary>
        /// Removes the first row whose LoadEquipmentId equals the deleted id and refreshes the
        /// list; if no row matches, the list is left as it is.
        /// </summary>
        public void EquipmentAdapter_OnDeleteComplete(object sender, DeleteEventArgs e)
        {
            int eid = e.EquipmentId;
            var row = equipmentList.Where(p => p.LoadEquipmentId == eid).FirstOrDefault();
            if (row != null)
            {
                equipmentList.Remove(row);
                equipmentAdapter.NotifyDataSetChanged();
            }
        }
        /// <summary>
        /// Shows a non-cancelable spinner, calls RestService, and reads the result from its
        /// equipmentBdo field after the await. A non-null result with a non-blank EquipmentName and
        /// a new ScanCode is added and the input cleared. A known ScanCode only shows a toast, a
        /// missing result shows "not found", and an exception shows an error toast.
        /// </summary>
        public async System.Threading.Tasks.Task GetScannedEquipmentInfo(string scanCode, int driver)
        {
            RestService service = new RestService();
            ProgressDialog progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Please wait...");
            progress.SetCancelable(false);
            progress.Show();
            try
            {
               

                await service.GetScannedEquipmentInfo(scanCode);
                var scannedEquipment = service.equipmentBdo;
                progress.Hide();
                // A null result and a result whose name is blank or whitespace are both reported
                // as not found.
                if (scannedEquipment!=null && (!string.IsNullOrWhiteSpace(scannedEquipment.EquipmentName)))
                {
                    // Compares ScanCode against every row, the placeholder included. For example,
                    // scanning the same code twice adds one row, and the second scan leaves its
                    // text in the input.
                    if (equipmentList.Where(p => p.ScanCode == scannedEquipment.ScanCode).Count() == 0)
                    {
                        // Copies only name, code and LoadEquipmentId into a new row;
                        // LoadEquipmentId is what the delete handler matches on.
                        EquipmentBDO m = new EquipmentBDO();
                        m.EquipmentName = scannedEquipment.EquipmentName;
                        m.ScanCode = scannedEquipment.ScanCode;
                        m.LoadEquipmentId = scannedEquipment.LoadEquipmentId;
                        // Inserting at 1 keeps the placeholder on top and puts the newest scan
                        // first: after scanning A then B, the order is Header, B, A.
                        equipmentList.Insert(1, m);
                        equipmentAdapter.NotifyDataSetChanged();
                        txtScanner.Text = "";
                        var toast1 = Toast.MakeText(Android.App.Application.Context, "Equipment has been added successfully.", ToastLength.Long);
                        toast1.SetGravity(Android.Views.GravityFlags.Top | Android.Views.GravityFlags.CenterHorizontal, 0, 30);
                        toast1.Show();
                        return;
                    }
                    else
                    {
                        var toast2 = Toast.MakeText(Android.App.Application.Context, "Equipment has already been added.", ToastLength.Long);
                        toast2.SetGravity(Android.Views.GravityFlags.Top | Android.Views.GravityFlags.CenterHorizontal, 0, 30);
                        toast2.Show();
                        return;
                    }
                }
                else
                {
                    var toast3 = Toast.MakeText(Android.App.Application.Context, "Equipment not found.", ToastLength.Long);
                    toast3.SetGravity(Android.Views.GravityFlags.Top | Android.Views.GravityFlags.CenterHorizontal, 0, 30);
                    toast3.Show();
                }

            }
            catch (System.Exception ex)
            {
                progress.Hide();
                Toast.MakeText(this, "There is some error to find this equipment.", ToastLength.Long).Show();
            }
        }
        private void bindgrid()
        {
            try
            {
                // Rebuilds the adapter over the current equipmentList and attaches it to the list
                // view.
                equipmentAdapter = new EquipmentAdapter(this,equipmentList);
                listView.Adapter = equipmentAdapter;
                equipmentAdapter.NotifyDataSetChanged();
            }
            catch (System.Exception ex)
            { }

            
        }

        /// <summary>
        /// Builds one DriverEquipmentDetailBDO per scanned row and saves them all in one
        /// RestService call. Success means EqupStatus equals "ok" in any letter case. As an async
        /// void method, it handles every error itself through the catch below.
        /// </summary>
        private async void Submit()
        {
            ProgressDialog progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Please wait...");
            progress.SetCancelable(false);
            progress.Show();
            try
            {
                // The header row is always present, so fewer than 2 rows means nothing was scanned.
                if (equipmentList.Count < 2)
                {
                    progress.Hide();
                    var toast1 = Toast.MakeText(Android.App.Application.Context, "Please add the equipment", ToastLength.Long);                    
                    toast1.Show();
                    return;
                }
                List<DriverEquipmentDetailBDO> lstObj = new List<DriverEquipmentDetailBDO>();
                // Computed once, so every row in the batch carries the same date string, formatted
                // by the device's current culture.
                string shortDate = System.DateTime.Today.ToShortDateString();
                // Filtering by name drops the placeholder, and ToList takes a snapshot of the
                // matching rows before the loop starts.
                foreach (EquipmentBDO item in equipmentList.Where(p => p.EquipmentName != "Header").ToList())
                {
                    DriverEquipmentDetailBDO m = new DriverEquipmentDetailBDO();

                    // Appending to "" turns DriverId into text, and a null DriverId becomes "0".
                    // Text that is not a number, an empty string included, makes Convert.ToInt32
                    // throw, and the catch below shows the support message.
                    m.Driver = Convert.ToInt32("" + (DriverInfo.DriverId == null ? "0" : DriverInfo.DriverId));
                    m.EquipmentName = item.EquipmentName;
                    // A blank or missing tractor is sent as "0".
                    m.Vehicle = string.IsNullOrWhiteSpace(DriverInfo.Tractor) ? "0" : DriverInfo.Tractor;
                    m.DeliveryDate = shortDate;
                    m.StatusId = Convert.ToInt32(EqupStatus.Take);
                    m.CreatedDate = DateTime.Now;
                    m.CreatedBy = UserSession.LoginId;
                    lstObj.Add(m);
                }

                RestService service = new RestService();

                await service.SaveDriverEquipmentInfo(lstObj);
                progress.Hide();
                // A null EqupStatus makes ToLower throw, which lands in the catch and shows the
                // same support message as a non-ok reply.
                if (service.EqupStatus.ToLower() == "ok")
                {
                    
                    var toast2 = Toast.MakeText(Android.App.Application.Context, "Equipment detail has been saved.", ToastLength.Long);
                    toast2.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                    toast2.Show();
                    // After a save, Submit is disabled and restyled, but the rows stay on screen.
                    btnSubmit.Enabled = false;
                    btnSubmit.SetBackgroundResource(Resource.Drawable.button_style_disabled);
                    
                    // Blanks the shared static DriverInfo fields once the save succeeds.
                    DriverInfo.DriverId = "";
                    DriverInfo.VSM = "";
                    DriverInfo.Tractor = "";
                    DriverInfo.Trailer = "";
                    DriverInfo.Caselabel = "";
                    DriverInfo.Invoice = "";
                   
                    return;
                }
                else
                {
                    var toast2 = Toast.MakeText(Android.App.Application.Context, "There is some error . Please connect with support team.", ToastLength.Long);
                    toast2.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                    toast2.Show();
                    return;
                }

            }
            catch (System.Exception e)
            {
                // A failed save closes the spinner and shows the support message.
                progress.Hide();
                Toast.MakeText(Android.App.Application.Context, "There is some error . Please connect with support team.", ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// action  for  the  vibration  to  be  enable in button click
        /// </summary>
        private void VibrationOnButtonClick()
        {
            ((Android.OS.Vibrator)GetSystemService(Context.VibratorService)).Vibrate(200);
        }
        /// <summary>
        /// Clears the saved user preferences through Utility first, because the next call ends the
        /// app process at once.
        /// </summary>
        private async void Logout()
        {
            Log.Debug(TAG, "SkyPatrolActivity_Logout:start");
            try
            {
                Utility.DeleteUserPreference();

                // Killing the app's own process ends it immediately, so Finish and the end log may
                // not run.
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                Finish();
            }
            catch (System.Exception ex)
            {

                Log.Error(TAG, "SkyPatrolActivity_Logout_error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()));

            }
            Log.Debug(TAG, "SkyPatrolActivity_Logout:end");
        }
    }
}
