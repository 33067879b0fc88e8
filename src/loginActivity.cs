/*
 * Runs the app's launch screen, where a user signs in. OnCreate builds the form, shows the
 * installed version name and warns if there is no network. The login button checks that both
 * fields are filled, then LoginUser shows a spinner, awaits RestService.AuthenticateUser, and
 * copies the returned user into the static UserSession. It stores the service URLs in private
 * shared preferences and acts on the status string: on success it saves the user id and date,
 * checks for an existing session and opens HomePageActivity. An old app version gets an update
 * prompt that closes the app, and any other status gets a toast.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;

namespace eGuardScanner
{
    /// <summary>
    /// MainLauncher makes this activity the entry point from the launcher, and the screen is locked
    /// to portrait.
    /// </summary>
    [Android.App.Activity(Label = "eGuardScanner", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]

    public class loginActivity : Activity
    {
        /// <summary>
        /// Both fields are read by btnLogin_Click. Only the trimmed text is tested for blankness;
        /// the raw text is what gets sent.
        /// </summary>
        EditText txtLoginId;
        EditText txtLoginPassword;
        private static readonly string TAG = "eGuardScanner";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                Android.Util.Log.Debug(TAG, "loginActivity_OnCreate:Start");
                // Window features must be requested before SetContentView, so this call has to
                // stay ahead of the layout inflation below.
                RequestWindowFeature(WindowFeatures.NoTitle);
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.loginLayout);
                txtLoginId = FindViewById<EditText>(Resource.Id.txtLoginId);
                txtLoginPassword = FindViewById<EditText>(Resource.Id.txtLoginPassword);
                FindViewById<TextView>(Resource.Id.btnLogin).Click += btnLogin_Click;
                FindViewById<TextView>(Resource.Id.txtTermOfUse).Click += txtTermOfUse_Click;

                //Set the version number
                Context context = ApplicationContext;
                string appName = context.PackageName;
                // Flag 0 asks for basic package info only. VersionName replaces the field's "1.10"
                // initializer, so the label shows the installed build.
                PackageInfo pInfo = context.PackageManager.GetPackageInfo(appName, 0);
                appVersionNumber = pInfo.VersionName;
                FindViewById<TextView>(Resource.Id.txtVersionNumber).Text = "Version# " + appVersionNumber;
                //Set the version number

                ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
                // ActiveNetworkInfo is null when no default network exists, so the null test must
                // come first. The dialog that follows only informs the user and does not block the
                // login form.
                bool isOnline = (activeConnection != null) && activeConnection.IsConnected;
                if (!isOnline)
                {
                    new AlertDialog.Builder(this)
                            .SetPositiveButton("Ok", (sender, args) =>
                            {
                                return;
                            })
                            .SetMessage("There seems to be internet connectivity issue. Please check your WiFi/Cellular mobile data and try again.")
                            .SetTitle("Internet connectivity error.")
                            .Show();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// As an async void event handler, any exception that escapes the awaited LoginUser is
        /// caught by this method's own try and logged.
        /// </summary>
        private async void btnLogin_Click(object sender, EventArgs e)
        {
            Android.Util.Log.Debug(TAG, "loginActivity_btnLogin_Click:start");
            try
            {
                VibrationOnButtonClick();
                // The user id is checked before the password, so when both are blank only the user
                // id toast appears. A value such as "  " counts as empty.
                if (txtLoginId.Text.Trim() == string.Empty)
                {
                    Toast.MakeText(this, "Please enter user id.", ToastLength.Long).Show();
                }
                else if (txtLoginPassword.Text.Trim() == string.Empty)
                {
                    Toast.MakeText(this, "Please enter password.", ToastLength.Long).Show();
                }
                else
                {
                    await LoginUser(txtLoginId.Text, txtLoginPassword.Text);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "loginActivity_btnLogin_Click_Error: " + ex.Message +
                   Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            Android.Util.Log.Debug(TAG, "loginActivity_btnLogin_Click:end");
        }

        private void txtTermOfUse_Click(object sender, EventArgs e)
        {
            Android.Util.Log.Debug(TAG, "loginActivity_txtTermOfUse_Click:End");
            showTermAndCondition();
            Android.Util.Log.Debug(TAG, "loginActivity_txtTermOfUse_Click:End");
        }

        /// <summary>
        /// Works in two phases. The first phase authenticates and fills UserSession, and on any
        /// exception it hides the spinner, reports the error and returns early. The second phase
        /// acts on the returned Status and dismisses the spinner at the end.
        /// </summary>
        async System.Threading.Tasks.Task LoginUser(string userId, string password)
        {
            var progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Authenticating user info. Please wait...");
            // Not cancelable, so the user cannot close the spinner and tap login again while the
            // request is pending.
            progress.SetCancelable(false);
            progress.Show();

            RestService rest = new RestService();
            LoginBDO loginDetails = new LoginBDO();
            UserBDO CurrentUser = new UserBDO();
            try
            {
                loginDetails.LoginId = userId;
                loginDetails.Password = password;
                loginDetails.Password2 = password;
                loginDetails.IsUserStoreRequired = false;
                loginDetails.ApplicationId = 11; // eGuardScanner
                // UserID is reset to 0 before the call. If authentication throws, the session
                // keeps 0 instead of an id from an earlier login.
                UserSession.LoginId = userId;
                UserSession.UserID = 0;
                Context context = ApplicationContext;
                string appName = context.PackageName;
                PackageInfo pInfo = context.PackageManager.GetPackageInfo(appName, 0);
                string appVersion = pInfo.VersionName;
                loginDetails.AppVersion = appVersion;
                loginDetails.ApplicationCode = "eGuardScanner";
                await rest.AuthenticateUser(loginDetails, this);
                // The result is read from rest.UserBdo after the await, not from a return value.
                CurrentUser = rest.UserBdo;

                UserSession.UserID = CurrentUser.UserID;
                UserSession.UserName = CurrentUser.UserFirstName;
                UserSession.AuthenticationToken = CurrentUser.AuthenticationToken;
                if (CurrentUser.ApplicationServiceUrlList != null)
                {
                    // URLs are saved only when the list has exactly two entries, each looked up by
                    // its ServiceName. With any other count, or a null list, the stored URLs are
                    // left as they were.
                    if (CurrentUser.ApplicationServiceUrlList.Count == 2)
                    {
                        string serviceUrl = CurrentUser.ApplicationServiceUrlList.Where(p => p.ServiceName == "eGuardScannerService").FirstOrDefault().ServiceUrl;
                        string eTruckTrackingServerUrl = CurrentUser.ApplicationServiceUrlList.Where(p => p.ServiceName == "eTruckTrackingService").FirstOrDefault().ServiceUrl;
                        SaveServiceURL(serviceUrl, eTruckTrackingServerUrl);
                    }
                }
                Android.Util.Log.Debug(TAG, "LoginUser LoginId " + userId);
            }
            catch (Exception ex)
            {
                progress.Hide();
                ErrorLogBDO errorLog = new ErrorLogBDO();
                errorLog.AppName = "eGuard";
                errorLog.ErrDateTime = DateTime.Now;
                errorLog.ErrDescription = "LoginUser_exception1 : " + ex.Message;

                ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
                bool isOnline = (activeConnection != null) && activeConnection.IsConnected;
                // Reports failures in one of two ways. With no active connection the user gets the
                // connectivity dialog; otherwise the failure is treated as a server-side error and
                // the helpdesk toast is shown.
                if (!isOnline)
                {
                    new AlertDialog.Builder(this)
                            .SetPositiveButton("Ok", (sender, args) =>
                            {
                                return;
                            })
                            .SetMessage("There seems to be internet connectivity issue. Please check your WiFi/Cellular mobile data and try again.")
                            .SetTitle("Internet connectivity error.")
                            .Show();
                }
                else
                {
                    Toast.MakeText(this, "Error occurred. Please contact helpdesk.", ToastLength.Long).Show();
                }
                Android.Util.Log.Error("LoginUser_", ex.Message + Utility.LogErrorLineNumber(ex, "LoginUser"));
                return;
            }
            try
            {
                // Status values are matched as exact, case-sensitive strings.
                if (CurrentUser.Status == "Success")
                {
                    SaveUserSession(userId, password);
                    GuradTrackingBDO guradTrackingBDO = new GuradTrackingBDO();
                    guradTrackingBDO.LoginId = UserSession.LoginId;
                    // The login id comes from UserSession, which was set in the first phase. Both
                    // outcomes of the session check open HomePageActivity.
                    await rest.CheckUserExistingSession(guradTrackingBDO);
                    if (rest.GuradBdo.Status == "NewSession")
                    {
                        Intent intent = new Intent(this, typeof(HomePageActivity));
                        StartActivity(intent);
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(HomePageActivity));
                        StartActivity(intent);
                    }
                    // Finish removes the login screen from the back stack, so pressing Back on the
                    // home page does not return here.
                    Finish();
                }
                else
                {
                    if (CurrentUser.Status == "OldVersion")
                    {
                        // FinishAffinity closes this activity and the activities below it in the
                        // same task, which exits the app until it is updated.
                        new AlertDialog.Builder(this).
                                  SetPositiveButton("Ok", (sender, args) =>
                                  {
                                      FinishAffinity();
                                      return;
                                  })
                                  .SetMessage("An update is avaliable for the app. Please go to 'Google Play' and update it!")
                                  .SetTitle("App version updates")
                                  .Show();
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(CurrentUser.Status))
                        {

                            // A status containing "An error occurred" gets the generic helpdesk
                            // toast. Any other status is appended straight after the user id with
                            // no separator; for example, id "bob" with status "Locked" shows
                            // "Invalid user id or password:bobLocked".
                            if (CurrentUser.Status.Contains("An error occurred"))
                            {
                                Toast.MakeText(this, "Error occurred. Please contact helpdesk.", ToastLength.Long).Show();
                            }
                            else
                            {
                                Toast.MakeText(this, "Invalid user id or password:" + userId + CurrentUser.Status, ToastLength.Long).Show();
                            }
                        }
                        else
                        {
                            // A null status concatenates as an empty string, so the toast ends
                            // with the user id.
                            Toast.MakeText(this, "Invalid user id or password:" + userId + CurrentUser.Status, ToastLength.Long).Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "Error occurred. Please contact helpdesk.", ToastLength.Long).Show();
                Android.Util.Log.Error(TAG, "Error: " + ex.Message +
                   Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            // Reached after the second phase whether or not it threw. The early return in the
            // first phase skips this line and relies on Hide instead.
            progress.Dismiss();
        }

        /// <summary>
        /// Writes both URLs into the same private preferences file that SaveUserSession uses, under
        /// the keys ServiceUrl and eTruckTrackingServiceUrl.
        /// </summary>
        protected void SaveServiceURL(string eGuardScannerServiceUrl, string eTruckTrackingServiceUrl)
        {
            Android.Util.Log.Debug(TAG, "loginActivity_SaveUserSession:start");
            try
            {
                ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private).Edit();
                editor.PutString("ServiceUrl", eGuardScannerServiceUrl); //set your string key and values here.
                // Commit writes to storage synchronously and returns whether the write succeeded.
                // Apply queues the write asynchronously.
                editor.Commit();
                editor.PutString("eTruckTrackingServiceUrl", eTruckTrackingServiceUrl); //set your string key and values here.
                editor.Commit();
                editor.Apply();
                editor.Commit();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "Error: " + ex.Message +
                    Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            Android.Util.Log.Debug(TAG, "loginActivity_SaveUserSession:End");
        }

        /// <summary>
        /// Called only after a "Success" status. It records the user id, an empty Password entry
        /// and the login date in the shared preferences file.
        /// </summary>
        protected void SaveUserSession(string userId, string password)
        {
            Android.Util.Log.Debug(TAG, "loginActivity_SaveUserSession:start");
            try
            {
                ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private).Edit();
                editor.PutString("UserId", userId); //set your string key and values here.
                editor.Commit();
                editor.PutString("Password", ""); // the password itself is not kept on the device
                editor.Commit();
                // DateTime.Today has no time of day, so only the date is stored. In a .NET custom
                // format "/" is the culture's date separator, so the stored text follows the
                // device culture.
                editor.PutString("LastLoginTime", DateTime.Today.ToString("MM/dd/yyyy")); //set your string key and values here.
                editor.Commit();
                editor.Apply();
                editor.Commit();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(TAG, "Error: " + ex.Message +
                    Utility.LogErrorLineNumber(ex, System.Reflection.MethodBase.GetCurrentMethod().ToString()) + ".");
            }
            Android.Util.Log.Debug(TAG, "loginActivity_SaveUserSession:End");
        }

        public static string UserId = "";
        /// <summary>
        /// This default is overwritten in OnCreate once the package version is read.
        /// </summary>
        private string appVersionNumber = "1.10";
        private void showTermAndCondition()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetMessage("This website and the related websites contained herein make available information related to independently owned and operated stores, and related facilities, each a property, owned, operated and managed by the independent store owner, who assumes all obligations and liabilities of, and for all loss or damage to the store and business, including all claims or demands based on damage or destruction of property or based on injury, illness or death of any person or persons, directly or indirectly, resulting from the operation of the store.?");
            // Both buttons just close the dialog. The user's choice is not recorded anywhere.
            alert.SetPositiveButton("I Accept", (s, e) => { return; });
            alert.SetNegativeButton("I Decline", (s, e) => { return; });
            alert.Create().Show();
        }

        void VibrationOnButtonClick()
        {
            var vibrator = (Vibrator)GetSystemService(Context.VibratorService);
            // Vibrates for 200 milliseconds as touch feedback. Android requires the VIBRATE
            // permission for this call.
            vibrator.Vibrate(200);
        }

    }
}
