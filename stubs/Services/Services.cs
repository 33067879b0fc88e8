// Replacement for the identity (sign-in: a plain stand-in), scanner and tracker web services that the
// app calls. Data comes from data.json; what the app saves is kept in memory.
using System.Text.Json;
using eGuardScanner.Model.BDO;
using Microsoft.AspNetCore.Mvc;

namespace ReplacementServices
{
    public class DriverRecord
    {
        public string Driver { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>A dispatch sheet and what the app has done with it.</summary>
    public class Sheet : DriverVehicleBDO
    {
        public int? DispatchedBy { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public bool Returned { get; set; }
    }

    public class ServiceData
    {
        public string MinAppVersion { get; set; }
        public string ApplicationCode { get; set; }
        public List<UserBDO> Users { get; set; }
        public List<DriverRecord> Drivers { get; set; }
        public List<Sheet> Sheets { get; set; }
        public List<EquipmentBDO> Equipment { get; set; }
        public List<UPCBDO> Products { get; set; }
        public List<DriverEquipmentDetailBDO> Rows { get; } = new();
        public System.Collections.Concurrent.ConcurrentQueue<ErrorLogBDO> EventLogs { get; } = new();
        public Dictionary<string, string> Tokens { get; } = new();
        public HashSet<string> Sessions { get; } = new();
    }

    public static class Services
    {
        /// <summary>The services on url, with the data of dataPath; uploaded files go to uploads.</summary>
        public static WebApplication Create(string url, string dataPath, string uploads, out ServiceData data)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var d = data = JsonSerializer.Deserialize<ServiceData>(File.ReadAllText(dataPath));
            var gate = new object();
            string scanner = "/eGuardScannerService/api/service/", tracker = "/TrackerService/api/service/";

            Sheet Dispatched(string driver) => d.Sheets.FirstOrDefault(s => s.Driver == driver && s.DispatchedBy != null && !s.Returned);
            string Name(string driver) => d.Drivers.Where(x => x.Driver == driver).Select(x => "(" + x.FirstName + " " + x.LastName + ")").FirstOrDefault();
            bool SignedIn(HttpRequest r) =>
                d.Tokens.TryGetValue(r.Headers["Authorization-UserId"].ToString(), out var token) && token == r.Headers["Authorization-Token"].ToString();

            app.MapPost("/IDAMService/api/service/AuthenticateUserNew", (LoginBDO login, HttpRequest request) =>
            {
                var user = d.Users.FirstOrDefault(u => u.LoginId == login.LoginId && u.Password == login.Password);
                if (login.ApplicationCode != d.ApplicationCode)
                    return new UserBDO { Status = "An error occurred: unknown application " + login.ApplicationCode };
                if (!Version.TryParse(login.AppVersion, out var version) || version < Version.Parse(d.MinAppVersion))
                    return new UserBDO { Status = "OldVersion" };
                if (user == null) return new UserBDO { Status = "" };
                var root = request.Scheme + "://" + request.Host;
                lock (gate) d.Tokens[user.LoginId] = Guid.NewGuid().ToString("N");
                return new UserBDO
                {
                    Status = "Success", UserID = user.UserID, UserFirstName = user.UserFirstName, LoginId = user.LoginId,
                    AuthenticationToken = d.Tokens[user.LoginId],
                    ApplicationServiceUrlList = new List<ApplicationServiceUrlBDO>
                    {
                        new() { ServiceName = "eGuardScannerService", ServiceUrl = root + scanner },
                        new() { ServiceName = "eTruckTrackingService", ServiceUrl = root + tracker }
                    }
                };
            });

            app.MapPost(tracker + "CheckUserExistingSession", (GuradTrackingBDO guard) =>
            {
                lock (gate) guard.Status = d.Sessions.Add(guard.LoginId) ? "NewSession" : "ExistingSession";
                guard.UserId = d.Users.FirstOrDefault(u => u.LoginId == guard.LoginId)?.UserID;
                return guard;
            });

            app.MapPost(tracker + "SaveEventLog", (ErrorLogBDO log) =>
            {
                d.EventLogs.Enqueue(log);
                Console.WriteLine($"event log {log.ErrDateTime:s} {log.AppName} user {log.UserID}: {log.ErrDescription}");
                return Results.Json("ok");
            });

            app.MapPost(scanner + "GetDriverVehicleInfo", (DriverVehicleBDO q) =>
            {
                var s = d.Sheets.FirstOrDefault(x => x.VSM == q.VSM);
                if (s == null || s.Trailer != q.Trailer || s.CaseLabel != q.CaseLabel)
                    return new DriverVehicleBDO { Driver = "", DriverName = "", Vehicle = "", Trailer = "", VSM = s?.VSM ?? "", CaseLabel = "" };
                return new DriverVehicleBDO { Driver = s.Driver, DriverName = Name(s.Driver), Vehicle = s.Vehicle, Trailer = s.Trailer, VSM = s.VSM, CaseLabel = s.CaseLabel };
            });

            app.MapPost(scanner + "SaveDispatchInformation", (DispatchBDO q) =>
            {
                var s = d.Sheets.FirstOrDefault(x => x.VSM == q.VSM);
                var r = new DriverValidateBDO
                {
                    VSM = s != null, Driver = s?.Driver == q.Driver, Trailer = s?.Trailer == q.Trailer,
                    Vehicle = s?.Vehicle == q.Vehicle, CaseLabel = s?.CaseLabel == q.caseLabel
                };
                if (!(r.VSM && r.Driver && r.Trailer && r.Vehicle && r.CaseLabel)) return r;
                lock (gate)
                {
                    if (s.DispatchedBy != null) r.IsProccessed = true;
                    else
                    {
                        s.DispatchedBy = q.UserId;
                        s.DeliveryDate = q.DeliveryDate;
                        r.IsSaved = true;
                    }
                }
                return r;
            });

            app.MapPost(scanner + "GetScannedEquipment", ([FromBody] string code) =>
                Results.Json(d.Equipment.FirstOrDefault(e => e.ScanCode == code)));

            app.MapPost(scanner + "SaveDriverEquipmentInfo", (List<DriverEquipmentDetailBDO> rows) =>
            {
                lock (gate)
                    foreach (var row in rows)
                    {
                        var s = Dispatched(row.Driver.ToString());
                        row.DriverEquId = d.Rows.Count + 1;
                        row.DriverName = Name(row.Driver.ToString());
                        row.Trailer = s?.Trailer;
                        row.ScanCode = d.Equipment.FirstOrDefault(e => e.EquipmentName == row.EquipmentName)?.ScanCode;
                        d.Rows.Add(row);
                    }
                return Results.Json("ok");
            });

            app.MapPost(scanner + "GetDriverEquipmentInfo", (SearchBDO q) =>
                d.Rows.Where(r => r.StatusId == (int)EqupStatus.Take && q.SearchType switch
                {
                    "Trailer" => r.Trailer == q.SearchValue,
                    "Driver" => r.Driver.ToString() == q.SearchValue,
                    "Vehicle" => r.Vehicle == q.SearchValue,
                    _ => false
                }).ToList());

            app.MapPost(scanner + "UpdateDriverEquipmentInfo", (List<DriverEquipmentDetailBDO> rows) =>
            {
                lock (gate)
                    foreach (var row in rows)
                    {
                        var kept = d.Rows.FirstOrDefault(r => r.DriverEquId == row.DriverEquId);
                        if (kept == null) continue;
                        kept.StatusId = row.StatusId;
                        kept.UpdatedBy = row.UpdatedBy;
                        kept.UpdatedDate = row.UpdatedDate;
                    }
                return Results.Json("ok");
            });

            app.MapPost(scanner + "UpdateDriverRetrunInfo", (DriverVehicleBDO q) =>
            {
                lock (gate)
                {
                    var s = Dispatched(q.Driver);
                    if (s == null) return false;
                    s.Returned = true;
                    return true;
                }
            });

            app.MapPost(scanner + "GetProduct", (UPCBDO q, HttpRequest request) =>
                SignedIn(request) ? Results.Json(d.Products.Where(p => p.UPC == q.UPC).ToList()) : Results.Unauthorized());

            app.MapPost(scanner + "uploadFile", (FileUploadBDO file, HttpRequest request) =>
            {
                if (!SignedIn(request)) return Results.Unauthorized();
                Directory.CreateDirectory(uploads);
                File.WriteAllBytes(Path.Combine(uploads, Path.GetFileName(file.fileName)), file.fileStream ?? Array.Empty<byte>());
                return Results.Json("ok");
            });

            return app;
        }
    }
}
