/*
 * Static helpers for stop status checks, dropdown lists, error logging, clearing saved login
 * preferences and scaled bitmap loading. Single-letter status codes classify a stop by its number
 * and status. Every method that takes a status trims it first, so the status must not be null.
 * Error logging forwards to RestService.SaveEventLog through a new RestService per call and does
 * not await the post.
 */
using Android.Content;
using Android.Graphics;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using System;
using System.Collections.Generic;

namespace eGuardScanner
{
    public static class Utility
    {
        /// <summary>
        /// Codes are compared against a stop's status after trimming, so callers may pass a padded
        /// value.
        /// </summary>
        public static class Status
        {
            public static string Current => "C";
            public static string Blank => "B";
            public static string Arrived => "A";
            public static string Departed => "D";
            public static string Unloading => "L";
            public static string Skipped => "S";
        }

        /// <summary>
        /// GetSettingDropdownListItems decides the list order, not the order of the declarations
        /// here.
        /// </summary>
        public static class SettingOptions
        {
            public static string SkipThisStop => "Skip this stop";
            public static string SetThisAsMyNextStop => "Set this as my next stop";
            public static string TakePicture => "Take picture";
        }

        public static class ReasonOptions
        {
            public static string StoreClosed => "Store is closed";
            public static string CustomerNotReady => "Store is open but customer is not ready";
            public static string NoHelp => "Store is open but they have no help";
            public static string UnloadingBlocked => "Unloading area blocked";
            public static string NoFund => "No Funds";
            public static string PoliceActivity => "Police / Fire Department activity";
        }

