/*
 * Runs a portrait Android screen for returning a driver's equipment. The user picks Trailer,
 * Driver or Vehicle in a spinner and types a search value. ImgSearch_Click fetches the matching
 * records through RestService into equipmentList, behind a placeholder header row, and binds them
 * to the list view. Scanning a code into the scanner field marks the matching row with the return
 * status. BtnReturn_Click then sends the whole list and the driver's return details back to the
 * service. A search must fill equipmentList before scans or a return can change anything, and
 * every handler reads and resets that one list.
 */
namespace eGuardScanner
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using eGuardScanner.Model;
    using eGuardScanner.Model.BDO;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Activity(Label = "EquipmentReturn", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class EquipmentReturn : Activity
    {
        #region Variables

        private Spinner ddlSerach;
        private Button btnReturn, btnCancel;
        private EditText txtSearch;
        private EquipmentReturnAdapter equipmentAdapter;
        private static readonly string TAG = "eGuardScanner";
        /// <summary>
        /// Rows bound to the list view; after a search the first entry is the header placeholder
        /// from AddGridHeader, so real equipment starts at index 1.
        /// </summary>
        List<DriverEquipmentDetailBDO> equipmentList = new List<DriverEquipmentDetailBDO>();
        private ListView listViewEquipment;
        /// <summary>
        /// Labels shown in the search-type spinner, filled once in OnCreate.
        /// </summary>
        public List<string> ddlLoclItems = new List<string>();
        /// <summary>
        /// Filled only by AddCheckBoxvalues; the return flow in this class sends equipmentList, not
        /// this list.
        /// </summary>
        public List<DriverEquipmentDetailBDO> listDriverEqupDetail = new List<DriverEquipmentDetailBDO>();
        /// <summary>
        /// The spinner label last reported by ddlSerach_ItemSelected, sent to the service as the
        /// search type.
        /// </summary>
        public string SelectedSearch { get; set; }
        public int SelectedSearchId { get; set; }
        public int Driver { get; set; }
        public string Vehicle { get; set; }

        private TextView txtFooter2;
        private ImageView imgSearch, imgScan;
        private EditText txtScanner;
        private TextView txtDriver, txtTrailer, txtVehicle;
        private ImageView imgClear;
        private LinearLayout ListViewPanelSP, saveBtnPanelSP1, DriverInfoPanelSP;
        private TextView txtMessage;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Android.Util.Log.Debug(TAG, "EquipmentReturn_OnCreate:Start");
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.equipmentreturn);
            btnReturn = FindViewById<Button>(Resource.Id.btnSearch);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
            ddlSerach = FindViewById<Spinner>(Resource.Id.ddlInOutMoving1);
            listViewEquipment = FindViewById<ListView>(Resource.Id.listview);
            txtScanner = FindViewById<EditText>(Resource.Id.txtScanner);
            txtFooter2 = FindViewById<TextView>(Resource.Id.txtFooter2);
            imgSearch = FindViewById<ImageView>(Resource.Id.imgIcon);
            imgScan = FindViewById<ImageView>(Resource.Id.imgScan);
            imgClear = FindViewById<ImageView>(Resource.Id.imgClear);
            ListViewPanelSP = FindViewById<LinearLayout>(Resource.Id.ListViewPanelSP);
            saveBtnPanelSP1 = FindViewById<LinearLayout>(Resource.Id.saveBtnPanelSP1);
            DriverInfoPanelSP = FindViewById<LinearLayout>(Resource.Id.DriverInfoPanelSP);
            txtDriver = FindViewById<TextView>(Resource.Id.txtDriver);
            txtTrailer = FindViewById<TextView>(Resource.Id.txtTrailer);
            txtVehicle = FindViewById<TextView>(Resource.Id.txtVehicle);
            txtMessage = FindViewById<TextView>(Resource.Id.txtMessage);
            // Both handlers can start a search on their own, so a search runs either when focus
            // changes or when text changes while no editor is taking input.
            txtSearch.FocusChange += TxtSearch_FocusChange;
            txtSearch.TextChanged += TxtSearch_TextChanged;
            try
            {
                Context context = ApplicationContext;
                var pm = context.PackageManager;
                var appVersionName = pm.GetPackageInfo(context.PackageName, 0).VersionName;
                Android.Widget.Toolbar toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
                SetActionBar(toolbar);

                ActionBar.Title = "Hi " + UserSession.UserName + "(" + UserSession.UserID + ")";

                btnReturn.Click += BtnReturn_Click;
                btnCancel.Click += BtnCancel_Click;
                imgSearch.Click += ImgSearch_Click;
                imgScan.Click += ImgScan_Click;
                imgClear.Click += ImgClear_Click;
                txtFooter2.Text = "© 2017 Northwind Freight Ltd. All rights reserved." + "Version " + appVersionName;
                // The result panels stay hidden until a search returns data.
                ListViewPanelSP.Visibility = Android.Views.ViewStates.Gone;
                saveBtnPanelSP1.Visibility = Android.Views.ViewStates.Gone;
                DriverInfoPanelSP.Visibility = Android.Views.ViewStates.Gone;
                txtMessage.Text = "";
            }
            catch (Exception) { }
            ddlSerach.RequestFocus();
            try
            {
                ddlLoclItems.Add("Trailer");
                ddlLoclItems.Add("Driver");
                ddlLoclItems.Add("Vehicle");
                // The handler is attached before the adapter is assigned, so it is in place before
                // the spinner has items to select.
                ddlSerach.ItemSelected += ddlSerach_ItemSelected;
                ddlSerach.Adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerItem, ddlLoclItems);
            }
            catch (Exception ex)
            {
            }
            try
            {
                // This adapter is replaced right away, because bindgrid builds a new one over the
                // same list and attaches it to the list view.
                equipmentAdapter = new EquipmentReturnAdapter(this, equipmentList);
                txtScanner.FocusChange += TxtScanner_FocusChange;
                bindgrid();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Runs on any focus change, gaining or losing, because e.HasFocus is not checked. A value
        /// of three or more characters starts a search, so "AB" does nothing and "ABC" searches.
        /// </summary>
        private void TxtSearch_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                HideKeyBoard(txtScanner);
                txtMessage.Text = "";
                if (txtSearch.Text.Length > 2)
                {

                    ImgSearch_Click(this, EventArgs.Empty);
                }
            }
            catch (Exception ex) { }

        }
        /// <summary>
        /// When the scanner field gains or loses focus, scanned text of 11 or more characters is
        /// processed as a return scan. A 10-character value is left in place.
        /// </summary>
        private void TxtScanner_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                HideKeyBoard(txtScanner);
                if (txtScanner.Text.Length > 10)
                {
                    ImgScan_Click(this, EventArgs.Empty);
                }
            }
            catch (Exception ex) { }
        }
        private void ImgClear_Click(object sender, EventArgs e)
        {
            VibrationOnButtonClick();
            txtScanner.Text = "";
        }
        /// <summary>
        /// Clears the status message on every edit. It searches automatically only when the input
        /// method reports that no editor is taking text, so typing with the soft keyboard leaves
        /// the search to the focus change or the search icon.
        /// </summary>
        private void TxtSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                txtMessage.Text = "";

                if (txtSearch.Text.Length > 2)
                {
                    if (!KeyBoardIsOpen())
                    {
                        ImgSearch_Click(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Reads InputMethodManager.IsAcceptingText, which is true while an editor holds the input
        /// connection. Any failure reads as "not open", which lets the automatic search go ahead.
        /// </summary>
        private bool KeyBoardIsOpen()
        {
            try
            {
                Android.Views.InputMethods.InputMethodManager inputManager =
                   (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
                if (inputManager.IsAcceptingText == true)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Uses the same 11-character minimum as the focus handler. The field is cleared after
        /// processing whether or not a matching row was found.
        /// </summary>
        private void ImgScan_Click(object sender, EventArgs e)
        {
            try
            {
                HideKeyBoard(txtScanner);
                if (txtScanner.Text.Length > 10)
                {
                    UpdateRertunEquipmentInformation();
                    txtScanner.Text = "";
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// The progress dialog cannot be cancelled, so it is hidden on each exit: the empty-input
        /// return, normal completion and the catch block. The list is reset and re-seeded with the
        /// header row before the input is checked, so an empty search still leaves only the header.
        /// </summary>
        private async void ImgSearch_Click(object sender, EventArgs e)
        {
            VibrationOnButtonClick();
            ProgressDialog progress = new ProgressDialog(this);
            try
            {

                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage("Please wait...");
                progress.SetCancelable(false);
                progress.Show();
                HideKeyBoard(txtSearch);
                txtMessage.Text = "";
                btnReturn.Enabled = true;
                btnCancel.SetBackgroundResource(Resource.Drawable.button);
                btnReturn.SetBackgroundResource(Resource.Drawable.button);
                equipmentList.Clear();
                ListViewPanelSP.Visibility = Android.Views.ViewStates.Gone;
                saveBtnPanelSP1.Visibility = Android.Views.ViewStates.Gone;
                DriverInfoPanelSP.Visibility = Android.Views.ViewStates.Gone;
                // The header goes in first so it stays at index 0, ahead of every fetched record.
                AddGridHeader();
                Android.Util.Log.Debug(TAG, "EquipmentReturn_BtnSearch_Click:Start");

                if (string.IsNullOrWhiteSpace(txtSearch.Text))
                {
                    progress.Hide();
                    Toast imgtoast = Toast.MakeText(this, "Please enter search value.", ToastLength.Long);
                    imgtoast.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                    imgtoast.Show();
                    return;
                }
                else
                {

                    btnReturn.Enabled = true;
                    RestService rest = new RestService();
                    SearchBDO obj = new SearchBDO();
                    obj.SearchType = SelectedSearch;
                    obj.SearchValue = txtSearch.Text;
                    // The service stores its result in rest.listDriverEqup, which is read only
                    // after this await finishes.
                    await rest.GetDriverEquipmentInfo(obj);
                    if (rest.listDriverEqup != null && rest.listDriverEqup.Count > 0)
                    {

                        DriverInfoPanelSP.Visibility = Android.Views.ViewStates.Visible;
                        // The driver, vehicle and trailer fields come from the first record alone;
                        // the records are taken to share one driver.
                        txtDriver.Text = rest.listDriverEqup[0].Driver.ToString() + (rest.listDriverEqup[0].DriverName).ToString();
                        txtVehicle.Text = rest.listDriverEqup[0].Vehicle;
                        txtTrailer.Text = rest.listDriverEqup[0].Trailer;
                        saveBtnPanelSP1.Visibility = Android.Views.ViewStates.Visible;
                        foreach (var item in rest.listDriverEqup)
                        {
                            // Records without a scan code are left out of the list, because
                            // scanning can only match rows by their code.
                            if (item.ScanCode != null)
                            {
                                equipmentList.Add(item);
                            }

                        }
                        // A count below 2 means only the header row is present. For example, three
                        // fetched records that all have a null ScanCode give a count of 1 and show
                        // the no-equipment message.
                        if (equipmentList.Count < 2)
                        {
                            txtMessage.Text = "No equipment found for this driver.";
                            txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));
                        }
                        else
                        {
                            ListViewPanelSP.Visibility = Android.Views.ViewStates.Visible;
                        }
                        // The grid is rebound in both branches, so the header-only list is also
                        // shown.
                        bindgrid();

                    }
                    else
                    {
                        txtMessage.Text = "No data found.";
                        txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));
                    }
                }
                progress.Hide();
                Android.Util.Log.Debug(TAG, "EquipmentReturn_BtnSearch_Click:End");
            }
            catch (Exception ex)
            {
                progress.Hide();
                Android.Util.Log.Error(TAG, "EquipmentReturn_BtnSearch_Click:Error_" + ex.Message);
            }
        }

        /// <summary>
        /// Adds the placeholder entry that the adapter shows as the grid header. The checks for a
        /// count of at least 2 in this class rely on it being present.
        /// </summary>
        private void AddGridHeader()
        {
            DriverEquipmentDetailBDO objexistItem = new DriverEquipmentDetailBDO();
            objexistItem.EquipmentName = "Header";
            objexistItem.ScanCode = "000000";
            equipmentList.Add(objexistItem);
        }
        /// <summary>
        /// Finds the first row whose ScanCode equals the scanned text exactly (case-sensitive),
        /// changes its status to the return value and records who updated it. The change stays
        /// local until BtnReturn_Click sends the list.
        /// </summary>
        private void UpdateRertunEquipmentInformation()
        {
            var item = equipmentList.Where(p => p.ScanCode == txtScanner.Text).FirstOrDefault();

            if (item != null)
            {
                item.StatusId = Convert.ToInt32(EqupStatus.Retrun);
                // The user id string falls back to "0" when it is blank.
                item.UpdatedBy = string.IsNullOrWhiteSpace(UserSession.LoginId.ToString()) ? "0" : UserSession.LoginId.ToString();
                equipmentAdapter.NotifyDataSetChanged();
                txtScanner.Text = "";
            }
            else
            {

                Toast imgtoast = Toast.MakeText(this, "Equipment not found", ToastLength.Long);
                imgtoast.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                imgtoast.Show();
            }
        }
        /// <summary>
        /// Clears the screen state, then opens MainActivity and finishes this activity, so Back
        /// does not come back here.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                VibrationOnButtonClick();
                txtMessage.Text = "";
                txtSearch.Text = "";
                txtScanner.Text = "";
                equipmentList.Clear();
                Intent intent = new Intent(this, typeof(MainActivity));
                this.StartActivity(intent);
                Finish();
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Two independent service calls. The equipment list is sent only when it holds the header
        /// plus at least one record, and the driver return is sent whenever a driver was shown.
        /// Their messages are joined into one toast and status text.
        /// </summary>
        private async void BtnReturn_Click(object sender, EventArgs e)
        {
            try
            {
                VibrationOnButtonClick();
                string toaststring = "";
                txtMessage.Text = "";
                RestService service = new RestService();
                if (equipmentList.Count >= 2)
                {
                    // The whole list is sent as it stands, header placeholder included, with each
                    // scanned row carrying the return status.
                    await service.UpdateDriverEquipmentInfo(equipmentList);

                    // The comparison ignores case, so "OK" and "Ok" both count as success.
                    if (service.EqupStatus.ToLower() == "ok")
                    {
                        toaststring = "Equipment has been returned for Driver/Vehicle " + txtSearch.Text;
                        btnReturn.SetBackgroundResource(Resource.Drawable.save1);
                    }
                    else
                    {
                        toaststring = "There is some error. Please connect with helpdesk.";
                    }
                }
                if (!string.IsNullOrWhiteSpace(txtDriver.Text))
                {
                    DriverVehicleBDO obj = new DriverVehicleBDO();
                    // Keeps the text before the first '(', or the whole text when there is none.
                    // For example, "12(Name)" gives "12".
                    obj.Driver = txtDriver.Text.Split('(')[0];
                    obj.Vehicle = txtVehicle.Text;
                    obj.Trailer = txtTrailer.Text;
                    await service.UpdateDriverRetrunInfo(obj);
                    toaststring += " Driver has been returned to warehouse.";
                    btnReturn.SetBackgroundResource(Resource.Drawable.save1);
                }

                // After a return the list is emptied and redrawn, so a new search is needed before
                // further scans.
                equipmentList.Clear();
                equipmentAdapter.NotifyDataSetChanged();
                txtMessage.Visibility = Android.Views.ViewStates.Visible;
                txtMessage.Text = toaststring;
                txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#5CC355"));
                Toast imgtoast = Toast.MakeText(this, toaststring, ToastLength.Long);
                imgtoast.SetGravity(Android.Views.GravityFlags.Center, 0, 0);
                imgtoast.Show();

            }
            catch (Exception ex)
            {
                txtMessage.Text = "There is some error . Please connect to Northwind Freight It Support team.";
                txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));

            }
        }

        /// <summary>
        /// Enables or disables only the Return button.
        /// </summary>
        private void EnableDisableControl(bool isEnable)
        {
            btnReturn.Enabled = isEnable;
        }

        /// <summary>
        /// Unchecked boxes add nothing. A checked box adds a record built from the Driver and
        /// Vehicle properties, the box text and the current time as month/day/four-digit-year text,
        /// and it is stored with the return status.
        /// </summary>
        private void AddCheckBoxvalues(CheckBox chk)
        {
            if (chk.Checked)
            {

                DriverEquipmentDetailBDO obj = new DriverEquipmentDetailBDO();
                obj.Driver = Driver;
                obj.EquipmentName = chk.Text;
                obj.DeliveryDate = DateTime.Now.ToString("MM/dd/yyyy");
                obj.StatusId = Convert.ToInt32(EqupStatus.Retrun);
                obj.CreatedDate = DateTime.Now;
                obj.Vehicle = Vehicle;
                obj.UpdatedBy = UserSession.UserName;
                listDriverEqupDetail.Add(obj);

            }

        }

        /// <summary>
        /// Builds a new adapter over equipmentList and attaches it to the list view, which replaces
        /// any earlier adapter.
        /// </summary>
        private void bindgrid()
        {
            try
            {
                equipmentAdapter = new EquipmentReturnAdapter(this, equipmentList);
                listViewEquipment.Adapter = equipmentAdapter;
                equipmentAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Puts the picked date into the search field as a short date string in the current
        /// culture.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            txtSearch.Text = e.Date.ToShortDateString();
        }

        private void ddlSerach_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;
            SelectedSearch = spinner.GetItemAtPosition(e.Position).ToString();
            // The position indexes ddlLoclItems: 0 is Trailer, 1 is Driver and 2 is Vehicle.
            SelectedSearchId = e.Position;

        }

        /// <summary>
        /// Inflates the shared toolbar menu. If inflation fails, the error is logged and false is
        /// returned, so no menu is shown.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            Android.Util.Log.Debug(TAG, "SkyPatrolActivity_OnCreateOptionsMenu:start");
            try
            {
                this.MenuInflater.Inflate(Resource.Menu.toolbarmenu, menu);
                return base.OnCreateOptionsMenu(menu);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "SkyPatrolActivity_OnCreateOptionsMenu_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodInfo.GetCurrentMethod().ToString()));
                return false;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Items are told apart by their title text, so renaming a title in the menu resource
            // stops its case from matching.
            var menuItem = item.TitleFormatted.ToString();
            switch (menuItem)
            {
                case "Logout":
                    VibrationOnButtonClick();
                    Logout();
                    break;

                case "Equp":
                    VibrationOnButtonClick();
                    // Opens a new instance of this screen on top of the current one without
                    // finishing it.
                    Intent intent = new Intent(this, typeof(EquipmentReturn));
                    this.StartActivity(intent);
                    break;

                case "Home":
                    VibrationOnButtonClick();
                    Intent intent2 = new Intent(this, typeof(HomePageActivity));
                    this.StartActivity(intent2);
                    break;

                
            }

            // The base call runs for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Gives a 200 ms vibration as feedback for buttons and menu items.
        /// </summary>
        private void VibrationOnButtonClick()
        {
            Vibrator vibrator = (Vibrator)GetSystemService(Context.VibratorService);
            vibrator.Vibrate(200);
        }
        /// <summary>
        /// Deletes the stored user preferences, then kills the app's own process, which ends every
        /// activity together.
        /// </summary>
        private async void Logout()
        {
            Android.Util.Log.Debug(TAG, "SkyPatrolActivity_Logout:start");
            try
            {
                Utility.DeleteUserPreference();
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                this.Finish();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "SkyPatrolActivity_Logout_error:" + ex.Message + Utility.LogErrorLineNumber(ex, System.Reflection.MethodInfo.GetCurrentMethod().ToString()));
            }
            Android.Util.Log.Debug(TAG, "SkyPatrolActivity_Logout:end");
        }

        /// <summary>
        /// Hides the soft keyboard for the window that holds the given field, which is why callers
        /// can pass either text field. Any failure is ignored.
        /// </summary>
        private void HideKeyBoard(EditText lbl)
        {
            try
            {
                var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(lbl.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
            catch (Exception ex) { }
        }
    }
}
