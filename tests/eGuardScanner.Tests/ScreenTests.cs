/*
 * End-to-end tests that drive the scanner app through a simulated device against local replacement
 * services and check what each screen shows and what the services store. Each test builds its own
 * TestApp, which starts the services, creates the device, points the service preferences at the
 * local address and blanks UserSession and DriverInfo. The helpers SignIn, Verify, Dispatch and
 * ScanOut build on each other, so later tests start deeper in the flow: signed in, then a sheet
 * verified, then dispatched, then equipment submitted. TestApp.Do fails the test whenever the
 * screen does not take an input.
 */
using Android.Widget;
using eGuardScanner.Model.BDO;
using Xunit;

namespace eGuardScanner.Tests
{
    /// <summary>
    /// Each test disposes its TestApp, which stops the services and deletes its temporary folder.
    /// The assembly turns off test parallelization, so the static UserSession, DriverInfo and
    /// shared preferences are never touched by two tests at once.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// The two drawable ids that the progress images hold after a check passes or fails;
        /// TestApp.Image returns an ImageView's resource id, which is compared against these.
        /// </summary>
        static readonly int ok = Resource.Drawable.Correct_Mark, error = Resource.Drawable.error_tick;

        [Fact]
        public void LauncherShowsTheSignInScreenWithTheVersion()
        {
            using var app = new TestApp();
            Assert.IsType<loginActivity>(app.Device.Launch());
            // The sign-in screen must show "Version# 1.10" here, and a later test raises the
            // service's minimum version above this value.
            Assert.Equal("Version# 1.10", app.Text("txtVersionNumber"));
        }

        [Fact]
        public void EveryActivityStartsWithItsLayoutAndMenu()
        {
            using var app = new TestApp();
            // TestApp blanks these statics, so they are filled by hand: the screens build the
            // title "Hi Maria(101)" from UserName and UserID without a real sign-in.
            UserSession.UserName = "Maria"; UserSession.UserID = 101; UserSession.LoginId = "guard1";
            DriverInfo.DriverId = "1001"; DriverInfo.VSM = "VSM5001"; DriverInfo.IsValidated = true;
            // Each screen is paired with its expected action bar title; null means no title and no
            // menu, as on the sign-in screen.
            var screens = new[] { ("loginActivity", null), ("HomePageActivity", "Hi Maria(101)"), ("MainActivity", "Hi Maria(101)"),
                ("EquipmentScanActivity", "Hi Maria(101)"), ("EquipmentReturn", "Hi Maria(101)"), ("master", "My Toolbar") };
            foreach (var (name, title) in screens)
            {
                var activity = app.Device.Start(name);
                Assert.Equal(name, activity.GetType().Name);
                Assert.Equal(title, activity.ActionBar?.Title);
                // The menu must appear exactly when a title is expected, so the sign-in screen
                // fails this if it shows the menu.
                Assert.Equal(title != null, app.Device.Screen().Contains("menu: Home | Equp | Logout"));
            }
            // No screen may write an error-level log entry while starting.
            Assert.DoesNotContain(app.Device.Log, l => l.Level == 'E');
        }

        [Fact]
        public void SignInReachesHomeAndSavesTheServicesAndUser()
        {
            using var app = new TestApp();
            app.SignIn();
            Assert.IsType<HomePageActivity>(app.Device.Top);
            Assert.Equal("Hi Maria(101)", app.Device.Top.ActionBar.Title);
            // The sign-in screen must have closed, leaving only the home screen.
            Assert.Single(app.Device.Activities);
            Assert.False(app.Device.ProgressShowing);
            Assert.EndsWith("/eGuardScannerService/api/service/", TestApp.Prefs.GetString("ServiceUrl", ""));
            Assert.EndsWith("/TrackerService/api/service/", TestApp.Prefs.GetString("eTruckTrackingServiceUrl", ""));
            Assert.Equal("guard1", TestApp.Prefs.GetString("UserId", ""));
            // The default is null, so getting "" proves the password was stored as an empty string
            // rather than left unset.
            Assert.Equal("", TestApp.Prefs.GetString("Password", null));
            Assert.Contains("guard1", app.Data.Sessions);
        }