        /// <summary>
        /// True only for stop 0 with status B after trimming. For example, (0, "B ") is true, while
        /// (0, "C") and (1, "B") are false.
        /// </summary>
        public static bool IsWarehouseStartAddress(int Stop, string Status)
        {
            Status = Status.Trim();
            if (Stop == 0 && Status == Utility.Status.Blank)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops 0 and 100 are never current, whatever their status. Otherwise C, A, L, AD and AA
        /// count. For example, (5, "AD") is true, while (100, "A") and (5, "D") are false.
        /// </summary>
        public static bool IsCurrentStop(int Stop, string Status)
        {
            Status = Status.Trim();
            if ((Stop == 0) || (Stop == 100))
            {
                return false;
            }
            if ((Status == Utility.Status.Current)
                || (Status == Utility.Status.Arrived)
                || (Status == Utility.Status.Unloading)
                || (Status == "AD")
                || (Status == "AA"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like IsCurrentStop this trims Status, so "A " with trailing padding still matches.
        /// </summary>
        public static bool IsArrivedOrLoadingStop(int Stop, string Status)
        {
            Status = Status.Trim();
            // Same stop exclusion as IsCurrentStop. Only A and L count here, so C, AD and AA give
            // false.
            if ((Stop == 0) || (Stop == 100))
            {
                return false;
            }
            if ((Status == Utility.Status.Arrived) || (Status == Utility.Status.Unloading))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a fresh list on each call, in the order skip, next stop, picture, so callers may
        /// remove items without affecting later calls.
        /// </summary>
        public static List<string> GetSettingDropdownListItems()
        {
            List<string> Items = new List<string>();
            Items.Add(Utility.SettingOptions.SkipThisStop);
            Items.Add(Utility.SettingOptions.SetThisAsMyNextStop);
            Items.Add(Utility.SettingOptions.TakePicture);
            return Items;
        }

        /// <summary>
        /// Starts from all three options and removes some by status. A, L and D leave only Take
        /// picture; S removes only Skip this stop; any other status keeps all three.
        /// HideNextStopOption then also removes the next-stop item, and List.Remove returns false
        /// when that item is already gone. For example, ("S ", true) gives only Take picture, and
        /// ("C", false) gives all three.
        /// </summary>
        public static List<string> PupulateSettingDropdownList(string currentStatus, bool HideNextStopOption)
        {
            currentStatus = currentStatus.Trim();
            List<string> Items = GetSettingDropdownListItems();
            switch (currentStatus)
            {
                case "A":
                case "L":
                case "D":
                    Items.Remove(Utility.SettingOptions.SkipThisStop);
                    Items.Remove(Utility.SettingOptions.SetThisAsMyNextStop);
                    break;
                case "S":
                    Items.Remove(Utility.SettingOptions.SkipThisStop);
                    break;
            }

            if (HideNextStopOption)
            {
                Items.Remove(Utility.SettingOptions.SetThisAsMyNextStop);
            }
            return Items;
        }


        /// <summary>
        /// Returns the ReasonOptions strings, in their declared order.
        /// </summary>
        public static List<string> PupulateReasonDropdownList()
        {
            List<string> Items = new List<string>();
            Items.Add(Utility.ReasonOptions.StoreClosed);
            Items.Add(Utility.ReasonOptions.CustomerNotReady);
            Items.Add(Utility.ReasonOptions.NoHelp);
            Items.Add(Utility.ReasonOptions.UnloadingBlocked);
            Items.Add(Utility.ReasonOptions.NoFund);
            Items.Add(Utility.ReasonOptions.PoliceActivity);
            return Items;
        }

        /// <summary>
        /// Builds exactly the same list as PupulateSettingDropdownList from SettingOptions, not
        /// ReasonOptions, so it matches that method for the same arguments.
        /// </summary>
        public static List<string> PupulateUnLoadingReasonDropdownList(string currentStatus, bool HideNextStopOption)
        {
            currentStatus = currentStatus.Trim();
            List<string> Items = GetSettingDropdownListItems();
            switch (currentStatus)
            {
                case "A":
                case "L":
                case "D":
                    Items.Remove(Utility.SettingOptions.SkipThisStop);
                    Items.Remove(Utility.SettingOptions.SetThisAsMyNextStop);
                    break;
                case "S":
                    Items.Remove(Utility.SettingOptions.SkipThisStop);
                    break;
            }

            if (HideNextStopOption)
            {
                Items.Remove(Utility.SettingOptions.SetThisAsMyNextStop);
            }
            return Items;
        }

        /// <summary>
        /// Builds functionName followed directly by "Line: " and the line number of the exception's
        /// top frame, for example "SaveLine: 42". It sends that with the message to the event log
        /// and returns it. SaveEventLog is not awaited, so this returns before the post completes.
        /// </summary>
        public static string LogErrorLineNumber(Exception ex, string functionName)
        {
            string errorDescription = "";
            try
            {
                // Passing true asks for file and line info; without it, GetFileLineNumber gives 0.
                // An exception that was never thrown has no frames, so GetFrame(0) returns null,
                // and the catch below leaves the result empty.
                var st = new System.Diagnostics.StackTrace(ex, true);
                errorDescription = functionName + "Line: " + st.GetFrame(0).GetFileLineNumber();
                // Error Log
                var restService = new RestService();
                var errorBdo = new ErrorLogBDO();
                errorBdo.ErrDateTime = DateTime.Now;
                errorBdo.AppName = "eGuradScanner";
                // Message and description are joined by a literal <br /> tag.
                errorBdo.ErrDescription = ex.Message + "<br />" + errorDescription;
                errorBdo.UserID = UserSession.UserID.ToString();
                restService.SaveEventLog(errorBdo);
            }
            catch (Exception ex1)
            {

            }
            return errorDescription;
        }

        /// <summary>
        /// Posts a ready-made record without awaiting it. The catch sees only synchronous
        /// exceptions, such as one from the RestService constructor; a failed post stays inside the
        /// unawaited task.
        /// </summary>
        public static void saveErrorLog(ErrorLogBDO errorBdo)
        {
            try
            {
                var restService = new RestService();
                restService.SaveEventLog(errorBdo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites CurrentButton, UserId and Password with empty strings rather than removing
        /// them, so Contains still reports them as present. The service address keys that
        /// RestService reads are left alone.
        /// </summary>
        public static void DeleteUserPreference()
        {
            try
            {
                ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("eGuardScanner.Preferences", FileCreationMode.Private);
                var prefEditor = prefs.Edit();
                prefEditor.PutString("CurrentButton", "").Commit();
                prefEditor.PutString("UserId", "").Commit();
                prefEditor.PutString("Password", "").Commit();
                prefEditor.Apply();
                prefEditor.Commit();
            }
            catch (Exception ex)
            {

            }
        }

        public static class BitmapHelpers
        {
            /// <summary>
            /// Decodes only the image bounds first, then picks a whole-number sample factor from
            /// the shorter side and decodes again at that reduced size. Any exception, including
            /// division by a zero width or height on the side used, returns null.
            /// </summary>
            public static Bitmap LoadAndResizeBitmap(string fileName, int width, int height)
            {
                // First we get the the dimensions of the file on disk
                try
                {
                    //  It increases the speed of work with memory since we don’t load the heap space
                    BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
                    BitmapFactory.DecodeFile(fileName, options);

                    // Next we calculate the ratio that we need to resize the image by
                    // in order to fit the requested dimensions.
                    int outHeight = options.OutHeight;
                    int outWidth = options.OutWidth;
                    // A value of 1 means full size; it stays 1 when the image already fits both
                    // limits.
                    int inSampleSize = 1;

                    if (outHeight > height || outWidth > width)
                    {
                        // Integer division of the shorter side by its matching limit. A 4000x3000
                        // file for 800x600 gives 3000/600 = 5. A 4000x1000 file gives 1000/600 =
                        // 1, which leaves it 4000 wide. A 1000x300 file gives 300/600 = 0.
                        inSampleSize = outWidth > outHeight
                                        ? outHeight / height
                                        : outWidth / width;
                    }

                    options.InSampleSize = inSampleSize;

                    // Now we will load the image and have BitmapFactory resize it for us.
                    options.InJustDecodeBounds = false;

                    // This second pass decodes the pixels and returns null if the file cannot be
                    // decoded.
                    return BitmapFactory.DecodeFile(fileName, options);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }


        }
        /// <summary>
        /// Static holders shared by any code that sets them; nothing here initializes them, so they
        /// start null.
        /// </summary>
        public static class AppBDO
        {
            public static Java.IO.File _file;
            public static Java.IO.File _dir;
            public static Bitmap bitmap;
        }
    }
}
