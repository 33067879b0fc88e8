/*
 * xUnit tests that drive app code no screen reaches, through the TestApp harness and the
 * replacement services behind it. Most tests create a TestApp inside a using statement so it is
 * disposed when the test ends. They act on the device through Device.Run, Do and Tap, then check
 * view text and images, toasts, files, and what the services hold in app.Data (saved rows and
 * event logs). UserSession is static state: SignIn fills it, and some tests set its fields
 * directly to choose the user or token that the services see. The stop-rule, dropdown and bitmap
 * tests call Utility directly and need no TestApp.
 */
using Android.Graphics;
using Android.Widget;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using Xunit;

namespace eGuardScanner.Tests
{
    /// <summary>The app's parts that no screen starts, called as a caller would.</summary>
    public class PartsTests
    {
        /// <summary>
        /// Dispatch runs before the dialog is shown, so the services have a dispatched sheet for
        /// the driver. SaveDriverEquipmentInfo copies each row's trailer from that sheet, which is
        /// how the save test gets T101. The dialog is then shown through Device.Run on the fragment
        /// manager of the top activity.
        /// </summary>
        static void ShowPickup(TestApp app, EquipmentInfo dialog)
        {
            app.Dispatch();
            app.Device.Run(() => dialog.Show(app.Device.Top.FragmentManager, "pickup"));
        }

        [Fact]
        public void PickupDialogSavesTheTickedEquipment()
        {
            using var app = new TestApp();
            // The deliverdate given here comes back as the DeliveryDate of every saved row, and
            // isValidated true unlocks the checkboxes and Save.
            ShowPickup(app, new EquipmentInfo { Driver = 1001, deliverdate = "12/13/2026", isValidated = true });
            Assert.StartsWith("Truck information is validated to dispatched on", app.Text("txtMessage"));
            Assert.Equal(Resource.Drawable.ic_done_black_24dp, app.Image("imgValidate"));
            // Ticking Rollers makes the count 1 and Plus makes it 2. Three Minus taps would make
            // it -1, but the count stops at 0.
            app.Do(app.Device.Tap("chkRollers"));
            Assert.Equal("1", app.Text("txtRollersCount"));
            app.Do(app.Device.Tap("imgPlus"));
            Assert.Equal("2", app.Text("txtRollersCount"));
            app.Do(app.Device.Tap("imgMinus"), app.Device.Tap("imgMinus"), app.Device.Tap("imgMinus"));
            Assert.Equal("0", app.Text("txtRollersCount"));
            app.Do(app.Device.Tap("chkHandtruck"));
            // The first save, with only Hand Truck newly ticked, runs inside TestApp.Failing, and
            // the services are left with no rows.
            TestApp.Failing("ServiceUrl", () => app.Do(app.Device.Tap("btnSave")));
            Assert.Empty(app.Data.Rows);
            app.Do(app.Device.Tap("chkOthers"), app.Device.Tap("btnSave"));
            // The services append rows in the order they arrive. Rollers is still saved even
            // though its count was brought back to 0.
            Assert.Equal(new[] { "Hand Truck", "Rollers", "Others" }, app.Data.Rows.Select(r => r.EquipmentName));
            // Every row carries driver 1001 and StatusId 1, along with the dialog's date and the
            // trailer of the dispatched sheet.
            Assert.All(app.Data.Rows, r => Assert.Equal((1001, 1, "12/13/2026", "T101"), (r.Driver, r.StatusId, r.DeliveryDate, r.Trailer)));
            Assert.Equal("Equipment detail has been saved.", app.LastToast);
            // A successful save also dismisses the dialog, so no fragment is left on screen.
            Assert.Null(app.Device.Fragment);
        }

        [Fact]
        public void PickupDialogIsLockedUnlessValidatedAndNotProcessed()
        {
            using var app = new TestApp();
            ShowPickup(app, new EquipmentInfo { Driver = 1001 });
            // With isValidated left false, the dialog shows the invalid message and the clear
            // icon, and Save cannot be used.
            Assert.Equal("Information is not valid. Please put the correct information.Information is not valid.", app.Text("txtMessage"));
            Assert.Equal(Resource.Drawable.ic_clear_black_24dp, app.Image("imgValidate"));
            // Tap returns a message instead of acting when the view is disabled, so the save never
            // reaches the services.
            Assert.Equal("btnSave is disabled", app.Device.Tap("btnSave"));
            app.Do(app.Device.Tap("btnClear"));
            Assert.Null(app.Device.Fragment);
            // A dialog that is validated but already processed keeps every checkbox and Save
            // disabled.
            app.Device.Run(() => new EquipmentInfo { isValidated = true, isProccessed = true }.Show(app.Device.Top.FragmentManager, "pickup"));
            Assert.Equal("This driver information already validated.", app.Text("txtMessage"));
            Assert.All(new[] { "chkHandtruck", "chkPumpJack", "chkRollers", "chkUBoat", "chkOthers", "btnSave" }, id => Assert.False(app.Device.View(id).Enabled));
        }

