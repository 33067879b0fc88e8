/*
 * Wraps the app's calls to three JSON services (main, tracking and identity) over one HttpClient;
 * the base addresses come from shared preferences, with built-in defaults. Each method posts its
 * argument as a JSON body. Most methods store the deserialized reply in a public property on a
 * success status instead of returning it, so a caller awaits the method and then reads that
 * property. On a non-success status or an exception, the property keeps its previous value. Only
 * GetUPCList and UploaFile add authorization headers, which they take from UserSession at call
 * time.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using eGuardScanner.Model.BDO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace eGuardScanner.Model
{
    public class RestService
    {
        /// <summary>
        /// Each RestService has its own client; Utility builds a new RestService for every log
        /// call.
        /// </summary>
        HttpClient client;
        /// <summary>
        /// Main service base. Methods append an action name directly, so a stored value must end
        /// with a slash, as the default does.
        /// </summary>
        string serviceUrl;
        string eTruckTrackingServiceUrl;
        /// <summary>
        /// Identity base, expected without a trailing slash because AuthenticateUser appends a path
        /// that starts with one.
        /// </summary>
        string identityServiceUrl;
        /// <summary>
        /// Filled by GetUPCList; it is null until the first successful lookup.
        /// </summary>
        public List<UPCBDO> listUPC { get; set; }
        public bool isSaved { get; set; }
        /// <summary>
        /// Set from UpdateDriverRetrunInfo's reply; it stays false until then.
        /// </summary>
        public bool isReturned { get; set; }
        public UserBDO UserBdo { get; private set; }
        /// <summary>
        /// Set only by CheckUserExistingSession.
        /// </summary>
        public GuradTrackingBDO GuradBdo { get; private set; }
        /// <summary>
        /// GetDriverEquipmentInfo replaces this list wholesale.
        /// </summary>
        public List<DriverEquipmentDetailBDO> listDriverEqup { get; set; }
        /// <summary>
        /// Set by GetScannedEquipmentInfo.
        /// </summary>
        public EquipmentBDO equipmentBdo { get; set; }
        /// <summary>
        /// Set by GetDriverVehicleInfo.
        /// </summary>
        public DriverVehicleBDO driverVehicleBdo { get; set; }
        /// <summary>
        /// String reply written by both SaveDriverEquipmentInfo and UpdateDriverEquipmentInfo, so
        /// it reflects whichever call finished last. Despite the name, it is separate from the
        /// EqupStatus enum.
        /// </summary>
        public string EqupStatus { get; set; }
        /// <summary>
        /// Starts as an instance with all flags false rather than null, so reading its flags before
        /// any SaveDispatchInformation call gives false instead of throwing.
        /// </summary>
        public DriverValidateBDO driverValidateBdo = new DriverValidateBDO();

        public RestService()
        {
            client = new HttpClient();
            // Caps buffered response bodies at 256000 bytes. A larger reply makes the request
            // fail, and the failure ends in the calling method's catch block.
            client.MaxResponseContentBufferSize = 256000;

            // These defaults apply only when the preference keys below are absent.
            serviceUrl = "https://fleettrack.example/eGuardScannerService/api/service/";
            eTruckTrackingServiceUrl = "https://fleettrack.example/TrackerService/api/service/";

            // This is the same preferences file that Utility.DeleteUserPreference edits; that
            // method blanks other keys and leaves these address keys in place.
            ISharedPreferences prefs = Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private);
            // Contains checks presence, not content. A stored empty string therefore replaces the
            // default, and then new Uri gets a bare action name and throws UriFormatException
            // before any request is sent.
            serviceUrl = prefs.Contains("ServiceUrl") ? prefs.GetString("ServiceUrl", "") : serviceUrl;
            eTruckTrackingServiceUrl = prefs.Contains("eTruckTrackingServiceUrl") ? prefs.GetString("eTruckTrackingServiceUrl", "") : eTruckTrackingServiceUrl;
            identityServiceUrl = prefs.Contains("IdentityServiceUrl") ? prefs.GetString("IdentityServiceUrl", "") : "https://api.appvendor.example/IDAMService";
        }


        #region Security Service
        /// <summary>
        /// Looks up products for one UPC code. The body is a UPCBDO with only UPC set, for example
        /// {"UPC":"123","Product":null,"Description":null}. The reply is a JSON array that replaces
        /// listUPC.
        /// </summary>
        public async Task GetUPCList(string upc)
        {
            string UPCListUrl = serviceUrl + "GetProduct";
            UPCBDO upcBdo = new UPCBDO();
            upcBdo.UPC = upc;

            var uri = new Uri(UPCListUrl);
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(upcBdo), System.Text.Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };

            // These header values are read from UserSession now, so AuthenticationToken and
            // LoginId must already be filled.
            request.Headers.Add("Authorization-Token", UserSession.AuthenticationToken);
            request.Headers.Add("Authorization-UserId", UserSession.LoginId);
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                // Uses the default completion option, so the whole body is buffered, within the
                // 256000-byte cap, before the status is checked.
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    // On a non-success status listUPC is unchanged, so a caller cannot tell a
                    // failed lookup from the previous result unless it clears listUPC first.
                    listUPC = JsonConvert.DeserializeObject<List<UPCBDO>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                // The null check is needed because SendAsync may throw before response is
                // assigned.
                response?.Dispose();
            }
        }


        /// <summary>
        /// Posts one dispatch scan to the main service, without authorization headers, and stores
        /// the reply's per-field validation flags.
        /// </summary>
        public async Task SaveDispatchInformation(DispatchBDO dispatchBDO)
        {
            var uri = new Uri(serviceUrl + "SaveDispatchInformation");
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(dispatchBDO), System.Text.Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    // Replaces the whole object, including IsSaved and GuradTrackerID; on failure
                    // the previous instance remains.
                    driverValidateBdo = JsonConvert.DeserializeObject<DriverValidateBDO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Uses the identity service address (preference IdentityServiceUrl), not the service URLs. The cont
        /// parameter is not used. The response is not disposed. UserBdo stays null if the login
        /// fails.
        /// </summary>
        public async Task AuthenticateUser(LoginBDO login, Context cont)
        {
            try
            {
                // The URI is built inside the try, so a malformed identity address is caught here
                // and leaves UserBdo unset. The other methods build their URI outside the try.
                Uri uri = new Uri(identityServiceUrl + "/api/service/AuthenticateUserNew/ ");
                var content = new StringContent(JsonConvert.SerializeObject(login), Encoding.UTF8, "application/json");
                var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post, Content = content };

                // ResponseHeadersRead returns as soon as the headers arrive; ReadAsStringAsync
                // reads the body afterwards.
                var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

                if (response.IsSuccessStatusCode)
                {
                    UserBdo = JsonConvert.DeserializeObject<UserBDO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                // when exception occurs
            }
        }

        /// <summary>
        /// Posts the guard tracking record to the tracking service and stores the service's version
        /// of it in GuradBdo, using PostAsync instead of a request message.
        /// </summary>
        public async Task CheckUserExistingSession(GuradTrackingBDO guardTracker)
        {
            Uri uri = new Uri(this.eTruckTrackingServiceUrl + "CheckUserExistingSession");
            var content = new StringContent(JsonConvert.SerializeObject(guardTracker), Encoding.UTF8, "application/json");
            HttpResponseMessage response = null;
            try
            {

                //Post your response
                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    GuradBdo = JsonConvert.DeserializeObject<GuradTrackingBDO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                // when exception occurs
            }
            finally
            {
                response?.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Sends the whole list as one JSON array. The reply must be a JSON string literal, such as
        /// "Saved" with its quotes, because it is parsed with DeserializeObject&lt;string&gt;.
        /// Unquoted text fails to parse; the catch handles that and EqupStatus stays unchanged.
        /// </summary>
        public async Task SaveDriverEquipmentInfo(List<DriverEquipmentDetailBDO> driverEquipmentBDO)
        {
            var uri = new Uri(serviceUrl + "SaveDriverEquipmentInfo");
            var content = new StringContent(JsonConvert.SerializeObject(driverEquipmentBDO), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    EqupStatus = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Queries equipment records by search type and value and replaces listDriverEqup with the
        /// returned array.
        /// </summary>
        public async Task GetDriverEquipmentInfo(SearchBDO serachBdo)
        {
            var uri = new Uri(serviceUrl + "GetDriverEquipmentInfo");
            var content = new StringContent(JsonConvert.SerializeObject(serachBdo), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    listDriverEqup = JsonConvert.DeserializeObject<List<DriverEquipmentDetailBDO>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Same body and reply handling as SaveDriverEquipmentInfo, at a different action name.
        /// </summary>
        public async Task UpdateDriverEquipmentInfo(List<DriverEquipmentDetailBDO> driverEquipmentBDO)
        {
            var uri = new Uri(serviceUrl + "UpdateDriverEquipmentInfo");
            var content = new StringContent(JsonConvert.SerializeObject(driverEquipmentBDO), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    EqupStatus = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Posts an error record to the tracking service, not the main one. The reply is read and
        /// discarded, so a caller learns nothing about whether the post succeeded.
        /// </summary>
        public async Task SaveEventLog(ErrorLogBDO eventError)
        {
            Uri uri = new Uri(eTruckTrackingServiceUrl + "SaveEventLog");
            var content = new StringContent(JsonConvert.SerializeObject(eventError), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Json.NET writes the byte array as one base64 string, so the body is about four thirds of
        /// the file size. For example, a 3000-byte file becomes a 4000-character field, all held in
        /// memory at once.
        /// </summary>
        public async Task UploaFile(FileUploadBDO fileUploadBDO)
        {
            Uri uri = new Uri(serviceUrl + "uploadFile");
            var content = new StringContent(JsonConvert.SerializeObject(fileUploadBDO), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };

            // Same UserSession headers as GetUPCList.
            request.Headers.Add("Authorization-Token", UserSession.AuthenticationToken);
            request.Headers.Add("Authorization-UserId", UserSession.LoginId);

            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
                fileUploadBDO = null;
            }
        }

        /// <summary>
        /// Only the scan code is serialized, so the body is a bare JSON string such as "EQ1", not
        /// an object.
        /// </summary>
        public async Task GetScannedEquipmentInfo(string scanCode)
        {
            var uri = new Uri(serviceUrl + "GetScannedEquipment");
            var content = new StringContent(JsonConvert.SerializeObject(scanCode), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    equipmentBdo = JsonConvert.DeserializeObject<EquipmentBDO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (WebException e)
            {
            }
            catch (Exception e)
            {
                // The failure goes on to the caller, which reports it; equipmentBdo keeps its
                // previous value.
                throw;
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Looks up a driver and vehicle pairing by the fields set on the argument and replaces
        /// driverVehicleBdo with the reply. Every exception is caught here, so a caller sees
        /// failure only as an unchanged property.
        /// </summary>
        public async Task GetDriverVehicleInfo(DriverVehicleBDO serchBDO)
        {
            var uri = new Uri(serviceUrl + "GetDriverVehicleInfo");
            var content = new StringContent(JsonConvert.SerializeObject(serchBDO), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    driverVehicleBdo = JsonConvert.DeserializeObject<DriverVehicleBDO>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (WebException e)
            {
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

        /// <summary>
        /// Reports a driver return and stores the JSON boolean reply in isReturned. A body other
        /// than true or false fails to parse and keeps the previous value.
        /// </summary>
        public async Task UpdateDriverRetrunInfo(DriverVehicleBDO driverBDO)
        {
            var uri = new Uri(serviceUrl + "UpdateDriverRetrunInfo");
            var content = new StringContent(JsonConvert.SerializeObject(driverBDO), Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage() { RequestUri = uri, Method = HttpMethod.Post };
            HttpResponseMessage response = null;

            try
            {
                request.Content = content;
                response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    isReturned = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                response?.Dispose();
            }
        }

    }
}
