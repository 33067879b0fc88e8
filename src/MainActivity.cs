/*
 * Runs a portrait scan screen where the user enters VSM, trailer and case label values, checks
 * them against a REST service, and then submits a dispatch record. OnCreate finds every view,
 * wires the handlers and calls ClearAll. Dispatch stays disabled until BtnVerify_Click gets back a
 * driver, vehicle and VSM; BtnDispatch_Click then sends those values and records them in the
 * shared DriverInfo state. When the save succeeds and the record was not already processed,
 * OpenPopup opens EquipmentScanActivity. The toolbar menu handles logout and moves to other
 * screens.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using System.Reflection;
using Android.Content.PM;

namespace eGuardScanner
{
    [Activity(Label = "eGuardScanner", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Android.App.Activity
    {
        /// <summary>
        /// imgProgressInfo reports the overall verify or dispatch result, and the other three
        /// imgProgress fields each pair with one input; ShowSuccessErrorImage and Valid switch them
        /// between a tick and an error mark, and ClearAll hides them.
        /// </summary>
        private ImageView imgProgressInfo;
        /// <summary>
        /// Despite the lbl prefix, these EditText fields are the inputs the user scans or types
        /// into, while the txt TextViews hold values returned by the service.
        /// </summary>
        private EditText lblVSM;
        private ImageView imgProgressVSM;
        private EditText lblTrailer;
        private ImageView imgProgressTrailer;
        private EditText lblCaseLabel;
        private ImageView imgProgressCaseLabel;
        private Button btnDispatch;
        private Button btnClear;
        private Button btnVerify;
        private TextView txtMessage;
        private TextView txtTrailer;
        private TextView txtVehicle;
        private TextView txtVSM;
        private TextView txtDriver;
        private TextView txtCaseLabel;
        private TextView txtDriverName;
        private TextView txtFooter2;
        public Button button;
        /// <summary>
        /// Set true at the start of BtnDispatch_Click and cleared by any Valid call that finds an
        /// empty input, so one empty field is enough to stop the dispatch.
        /// </summary>
        bool isValidData;
        int count = 1;
        /// <summary>
        /// Log tag for every Android.Util.Log call in this activity.
        /// </summary>
        private static readonly string TAG = "eGuardScanner";
        /// <summary>
        /// Filled from the package VersionName in OnCreate and shown in the footer text.
        /// </summary>
        string appVersionNumber = "";

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // SetContentView has to run before the FindViewById calls below, because they only
                // find views in the inflated Main layout.
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.Main);
                imgProgressInfo = FindViewById<ImageView>(Resource.Id.imgProgressInfo);
                lblVSM = FindViewById<EditText>(Resource.Id.lblVSM);
                imgProgressVSM = FindViewById<ImageView>(Resource.Id.imgProgressVSM);
                lblTrailer = FindViewById<EditText>(Resource.Id.lblTrailer);
                imgProgressTrailer = FindViewById<ImageView>(Resource.Id.imgProgressTrailer);
                lblCaseLabel = FindViewById<EditText>(Resource.Id.lblCaseLabel);
                imgProgressCaseLabel = FindViewById<ImageView>(Resource.Id.imgProgressCaseLabel);
                btnDispatch = FindViewById<Button>(Resource.Id.btnDispatch);
                btnClear = FindViewById<Button>(Resource.Id.btnClear);
                btnVerify = FindViewById<Button>(Resource.Id.btnVerify);
                txtVehicle = FindViewById<TextView>(Resource.Id.txtVehicle);
                txtTrailer = FindViewById<TextView>(Resource.Id.txtTrailer);
                txtVSM = FindViewById<TextView>(Resource.Id.txtVSM);
                txtDriver = FindViewById<TextView>(Resource.Id.txtDriver);
                txtDriverName = FindViewById<TextView>(Resource.Id.txtDriverName);
                txtCaseLabel = FindViewById<TextView>(Resource.Id.txtCaseLabel);
                txtMessage = FindViewById<TextView>(Resource.Id.txtMessge);
                // The message starts hidden; Verify and Dispatch make it visible once they have a
                // result.
                txtMessage.Visibility = ViewStates.Gone;
                txtFooter2 = FindViewById<TextView>(Resource.Id.txtFooter2);
                // Keeps the display on while this window is shown, so the screen does not sleep
                // between scans.
                Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                btnDispatch.Click += BtnDispatch_Click;
                btnClear.Click += BtnClear_Click;
                btnVerify.Click += BtnVerify_Click;
                // FocusChange fires both when the trailer field gains focus and when it loses it,
                // so the trimming in LblTrailer_FocusChange can run on either event.
                lblTrailer.FocusChange += LblTrailer_FocusChange;
                // ClearAll must run after every view is found because it writes to all of them; it
                // also disables Dispatch and puts focus on the trailer field.
                ClearAll();

                Context context = this.ApplicationContext;
                // GetPackageInfo with flags 0 returns only basic package data, which includes
                // VersionName.
                appVersionNumber = context.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;

                Android.Widget.Toolbar toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
                SetActionBar(toolbar);
                // Greets the signed-in user from the static UserSession values, formatted as
                // name(id).
                ActionBar.Title = "Hi " + UserSession.UserName + "(" + UserSession.UserID + ")";

                txtFooter2.Text = ("© 2017 Example Company. All rights reserved." + "Version " + appVersionNumber);
                // Dispatch starts disabled with its inactive background, the same state ClearAll
                // sets; only a successful Verify enables it.
                btnDispatch.SetBackgroundResource(Resource.Drawable.Send_A_dispatch_button);
                btnDispatch.Enabled = false;
            }
            catch (Exception ex)
            {
                // A failure is logged with the method name, and the activity keeps whatever was
                // wired before the exception.
                Android.Util.Log.Error(TAG, "MainActivity_OnCreate_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()));
                return;
            }


        }

        private void LblTrailer_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                // Text longer than four characters is treated as a full scan and cut to the four
                // characters at index 20 to 23, then trimmed; for example, a 30-character scan
                // keeps only characters 20 through 23. Text of 5 to 23 characters makes Substring
                // throw, and the empty catch leaves it unchanged. The result is at most four
                // characters long, so a later focus change does not cut it again.
                if (lblTrailer.Text.Length > 4)
                {
                    lblTrailer.Text = lblTrailer.Text.ToString().Substring(20, 4).Trim();
                }
            }
            catch (Exception ex)
            {

            }

        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            Android.Util.Log.Debug(TAG, "eGuardScannerMainActivity_OnCreateOptionsMenu:start");
            try
            {
                // If inflation throws, the error is logged and false is returned, and Android then
                // does not show the menu.
                MenuInflater.Inflate(Resource.Menu.top_menu, menu);
                return base.OnCreateOptionsMenu(menu);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "eGuardScannerMainActivity_OnCreateOptionsMenu_Error:" + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()));
                return false;
            }
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Items are matched by their displayed title, so the strings below must equal the
            // titles in top_menu exactly; a title with no match does nothing here.
            string selectedMenu = item.TitleFormatted.ToString();
            switch (selectedMenu)
            {
                case "Logout":
                    VibrationOnButtonClick();
                    Logout();
                    break;
                // Equp and Home start the next screen and Finish this one, so Back does not return
                // here.
                case "Equp":
                    VibrationOnButtonClick();
                    Intent intent = new Intent(this, typeof(EquipmentReturn));
                    StartActivity(intent);
                    Finish();
                    break;
                case "Home":
                    VibrationOnButtonClick();
                    Intent homescreen = new Intent(this, typeof(HomePageActivity));
                    StartActivity(homescreen);
                    Finish();
                    break;
            }
            // The base call runs for every item, including after Finish.
            return base.OnOptionsItemSelected(item);
        }

        private void HideKeyBoard()
        {
            try
            {
                // Hides the soft keyboard for the window that holds lblCaseLabel; any failure is
                // ignored.
                InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(lblCaseLabel.WindowToken, 0);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sends the three entered values to GetDriverVehicleInfo and fills the result views from
        /// service.driverVehicleBdo. A result counts as verified only when Driver, Vehicle and VSM
        /// are all non-blank; then all four icons show a tick and Dispatch is enabled. Otherwise
        /// the result views are blanked, Dispatch is disabled, every icon shows an error mark and a
        /// centred toast repeats the message.
        /// </summary>
        private async void BtnVerify_Click(object sender, EventArgs e)
        {
            ProgressDialog progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Verifying information please wait...");
            progress.SetCancelable(false); // disable dismiss by tapping outside of the dialog
            var service = new RestService();
            DriverVehicleBDO msg = new DriverVehicleBDO();

            try
            {
                VibrationOnButtonClick();
                progress.Show();
                // Clearing focus from the case label ends editing before the keyboard is hidden.
                this.lblCaseLabel.ClearFocus();
                HideKeyBoard();
                // The input text is sent as typed, with no trimming and no check for empty values.
                msg.Trailer = lblTrailer.Text;
                msg.VSM = lblVSM.Text;
                msg.CaseLabel = lblCaseLabel.Text; ;
                txtMessage.Visibility = ViewStates.Visible;
                string responseStr = "";
                await service.GetDriverVehicleInfo(msg);
                // The spinner is hidden before the result is examined; if the await throws, the
                // catch hides it instead.
                progress.Hide();
                // The result is read from the service's driverVehicleBdo after the await, not from
                // a return value.
                if (!string.IsNullOrWhiteSpace(service.driverVehicleBdo.Driver) && !string.IsNullOrWhiteSpace(service.driverVehicleBdo.Vehicle) && !string.IsNullOrWhiteSpace(service.driverVehicleBdo.VSM))
                {
                    txtDriver.Text = service.driverVehicleBdo.Driver;
                    txtCaseLabel.Text = service.driverVehicleBdo.CaseLabel;
                    txtTrailer.Text = service.driverVehicleBdo.Trailer;
                    txtVehicle.Text = service.driverVehicleBdo.Vehicle;
                    txtVSM.Text = service.driverVehicleBdo.VSM;
                    txtDriverName.Text = service.driverVehicleBdo.DriverName;
                    ShowSuccessErrorImage(true, imgProgressInfo.Id);
                    ShowSuccessErrorImage(true, imgProgressVSM.Id);
                    ShowSuccessErrorImage(true, imgProgressTrailer.Id);
                    ShowSuccessErrorImage(true, imgProgressCaseLabel.Id);
                    responseStr = "Driver information is verified and ready for dispatch.";
                    btnDispatch.SetBackgroundResource(Resource.Drawable.dispatch);
                    btnDispatch.Enabled = true;
                    txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#5CC355"));
                }
                else
                {
                    txtDriver.Text = "";
                    txtCaseLabel.Text = "";
                    txtTrailer.Text = "";
                    txtVehicle.Text = "";
                    txtVSM.Text = "";
                    txtDriverName.Text = "";
                    btnDispatch.SetBackgroundResource(Resource.Drawable.Send_A_dispatch_button);
                    btnDispatch.Enabled = false;
                    ShowSuccessErrorImage(false, imgProgressInfo.Id);
                    ShowSuccessErrorImage(false, imgProgressVSM.Id);
                    ShowSuccessErrorImage(false, imgProgressTrailer.Id);
                    ShowSuccessErrorImage(false, imgProgressCaseLabel.Id);
                    // A blank driver with a VSM present gets the not-found message. Every other
                    // failed case gets the generic message, for example a blank Vehicle when
                    // Driver and VSM are both present.
                    if (string.IsNullOrWhiteSpace(service.driverVehicleBdo.Driver) && !string.IsNullOrWhiteSpace(service.driverVehicleBdo.VSM))
                    {
                        responseStr = "Scanned out information not found.";
                    }
                    else
                    {
                        responseStr = "Driver information not verified. Please enter the correct detail.";
                    }
                    txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));
                    Toast NoInformationFound = Toast.MakeText(this, responseStr, ToastLength.Long);
                    NoInformationFound.SetGravity(GravityFlags.Center, 0, 0);
                    NoInformationFound.Show();
                }
                // Both branches reach this line, so the message view always shows the chosen
                // response text.
                txtMessage.Text = responseStr;
            }
            catch (Exception ex)
            {
                // An exception hides the spinner, logs the error and shows the support message.
                progress.Hide();
                Android.Util.Log.Error(TAG, "BtnVerify_Click_Error :" + ex.Message);
                txtMessage.Text = "There is some error. Please connect with Example IT Support Team.";
                txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));
            }
        }

        /// <summary>
        /// Checks the three inputs, saves a dispatch record through SaveDispatchInformation and
        /// reads service.driverValidateBdo to decide what comes next. A saved record that was not
        /// already processed leads on to OpenPopup. An already-processed record shows green ticks
        /// and a toast and stops. A null result marks every icon as an error.
        /// </summary>
        private async void BtnDispatch_Click(object sender, EventArgs e)
        {
            ProgressDialog progress = new ProgressDialog(this);

            try
            {
                // Reset before the three Valid calls, any of which can clear it; all three run so
                // that every empty field gets its own error mark.
                isValidData = true;
                Vibrator vibrator;
                vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                vibrator.Vibrate(200);
                Valid(lblVSM, imgProgressVSM.Id);
                Valid(lblTrailer, imgProgressTrailer.Id);
                Valid(lblCaseLabel, imgProgressCaseLabel.Id);
                // Returns before the spinner is shown, so an empty field only changes the icons.
                if (isValidData == false)
                {
                    return;
                }
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage("Validating information please wait...");
                progress.SetCancelable(false); // disable dismiss by tapping outside of the dialog
                progress.Show();
                var service = new RestService();
                DispatchBDO msg = new DispatchBDO();
                txtMessage.Text = "";
                // Only the text before the first '(' is sent as the driver; for "AB12(X)" that is
                // "AB12". Split always returns at least one element, so index 0 exists even when
                // there is no '('.
                string[] splitDriver = txtDriver.Text.ToString().Split('(');
                if (splitDriver != null && splitDriver.Length > 0)
                {
                    msg.Driver = splitDriver[0];
                }
                // VSM, trailer and case label come from the typed inputs, but the vehicle comes
                // from the verified result view txtVehicle.
                msg.VSM = lblVSM.Text.ToString();
                msg.Trailer = lblTrailer.Text.ToString();
                msg.caseLabel = lblCaseLabel.Text.ToString();

                msg.Vehicle = txtVehicle.Text.ToString();
                msg.UserId = UserSession.UserID;
                // The delivery date is the device's local time at the moment of the click.
                msg.DeliveryDate = System.DateTime.Now;
                await service.SaveDispatchInformation(msg);
                var driverValid = service.driverValidateBdo;
                string responseStr = "";
                txtMessage.Visibility = ViewStates.Visible;
                var isShowAlert = false;

                {
                    // DriverInfo is filled from the screen before the result is checked, so it
                    // holds these values even when the save fails; OpenPopup later reads
                    // DriverInfo.IsProccessed set below.
                    DriverInfo.DriverId = txtDriver.Text.ToString();
                    DriverInfo.VSM = lblVSM.Text.ToString();
                    DriverInfo.Trailer = lblTrailer.Text.ToString();
                    DriverInfo.Tractor = txtVehicle.Text.ToString();
                    DriverInfo.Caselabel = lblCaseLabel.Text.ToString();

                    if (driverValid != null)
                    {
                        // For a non-null result, IsSaved chooses the message and whether to go on.
                        // IsProccessed takes priority over both: it shows the processed notice and
                        // returns before OpenPopup.
                        if (driverValid.IsSaved)
                        {
                            responseStr = "Driver information saved.";
                            isShowAlert = true;
                        }
                        else
                        {
                            responseStr = "There is some error. Please connect with Example IT Support Team.";
                        }
                        DriverInfo.IsValidated = isShowAlert;
                        DriverInfo.IsProccessed = driverValid.IsProccessed;
                        progress.Hide();
                        if (driverValid.IsProccessed)
                        {
                            ShowSuccessErrorImage(true, imgProgressInfo.Id);
                            ShowSuccessErrorImage(true, imgProgressVSM.Id);
                            ShowSuccessErrorImage(true, imgProgressTrailer.Id);
                            ShowSuccessErrorImage(true, imgProgressCaseLabel.Id);
                            txtMessage.Text = string.Format("This driver information already processed.");
                            txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#5CC355"));
                            Toast alreadyProccessed = Toast.MakeText(this, "This driver information already processed.", ToastLength.Long);
                            alreadyProccessed.SetGravity(GravityFlags.Center, 0, 0);
                            alreadyProccessed.Show();
                            return;
                        }
                    }
                    else
                    {
                        // A null result leaves responseStr empty, so the red message set below is
                        // blank and only the error icons show the failure.
                        isShowAlert = false;
                        driverValid = new DriverValidateBDO();
                        driverValid.IsProccessed = false;
                        ShowSuccessErrorImage(false, imgProgressInfo.Id);
                        ShowSuccessErrorImage(false, imgProgressVSM.Id);
                        ShowSuccessErrorImage(false, imgProgressTrailer.Id);
                        ShowSuccessErrorImage(false, imgProgressCaseLabel.Id);
                    }
                    // Hide runs again here; on the non-null path the dialog has already been
                    // hidden above.
                    progress.Hide();

                    // Only a saved result continues to OpenPopup; an unsaved one shows its message
                    // in red.
                    if (isShowAlert)
                    {
                        OpenPopup(isShowAlert, driverValid.IsProccessed);
                    }
                    else
                    {
                        txtMessage.Text = responseStr;
                        txtMessage.SetTextColor(Android.Graphics.Color.ParseColor("#D72A05"));
                    }
                }
            }

            catch (Exception ex)
            {
                // Errors hide the spinner and are only logged, with no message shown on screen.
                progress.Hide();
                Android.Util.Log.Error(TAG, "BtnDispatch_Click_Error :" + ex.Message);
                return;
            }

        }

        private void FailAlert()
        {
            // Shows a modal alert with a single OK button asking for correct driver information.
            Android.App.AlertDialog.Builder dialog = new AlertDialog.Builder(this);
            dialog.SetMessage("Driver is not valdiated. Please put the correct information.");
            dialog.SetPositiveButton("OK", delegate
            {
                dialog.Create().Hide();
            });
            dialog.Create().Show();
        }

        /// <summary>
        /// Opens EquipmentScanActivity and finishes this screen unless DriverInfo.IsProccessed is
        /// set; the decision comes from DriverInfo, not from the parameters.
        /// </summary>
        private async void OpenPopup(bool status, bool isProccessed)
        {
            try
            {
                if (!DriverInfo.IsProccessed)
                {
                    Intent intent = new Intent(this, typeof(EquipmentScanActivity));
                    StartActivity(intent);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, ex.Message.ToString());
            }
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            try
            {
                Vibrator vibrator;
                vibrator = (Vibrator)GetSystemService(Context.VibratorService);
                // Vibrates for 200 ms as click feedback, then resets the screen through ClearAll.
                vibrator.Vibrate(200);
                ClearAll();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "BtnClear_Click_Error :" + ex.Message);
            }
        }

        /// <summary>
        /// Blanks every scanned and returned field, hides the message and the four icons, and puts
        /// focus back on the trailer field. Dispatch is disabled until the next successful Verify.
        /// </summary>
        private void ClearAll()
        {
            // An exception stops the reset part way through and is not logged.
            try
            {
                txtDriver.Text = "";
                txtDriverName.Text = "";
                txtCaseLabel.Text = "";
                txtVSM.Text = "";
                txtTrailer.Text = "";
                txtVehicle.Text = "";
                lblVSM.Text = "";
                lblTrailer.Text = "";
                lblCaseLabel.Text = "";
                // Focus goes to the trailer input so the next entry starts there.
                lblTrailer.RequestFocus();
                txtMessage.Visibility = ViewStates.Gone;
                imgProgressInfo.Visibility = ViewStates.Gone;
                imgProgressVSM.Visibility = ViewStates.Gone;
                imgProgressTrailer.Visibility = ViewStates.Gone;
                imgProgressCaseLabel.Visibility = ViewStates.Gone;
                btnDispatch.SetBackgroundResource(Resource.Drawable.Send_A_dispatch_button);
                btnDispatch.Enabled = false;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Looks the ImageView up by id on every call, makes it visible and sets the tick or the
        /// error drawable. Callers pass the Id of one of the four imgProgress fields.
        /// </summary>
        private void ShowSuccessErrorImage(bool isValidated, int imgViewId)
        {
            try
            {
                var img = (ImageView)FindViewById(imgViewId);
                img.Visibility = ViewStates.Visible;
                if (isValidated)
                {
                    img.SetImageResource(Resource.Drawable.Correct_Mark);
                }
                else
                {
                    img.SetImageResource(Resource.Drawable.error_tick);
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(TAG, "ShowSuccessErrorImage_Error :" + e.Message);
            }
        }

        /// <summary>
        /// Preferences are cleared before KillProcess because ending the process stops anything
        /// that would run after it.
        /// </summary>
        private async void Logout()
        {
            Android.Util.Log.Debug(TAG, "eGuardScannerMainActivity_Logout:start");
            try
            {
                DeleteUserPreference();
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                this.Finish();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "eGuardScannerMainActivity_Logout_error:" + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()));
            }
            Android.Util.Log.Debug(TAG, "eGuardScannerMainActivity_Logout:end");
        }

        private void DeleteUserPreference()
        {
            Android.Util.Log.Debug(TAG, "eGuardScannerMainActivity_DeleteUserPreference:start");
            try
            {
                // Blanks the stored CurrentButton, UserId and Password values in the private
                // eGuardScanner.Preferences file. Each PutString is committed at once on the same
                // editor, and then Apply and Commit run once more.
                ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private); ;
                ISharedPreferencesEditor edit = pref.Edit();
                edit.PutString("CurrentButton", "").Commit();
                edit.PutString("UserId", "").Commit();
                edit.PutString("Password", "").Commit();
                edit.Apply();
                edit.Commit();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "eGuardScannerMainActivity_DeleteUserPreference_Error: " + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            Android.Util.Log.Debug(TAG, "eGuardScannerMainActivity_DeleteUserPreference:end");
        }

        /// <summary>
        /// Takes a screenshot and writes it, together with a log file, to the public Pictures
        /// directory through CommanMethod. Each file name joins UserSession.LoginId with a new
        /// GUID, so repeated reports do not overwrite each other. Any exception is swallowed, so
        /// the second toast appears only when every step has finished.
        /// </summary>
        public void SendErrorEmail()
        {
            CommanMethod commMethod = new CommanMethod();
            try
            {
                Toast NoInformationFound = Toast.MakeText(this, "Please wait device is sending error log to support team.", ToastLength.Long);
                NoInformationFound.SetGravity(GravityFlags.Center, 0, 0);
                NoInformationFound.Show();
                var file = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                string screenShotFileName = "ScreenPrint" + "_" + UserSession.LoginId + "_" + Guid.NewGuid().ToString() + ".jpeg";
                string logFileName = "logfile" + "_" + UserSession.LoginId + "_" + Guid.NewGuid().ToString() + ".txt";
                var stream = commMethod.takeScreenShot(this);
                commMethod.ExportBitmapAsPNG(stream, screenShotFileName, file.ToString(), "ScreenPrint");
                commMethod.CreateSendErrorFile(logFileName, file.ToString(), "logfile");
                Toast NoInformationFound1 = Toast.MakeText(this, "Error log has been sent to support team.", ToastLength.Long);
                NoInformationFound1.SetGravity(GravityFlags.Center, 0, 0);
                NoInformationFound1.Show();
            }
            catch
            {

            }

        }

        /// <summary>
        /// Shared 200 ms vibration used as click feedback by the menu and Verify handlers.
        /// </summary>
        private void VibrationOnButtonClick()
        {
            Vibrator vibrator;
            vibrator = (Vibrator)GetSystemService(Context.VibratorService);
            vibrator.Vibrate(200);
        }

        /// <summary>
        /// Marks an empty or whitespace-only input with the error icon and clears isValidData, and
        /// hides the icon for a filled input. It also returns the same result as a bool.
        /// </summary>
        private bool Valid(EditText txtBox, int imgViewId)
        {
            bool isValid = true;
            var img = (ImageView)FindViewById(imgViewId);
            if (string.IsNullOrWhiteSpace(txtBox.Text))
            {
                img.Visibility = ViewStates.Visible;
                img.SetImageResource(Resource.Drawable.error_tick);
                isValidData = false;
                return false;
            }
            else
            {
                img.Visibility = ViewStates.Gone;
            }
            return isValid;
        }

    }
}