        [Fact]
        public void SignInRefusesMissingAndWrongCredentials()
        {
            using var app = new TestApp();
            app.SignIn("", "x");
            Assert.Equal("Please enter user id.", app.LastToast);
            app.SignIn("guard1", " ");
            Assert.Equal("Please enter password.", app.LastToast);
            app.SignIn("guard1", "wrong");
            Assert.Equal("Invalid user id or password:guard1", app.LastToast);
            Assert.IsType<loginActivity>(app.Device.Top);
            Assert.False(app.Device.ProgressShowing);
            // Failing points the identity service preference at a path the services don't serve,
            // then restores it, so only this sign-in attempt fails.
            TestApp.Failing("IdentityServiceUrl", () => app.SignIn());
            Assert.Equal("Error occurred. Please contact helpdesk.", app.LastToast);
            Assert.IsType<loginActivity>(app.Device.Top);
        }

        [Fact]
        public void SignInWithAnOldAppVersionAsksForTheUpdateAndCloses()
        {
            using var app = new TestApp();
            // "1.11" is above the 1.10 the app reports, so sign-in must stop at the update alert,
            // and pressing Ok closes every activity.
            app.Data.MinAppVersion = "1.11";
            app.SignIn();
            Assert.Equal("App version updates", app.Device.Alert.Title);
            app.Do(app.Device.Button("Ok"));
            Assert.Empty(app.Device.Activities);
        }

        [Fact]
        public void OfflineDeviceShowsTheConnectivityAlert()
        {
            using var app = new TestApp(offline: true);
            app.Device.Launch();
            Assert.Equal("Internet connectivity error.", app.Device.Alert.Title);
            app.Do(app.Device.Button("Ok"));
            Assert.Null(app.Device.Alert);
        }

        [Fact]
        public void TermsOfUseOpenAndClose()
        {
            using var app = new TestApp();
            app.Device.Launch();
            app.Do(app.Device.Tap("txtTermOfUse"));
            Assert.StartsWith("This website and the related websites", app.Device.Alert.Message);
            Assert.Equal(new[] { "I Accept", "I Decline" }, app.Device.Alert.Buttons.Select(b => b.Text));
            app.Do(app.Device.Button("I Decline"));
            Assert.Null(app.Device.Alert);
        }

        [Fact]
        public void HomeOpensDispatchAndReturnScreens()
        {
            using var app = new TestApp();
            app.SignIn();
            app.Do(app.Device.Tap("btnDispatch"));
            // Dispatch replaces the home screen instead of stacking on it, so the home screen is
            // restarted before btnEqup is tapped.
            Assert.IsType<MainActivity>(Assert.Single(app.Device.Activities));
            app.Device.Start("HomePageActivity");
            app.Do(app.Device.Tap("btnEqup"));
            Assert.IsType<EquipmentReturn>(app.Device.Top);
        }

        [Fact]
        public void HomeAndEqupMenuItemsOpenTheirScreensFromEveryScreen()
        {
            using var app = new TestApp();
            app.SignIn();
            // Each screen is restarted before each menu tap because the previous tap moved to
            // another screen.
            foreach (var name in new[] { "HomePageActivity", "MainActivity", "EquipmentScanActivity", "EquipmentReturn" })
            {
                app.Device.Start(name);
                app.Do(app.Device.Menu("Equp"));
                Assert.IsType<EquipmentReturn>(app.Device.Top);
                app.Device.Start(name);
                app.Do(app.Device.Menu("Home"));
                Assert.IsType<HomePageActivity>(app.Device.Top);
                Assert.Equal("Hi Maria(101)", app.Device.Top.ActionBar.Title);
            }
        }

        [Fact]
        public void VerifyShowsTheSheetsDriverAndEnablesDispatch()
        {
            using var app = new TestApp();
            // Verify uses the defaults T101, VSM5001 and CL9001, which match the known sheet for
            // driver 1001.
            app.Verify();
            Assert.Equal(new[] { "1001", "(John Smith)", "TR501", "T101", "VSM5001", "CL9001" },
                new[] { "txtDriver", "txtDriverName", "txtVehicle", "txtTrailer", "txtVSM", "txtCaseLabel" }.Select(app.Text));
            Assert.All(new[] { "imgProgressInfo", "imgProgressVSM", "imgProgressTrailer", "imgProgressCaseLabel" }, i => Assert.Equal(ok, app.Image(i)));
            Assert.True(app.Device.View("btnDispatch").Enabled);
            Assert.Equal("Driver information is verified and ready for dispatch.", app.Text("txtMessge"));
            Assert.Equal("#5CC355", ((TextView)app.Device.View("txtMessge")).TextColor.ToString());
        }

