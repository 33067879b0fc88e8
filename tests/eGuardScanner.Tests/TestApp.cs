using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Widget;
using eGuardScanner;
using eGuardScanner.Model.BDO;
using Microsoft.AspNetCore.Builder;
using ReplacementServices;
using StandInDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace eGuardScanner.Tests
{
    /// <summary>The replacement services on a free local port and a device with the app, its
    /// preferences pointed at them; UserSession and DriverInfo start blank.</summary>
    public sealed class TestApp : IDisposable
    {
        public readonly WebApplication Services;
        public readonly ServiceData Data;
        public readonly Device Device;
        public readonly string Folder = Directory.CreateTempSubdirectory("eguard").FullName;

        public TestApp(bool offline = false)
        {
            Services = ReplacementServices.Services.Create("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"), Path.Combine(Folder, "uploads"), out Data);
            Services.StartAsync().GetAwaiter().GetResult();
            var url = Services.Urls.First();
            Device = new Device(typeof(loginActivity).Assembly, Path.Combine(Folder, "device"), offline);
            Prefs.Edit().PutString("IdentityServiceUrl", url + "/IDAMService")
                .PutString("ServiceUrl", url + "/eGuardScannerService/api/service/")
                .PutString("eTruckTrackingServiceUrl", url + "/TrackerService/api/service/").Commit();
            foreach (var p in typeof(UserSession).GetProperties().Concat(typeof(DriverInfo).GetProperties()))
                p.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
        }

        public static ISharedPreferences Prefs => Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private);

        public string Text(string id) => ((TextView)Device.View(id)).Text;
        public string LastToast => Device.Toasts.LastOrDefault();
        public int Image(string id) => ((ImageView)Device.View(id)).ImageResource;

        /// <summary>Each input must be taken by the screen.</summary>
        public void Do(params string[] answers) => Assert.All(answers, Assert.Null);

        public void SignIn(string loginId = "guard1", string password = "gate123")
        {
            Device.Launch();
            Do(Device.Type("txtLoginId", loginId), Device.Type("txtLoginPassword", password), Device.Tap("btnLogin"));
        }

        /// <summary>Signed in, on the dispatch screen with a sheet's three scans entered and verified.</summary>
        public void Verify(string trailer = "T101", string vsm = "VSM5001", string caseLabel = "CL9001")
        {
            if (!(Device.Top is MainActivity)) { SignIn(); Do(Device.Tap("btnDispatch")); }
            Do(Device.Type("lblTrailer", trailer), Device.Type("lblVSM", vsm), Device.Type("lblCaseLabel", caseLabel), Device.Tap("btnVerify"));
        }

        /// <summary>Sheet VSM5001 verified and dispatched: the equipment scanning screen.</summary>
        public void Dispatch()
        {
            Verify();
            Do(Device.Tap("btnDispatch"));
            Assert.IsType<EquipmentScanActivity>(Device.Top);
        }

        /// <summary>Driver 1001 dispatched with the Hand Truck and Pump Jack scanned out and submitted.</summary>
        public void ScanOut()
        {
            Dispatch();
            foreach (var code in new[] { "EQHANDTRK0001", "EQPUMPJCK0002" }) Do(Device.Type("txtScanner", code), Device.Tap("btnScan"));
            Do(Device.Tap("btnSubmit"));
        }

        /// <summary>Runs the inputs with that service preference pointed at a path the services
        /// don't serve, so each call the app makes to it fails.</summary>
        public static void Failing(string service, Action inputs)
        {
            var url = Prefs.GetString(service, "");
            Prefs.Edit().PutString(service, url + "/none/").Commit();
            inputs();
            Prefs.Edit().PutString(service, url).Commit();
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition());
        }

        public static int Line([CallerLineNumber] int line = 0) => line;

        public void Dispose()
        {
            Services.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(Folder, true);
        }
    }
}