        [Fact]
        public void SendErrorEmailWritesAndUploadsTheScreenshotAndLog()
        {
            using var app = new TestApp();
            app.SignIn();
            app.Do(app.Device.Tap("btnDispatch"));
            var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).ToString();
            // Older screenshot and log files are written first. The check for exactly two files
            // afterwards shows that SendErrorEmail removes them before writing new ones.
            File.WriteAllText(System.IO.Path.Combine(pictures, "ScreenPrint_old.jpeg"), "old");
            File.WriteAllText(System.IO.Path.Combine(pictures, "logfile_old.txt"), "old");
            // Log.Debug goes into the device log buffer, which the logcat process of Runtime.Exec
            // reads back, filtered by tag.
            Android.Util.Log.Debug("eTruckTracking", "pickup dialog cleared");
            app.Device.Run(() => ((MainActivity)app.Device.Top).SendErrorEmail());

            // OrderBy uses the culture-aware string comparer, which puts logfile before
            // ScreenPrint. An ordinal sort would put the capital S first.
            var files = Directory.GetFiles(pictures).OrderBy(f => f).ToArray();
            Assert.Equal(2, files.Length);
            // Both names carry the signed-in login guard1 and a hyphenated GUID of 36 characters.
            Assert.Matches(@"/logfile_guard1_[0-9a-f-]{36}\.txt$", files[0]);
            Assert.Matches(@"/ScreenPrint_guard1_[0-9a-f-]{36}\.jpeg$", files[1]);
            var log = File.ReadAllText(files[0]);
            Assert.Contains("D/eTruckTracking", log);
            Assert.Contains("pickup dialog cleared", log);
            Assert.DoesNotContain("eGuardScanner", log);
            var png = File.ReadAllBytes(files[1]);
            // The file is named .jpeg, but its content starts with the PNG signature, whose bytes
            // 1 to 3 read PNG.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
            // In a PNG, the IHDR width sits in bytes 16 to 19 and the height in bytes 20 to 23,
            // both big-endian. Reading only the low two bytes works for sizes below 65536.
            Assert.Equal((1080, 1920 - 63), (png[18] << 8 | png[19], png[22] << 8 | png[23]));
            Assert.Equal(new[] { "Please wait device is sending error log to support team.", "Error log has been sent to support team." }, app.Device.Toasts.TakeLast(2));
            // These checks go through TestApp.WaitFor because the event log and the uploads may
            // reach the services after SendErrorEmail returns.
            TestApp.WaitFor(() => app.Data.EventLogs.Any(e => e.AppName == "eTruckTracking" && e.UserID == "guard1" && e.ErrDescription.Contains("pickup dialog cleared")));
            TestApp.WaitFor(() => files.All(f => File.Exists(System.IO.Path.Combine(app.Folder, "uploads", System.IO.Path.GetFileName(f)))));
            // The uploaded screenshot must match the local file byte for byte.
            Assert.Equal(png, File.ReadAllBytes(System.IO.Path.Combine(app.Folder, "uploads", System.IO.Path.GetFileName(files[1]))));
        }

        [Fact]
        public void ErrorLineIsReturnedAndSavedAsAnEventLog()
        {
            using var app = new TestApp();
            // This user id is the one stamped on the event log, which is why the log is expected
            // with UserID "101".
            UserSession.UserID = 101;
            Exception ex = null;
            int line = 0;
            // The throw shares its source line with TestApp.Line(), and both expected texts use
            // the value that call returns.
            try { line = TestApp.Line(); throw new InvalidOperationException("boom"); }
            catch (Exception e) { ex = e; }
            Assert.Equal("SaveLine: " + line, Utility.LogErrorLineNumber(ex, "Save"));
            // The saved description joins the exception message and the returned text with <br />,
            // under the app name eGuradScanner as spelled in the code.
            TestApp.WaitFor(() => app.Data.EventLogs.Any(e => e.ErrDescription == "boom<br />SaveLine: " + line && e.UserID == "101" && e.AppName == "eGuradScanner"));
            Utility.saveErrorLog(new ErrorLogBDO { UserID = "guard1", AppName = "eTruckTracking", ErrDescription = "log tail", ErrDateTime = DateTime.Now });
            TestApp.WaitFor(() => app.Data.EventLogs.Any(e => e.ErrDescription == "log tail" && e.UserID == "guard1"));
        }

        [Fact]
        public void StopRules()
        {
            // Index 0 with status "B " counts as a warehouse start, so the trailing space does not
            // matter. Index 1, or status C, does not count. A null status throws instead of
            // returning false.
            Assert.True(Utility.IsWarehouseStartAddress(0, "B "));
            Assert.False(Utility.IsWarehouseStartAddress(1, "B"));
            Assert.False(Utility.IsWarehouseStartAddress(0, "C"));
            Assert.Throws<NullReferenceException>(() => Utility.IsWarehouseStartAddress(0, null));
            // At index 3, statuses C, "A ", L, AD and AA are all current stops. D is not, and the
            // same statuses fail at index 0 or at index 100.
            Assert.All(new[] { "C", "A ", "L", "AD", "AA" }, s => Assert.True(Utility.IsCurrentStop(3, s)));
            Assert.False(Utility.IsCurrentStop(3, "D"));
            Assert.False(Utility.IsCurrentStop(0, "C"));
            Assert.False(Utility.IsCurrentStop(100, "A"));
            // Index 2 accepts A, L and "A " as arrived or loading, while index 100 rejects L.
            Assert.True(Utility.IsArrivedOrLoadingStop(2, "A"));
            Assert.True(Utility.IsArrivedOrLoadingStop(2, "L"));
            Assert.True(Utility.IsArrivedOrLoadingStop(2, "A "));
            Assert.False(Utility.IsArrivedOrLoadingStop(100, "L"));
        }