        [Fact]
        public void VerifyWithAnotherTrailerOrUnknownSheetIsRefused()
        {
            using var app = new TestApp();
            // Only the trailer differs from the known sheet, and that alone must clear the driver
            // fields and keep dispatch disabled.
            app.Verify("T102");
            Assert.Equal("Scanned out information not found.", app.LastToast);
            Assert.Equal("", app.Text("txtDriver"));
            Assert.Equal(error, app.Image("imgProgressVSM"));
            Assert.False(app.Device.View("btnDispatch").Enabled);
            Assert.Equal("#D72A05", ((TextView)app.Device.View("txtMessge")).TextColor.ToString());
            // Verify stays on the dispatch screen, so this second call skips sign-in and replaces
            // all three values.
            app.Verify("T101", "VSM9999");
            Assert.Equal("Driver information not verified. Please enter the correct detail.", app.Text("txtMessge"));
        }

        [Fact]
        public void TrailerBarcodeIsCutWhenFocusLeaves()
        {
            using var app = new TestApp();
            // A long zero-padded trailer value ending in T101 must be cut to T101, and the sheet
            // lookup must still find driver 1001.
            app.Verify("00000000000000000000T101");
            Assert.Equal("T101", app.Text("lblTrailer"));
            Assert.Equal("1001", app.Text("txtDriver"));
        }

        [Fact]
        public void DispatchWithAnEmptyFieldSendsNothing()
        {
            using var app = new TestApp();
            app.Verify();
            // Only the case label is blanked, so dispatch is refused for one empty field while the
            // other progress images are hidden.
            app.Do(app.Device.Type("lblCaseLabel", ""), app.Device.Tap("btnDispatch"));
            Assert.Equal(error, app.Image("imgProgressCaseLabel"));
            Assert.Equal(ViewStatesGone, app.Device.View("imgProgressVSM").Visibility);
            Assert.IsType<MainActivity>(app.Device.Top);
            // No sheet in the service data may be marked dispatched.
            Assert.All(app.Data.Sheets, s => Assert.Null(s.DispatchedBy));
        }

        /// <summary>
        /// Shared by several tests that check a view's Visibility.
        /// </summary>
        static readonly Android.Views.ViewStates ViewStatesGone = Android.Views.ViewStates.Gone;

        [Fact]
        public void DispatchSavesTheSheetOnceAndOpensScanning()
        {
            using var app = new TestApp();
            app.Dispatch();
            // 101 is the UserID that sign-in put into UserSession.
            Assert.Equal(101, app.Data.Sheets[0].DispatchedBy);
            Assert.Equal("SCAN EQUIPMENT :Driver(1001)", app.Text("TextDriverScan"));
            Assert.Equal(Resource.Drawable.pass_, app.Image("img_passfail"));
            app.Device.Start("MainActivity");
            // Verify again on a fresh dispatch screen for the sheet that was just dispatched, so
            // the second dispatch must be refused without leaving the screen.
            app.Verify();
            app.Do(app.Device.Tap("btnDispatch"));
            Assert.Equal("This driver information already processed.", app.LastToast);
            Assert.Equal("This driver information already processed.", app.Text("txtMessge"));
            Assert.IsType<MainActivity>(app.Device.Top);
        }

        [Fact]
        public void ClearBlanksTheDispatchScreen()
        {
            using var app = new TestApp();
            app.Verify();
            app.Do(app.Device.Tap("btnClear"));
            Assert.All(new[] { "lblTrailer", "lblVSM", "lblCaseLabel", "txtDriver", "txtDriverName", "txtVehicle" }, id => Assert.Equal("", app.Text(id)));
            Assert.Equal(ViewStatesGone, app.Device.View("txtMessge").Visibility);
            Assert.Equal(ViewStatesGone, app.Device.View("imgProgressInfo").Visibility);
            app.Do(app.Device.Type("lblTrailer", "T102"), app.Device.Type("lblVSM", "VSM5002"), app.Device.Type("lblCaseLabel", "CL9002"));
            // Tap returns a message rather than null when the button is disabled, so its result is
            // compared directly instead of going through Do.
            Assert.Equal("btnDispatch is disabled", app.Device.Tap("btnDispatch"));
        }

        /// <summary>
        /// Reads the scan code from each list row, skipping adapter position 0; for a Count of 4 it
        /// reads positions 1 to 3.
        /// </summary>
        static string[] Rows(TestApp app)
        {
            var list = (ListView)app.Device.View("equipment_list");
            return Enumerable.Range(1, list.Adapter.Count - 1).Select(i => ((TextView)list.Adapter.GetView(i, null, list).FindViewById(Resource.Id.lbl_ScanCode)).Text).ToArray();
        }

        [Fact]
        public void ScanningAddsKnownEquipmentOnceAndDeletesRows()
        {
            using var app = new TestApp();
            app.Dispatch();
            foreach (var code in new[] { "EQHANDTRK0001", "EQPUMPJCK0002", "EQHANDTRK0001", "NOSUCHCODE123", "EQUBOAT00004" })
                app.Do(app.Device.Type("txtScanner", code), app.Device.Tap("btnScan"));
            Assert.Equal(new[] { "Equipment has been added successfully.", "Equipment has been added successfully.", "Equipment has already been added.", "Equipment not found.", "Equipment has been added successfully." }, app.Device.Toasts);
            // Rows are listed newest first, and the duplicate and the unknown code add nothing:
            // five scans give three rows.
            Assert.Equal(new[] { "EQUBOAT00004", "EQPUMPJCK0002", "EQHANDTRK0001" }, Rows(app));
            // Position 2 holds EQPUMPJCK0002, because position 1 is the newest scan, EQUBOAT00004.
            app.Do(app.Device.Row("equipment_list", 2, "imgBtnDelete"));
            Assert.Equal(new[] { "EQUBOAT00004", "EQHANDTRK0001" }, Rows(app));
        }

        [Fact]
        public void SubmitWithNothingScannedAsksForEquipment()
        {
            using var app = new TestApp();
            app.Dispatch();
            app.Do(app.Device.Tap("btnSubmit"));
            Assert.Equal("Please add the equipment", app.LastToast);
            Assert.False(app.Device.ProgressShowing);
            // The service must hold no equipment rows after the refused submit.
            Assert.Empty(app.Data.Rows);
        }

        [Fact]
        public void SubmitSavesTheScannedEquipmentAndDisablesSubmit()
        {
            using var app = new TestApp();
            app.ScanOut();
            Assert.Equal("Equipment detail has been saved.", app.LastToast);
            Assert.False(app.Device.View("btnSubmit").Enabled);
            // The names come back in list order, newest scan first, so Pump Jack comes before Hand
            // Truck.
            Assert.Equal(new[] { "Pump Jack", "Hand Truck" }, app.Data.Rows.Select(r => r.EquipmentName));
            // Every saved row carries driver 1001, vehicle TR501, trailer T101, status 1 and the
            // sign-in id.
            Assert.All(app.Data.Rows, r => Assert.Equal((1001, "TR501", "T101", 1, "guard1"), (r.Driver, r.Vehicle, r.Trailer, r.StatusId, r.CreatedBy)));
        }

        [Fact]
        public void SubmitThatCannotSaveSaysSoAndCanBeRepeated()
        {
            using var app = new TestApp();
            app.Dispatch();
            app.Do(app.Device.Type("txtScanner", "EQROLLERS0003"), app.Device.Tap("btnScan"));
            // Only the main service URL is broken for this one submit; it is restored afterwards,
            // so the retry below saves the single scanned item.
            TestApp.Failing("ServiceUrl", () => app.Do(app.Device.Tap("btnSubmit")));
            Assert.Equal("There is some error . Please connect with support team.", app.LastToast);
            Assert.False(app.Device.ProgressShowing);
            Assert.Empty(app.Data.Rows);
            app.Do(app.Device.Tap("btnSubmit"));
            Assert.Equal("Rollers", Assert.Single(app.Data.Rows).EquipmentName);
        }