        [Fact]
        public void DropdownListsFollowTheStopStatus()
        {
            string skip = "Skip this stop", next = "Set this as my next stop", picture = "Take picture";
            // Both list builders must give the same list for each status and flag, so one loop
            // checks both.
            foreach (var list in new Func<string, bool, List<string>>[] { Utility.PupulateSettingDropdownList, Utility.PupulateUnLoadingReasonDropdownList })
            {
                // C gets all three choices, while A, "L " and D get only the picture choice. S
                // without the flag gets next and picture, but with the flag it loses next. B with
                // the flag gets skip and picture.
                Assert.Equal(new[] { skip, next, picture }, list("C", false));
                Assert.All(new[] { "A", "L ", "D" }, s => Assert.Equal(new[] { picture }, list(s, false)));
                Assert.Equal(new[] { next, picture }, list("S", false));
                Assert.Equal(new[] { picture }, list("S", true));
                Assert.Equal(new[] { skip, picture }, list("B", true));
            }
            // The reason list is fixed: six entries in this order.
            Assert.Equal(new[] { "Store is closed", "Store is open but customer is not ready", "Store is open but they have no help",
                "Unloading area blocked", "No Funds", "Police / Fire Department activity" }, Utility.PupulateReasonDropdownList());
        }

        [Fact]
        public void LoadAndResizeBitmapSamplesByTheShorterSide()
        {
            var dir = Directory.CreateTempSubdirectory("bitmaps").FullName;
            string Png(int w, int h)
            {
                var path = System.IO.Path.Combine(dir, $"{w}x{h}.png");
                using var f = File.Create(path);
                new Bitmap(w, h).Compress(Bitmap.CompressFormat.Png, 100, f);
                return path;
            }
            (int, int) Load(string file, int w, int h) { var b = Utility.BitmapHelpers.LoadAndResizeBitmap(file, w, h); return (b.Width, b.Height); }

            // The shorter side is brought to 100 and the longer side scales by the same ratio: 400
            // × 100 / 300 = 133.3 gives 133 × 100, and 300 × 400 gives 100 × 133.
            Assert.Equal((133, 100), Load(Png(400, 300), 100, 100));
            Assert.Equal((100, 133), Load(Png(300, 400), 100, 100));
            // An image already smaller than the request comes back unchanged. With a request of
            // 100 × 1000, the 400 × 300 image also stays at its full size.
            Assert.Equal((50, 40), Load(Png(50, 40), 100, 100));
            Assert.Equal((400, 300), Load(Png(400, 300), 100, 1000));
            // A missing file gives null instead of an exception.
            Assert.Null(Utility.BitmapHelpers.LoadAndResizeBitmap(System.IO.Path.Combine(dir, "missing.png"), 100, 100));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ScanLookupThatFailsReachesTheCallerAndKeepsTheEarlierEquipment()
        {
            using var app = new TestApp();
            var rest = new RestService();
            rest.GetScannedEquipmentInfo("EQROLLERS0003").GetAwaiter().GetResult();
            // The first lookup succeeds while the services run. After they stop, both the same
            // RestService and a new one get an HttpRequestException or a subclass of it.
            app.Services.StopAsync().GetAwaiter().GetResult();
            Assert.ThrowsAny<System.Net.Http.HttpRequestException>(() => rest.GetScannedEquipmentInfo("EQDOLLY00006").GetAwaiter().GetResult());
            // The failed lookup leaves equipmentBdo as it was, so it still holds the Rollers found
            // by the first call.
            Assert.Equal(("Rollers", "EQROLLERS0003"), (rest.equipmentBdo.EquipmentName, rest.equipmentBdo.ScanCode));
            Assert.ThrowsAny<System.Net.Http.HttpRequestException>(() => new RestService().GetScannedEquipmentInfo("EQDOLLY00006").GetAwaiter().GetResult());
        }

        [Fact]
        public void UpcListNeedsASignedInUser()
        {
            using var app = new TestApp();
            app.SignIn();
            var rest = new RestService();
            rest.GetUPCList("012345678905").Wait();
            Assert.Equal("Spring Water 24pk", Assert.Single(rest.listUPC).Product);
            // GetProduct compares the token with the one issued at sign-in. After this replacement
            // it answers 401 Unauthorized, and listUPC on the new RestService stays null.
            UserSession.AuthenticationToken = "expired";
            var refused = new RestService();
            refused.GetUPCList("012345678905").Wait();
            Assert.Null(refused.listUPC);
        }
    }
}