        [Fact]
        public void ReturnFindsTheDriversEquipmentAndChecksTheDriverIn()
        {
            using var app = new TestApp();
            app.ScanOut();
            app.Device.Start("EquipmentReturn");
            // The dropdown option at index 1 is picked before the driver id is typed into the
            // search box.
            app.Do(app.Device.Pick("ddlInOutMoving1", 1), app.Device.Type("txtSearch", "1001"));
            Assert.Equal(new[] { "1001(John Smith)", "TR501", "T101" }, new[] { "txtDriver", "txtVehicle", "txtTrailer" }.Select(app.Text));
            var list = (ListView)app.Device.View("listview");
            // Position 0 is not an equipment row, so a Count of 3 means the two submitted items.
            Assert.Equal(3, list.Adapter.Count);
            app.Do(app.Device.Type("txtScanner", "EQHANDTRK0001"), app.Device.Tap("imgScan"));
            // A partial code matches no row, so it stays in the scanner box and the first row
            // stays unselected.
            app.Do(app.Device.Type("txtScanner", "EQPUMPJCK"), app.Device.Tap("imgScan"));
            Assert.Equal("EQPUMPJCK", app.Text("txtScanner"));
            var marks = Enumerable.Range(1, 2).Select(i => ((ImageView)list.Adapter.GetView(i, null, list).FindViewById(Resource.Id.imgBtnDelete)).ImageResource);
            // Position 1 (Pump Jack) stays unselected and position 2 (Hand Truck) is selected by
            // the full code scanned above.
            Assert.Equal(new[] { Resource.Drawable.unselect_radio_button_new, Resource.Drawable.radio_button_selected }, marks);
            app.Do(app.Device.Tap("btnSearch"));
            Assert.Equal("Equipment has been returned for Driver/Vehicle 1001 Driver has been returned to warehouse.", app.Text("txtMessage"));
            // Only the selected Hand Truck row changes from status 1 to 2 and records who updated
            // it; the sheet is also marked returned.
            Assert.Equal(new[] { 1, 2 }, app.Data.Rows.Select(r => r.StatusId));
            Assert.Equal("guard1", app.Data.Rows[1].UpdatedBy);
            Assert.True(app.Data.Sheets[0].Returned);
        }

        [Fact]
        public void ReturnSearchWithoutValueOrWithoutMatchSaysSo()
        {
            using var app = new TestApp();
            app.SignIn();
            // Tapping the search icon with an empty box must be refused with a toast.
            app.Do(app.Device.Tap("btnEqup"), app.Device.Tap("imgIcon"));
            Assert.Equal("Please enter search value.", app.LastToast);
            app.Do(app.Device.Type("txtSearch", "T999"));
            Assert.Equal("No data found.", app.Text("txtMessage"));
            Assert.Equal(ViewStatesGone, app.Device.View("DriverInfoPanelSP").Visibility);
            Assert.False(app.Device.ProgressShowing);
            app.Do(app.Device.Tap("btnCancel"));
            // Cancel leaves the dispatch screen as the only activity.
            Assert.IsType<MainActivity>(Assert.Single(app.Device.Activities));
        }

        [Fact]
        public void LogoutFromEachScreenBlanksTheSavedUserAndEndsTheApp()
        {
            using var app = new TestApp();
            app.SignIn();
            foreach (var name in new[] { "HomePageActivity", "MainActivity", "EquipmentScanActivity", "EquipmentReturn" })
            {
                // The previous logout blanked these values, so they are stored again; otherwise
                // the check below would pass without this screen's logout doing anything.
                TestApp.Prefs.Edit().PutString("UserId", "guard1").PutString("Password", "gate123").Commit();
                app.Device.Start(name);
                app.Do(app.Device.Menu("Logout"));
                Assert.True(app.Device.Ended, name);
                Assert.Empty(app.Device.Activities);
                // Logout must write empty strings, not remove the keys, since the defaults here
                // are null.
                Assert.Equal(("", ""), (TestApp.Prefs.GetString("UserId", null), TestApp.Prefs.GetString("Password", null)));
            }
        }

        [Fact]
        public void MasterShowsItsToolbarAndTopMenu()
        {
            using var app = new TestApp();
            app.Device.Start("master");
            Assert.Equal("My Toolbar", app.Device.Top.ActionBar.Title);
            Assert.Contains("menu: Home | Equp | Logout", app.Device.Screen());
        }
    }
}
