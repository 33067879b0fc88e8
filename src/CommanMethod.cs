/*
 * Saves screenshots and logcat dumps as files in a given folder and sends them to the server
 * through one shared RestService. takeScreenShot crops the window's drawing cache to the area
 * below the status bar. ExportBitmapAsPNG first clears files that match a pattern, then writes
 * that bitmap as a PNG and uploads it. CreateSendErrorFile follows the same clear-write-upload
 * path with a logcat dump, and also stores the dump's tail through Utility.saveErrorLog.
 * UplaodFile reads a whole file into a FileUploadBDO and reports "ok" or "error". Most failures
 * are logged or swallowed rather than thrown to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Util;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using Java.IO;
using Long = System.Int64;

namespace eGuardScanner
{
    public class CommanMethod
    {
        private readonly static string TAG = "CommanMethod";

        /// <summary>
        /// One RestService per CommanMethod instance; every upload made by this object goes through
        /// it.
        /// </summary>
        readonly RestService restService=new RestService();

        /// <summary>
        /// Export the bitmap as PNG.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        public string ExportBitmapAsPNG(Android.Graphics.Bitmap bitmap,string imgFile,string imgFilePath,string filePattern)
        {
            var status = "";
            Log.Debug(TAG, "QuasaTraActivity_ExportBitmapAsPNG:start");
            try
            {
                // Files whose names contain filePattern are removed first. If imgFile itself
                // contains the pattern, its previous copy is deleted and then written again.
                DeleteOldFIles(imgFilePath, filePattern);
                var stream = new FileStream(System.IO.Path.Combine(imgFilePath, imgFile), FileMode.Create);
                // The stream must be closed before the upload, because UplaodFile reads the file
                // back from disk.
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                stream.Close();
               // The returned status is UplaodFile's "ok" or "error". Any exception before this
               // point yields "error" from the catch instead.
               status= UplaodFile(imgFile,imgFilePath);
            }
            catch (Exception ex)
            {
                status = "error";
                Log.Error(TAG, "QuasaTraActivity_ExportBitmapAsPNG_Error" + ex.Message+Utility.LogErrorLineNumber(ex,MethodBase.GetCurrentMethod().ToString()));
            }
            Log.Debug(TAG, "QuasaTraActivity_ExportBitmapAsPNG:end");
            return status;
        }

        /// <summary>
        /// Takes the screen shot.
        /// </summary>
        /// <returns>The screen shot.</returns>
        /// <param name="activity">Activity.</param>
        public Bitmap takeScreenShot(Android.App.Activity activity)
        {
            Log.Debug(TAG, "QuasaTraActivity_takeScreenShot:start");
            try
            {
                // Enabling and building the drawing cache renders the whole decor view, including
                // the status bar area, into a bitmap.
                var view = activity.Window.DecorView;
                view.DrawingCacheEnabled = true;
                view.BuildDrawingCache();
                Bitmap fullScreenshot = view.DrawingCache;
                Rect statusBarHeight = new Rect();
                // The visible frame's top edge is taken as the status bar height. For example, a
                // frame top of 48 px on a 1080x1920 display crops to a 1080x1872 bitmap that
                // starts at y = 48.
                activity.Window.DecorView.
                                            GetWindowVisibleDisplayFrame(statusBarHeight);
                int top = statusBarHeight.Top;
                int width = activity.WindowManager.DefaultDisplay.Width;
                int height = activity.WindowManager.DefaultDisplay.Height;
                Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(
                                                          fullScreenshot, 0, top, width, height - top);
                 view.DestroyDrawingCache();
                return bitmap;
            }
            catch (Exception ex)
            {
                _ = $"{ex.Message}{Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString())}";
                Log.Error(TAG, "QuasaTraActivity_takeScreenShot_Error" + ex.Message + Utility.LogErrorLineNumber(ex, MethodBase.GetCurrentMethod().ToString()));
            }
            Log.Debug(TAG, "QuasaTraActivity_takeScreenShot:end");
            // Null is returned only when capture failed, so callers must check for it before
            // passing the result to ExportBitmapAsPNG.
            return null;
        }

        /// <summary>
        /// Gets the file byte array.
        /// </summary>
        /// <returns>The file byte array.</returns>
        /// <param name="filepath">Filepath.</param>
        /// <param name="fileName">File name.</param>
        private byte[] GetFileByteArray(string filepath, string fileName)
        {
            Log.Debug(TAG, "CommanMethod_GetFileByteArray:Start");
            try
            {
                ////select the file
                FileStream fileOpenStream = new FileStream(System.IO.Path.Combine(filepath, fileName), FileMode.Open, FileAccess.Read);
                // The buffer is sized from the file length, which is converted to int for the
                // read. A length above int.MaxValue throws there, and the catch below turns that
                // into null.
                byte[] fileData = new byte[fileOpenStream.Length];

                ////read the file
                fileOpenStream.Read(fileData, 0, System.Convert.ToInt32(fileOpenStream.Length));
                fileOpenStream.Close();
                return fileData;
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "CommanMethod_GetFileByteArray_error:"+ex.Message);
                // Any failure, such as a missing file, yields null instead of an exception.
                // UplaodFile then passes that null on as the file content.
                return null;
            }
        }

        /// <summary>
        /// Creates the send error file.
        /// </summary>
        public void CreateSendErrorFile(string fileName, string filePath,string filePattern)
        {
            Log.Debug(TAG, "QuasaTraActivity_CreateErrorFile:start");
            var logFile = System.IO.Path.Combine(filePath, fileName);
            // This call sits outside the try, but DeleteOldFIles swallows its own exceptions.
            DeleteOldFIles(filePath, filePattern);
            try
            {
               
                Java.Lang.Process mLogcatProc;
                // The "-s" filter returns only entries with the eTruckTracking tag, which matches
                // the dialog's TAG; "-d" dumps the log kept so far and ends.
                mLogcatProc = Java.Lang.Runtime.GetRuntime().Exec("logcat -d -s eTruckTracking");

                BufferedWriter mBufferedWriter = new BufferedWriter(
                                           new OutputStreamWriter(mLogcatProc.OutputStream));
                
                BufferedReader mBufferedReader = new BufferedReader(new InputStreamReader(mLogcatProc.InputStream));
                
                StringBuilder mStringBuilder = new StringBuilder();
                // The loop reads the dump to its end, so no line is lost while logcat is still
                // starting.
                string mLine;
                while ((mLine = mBufferedReader.ReadLine()) != null)
                {
                    
                    
                mStringBuilder.Append(mLine + "\r\n");
                
                }
                // The process is destroyed only after ReadLine returned null, that is, after the
                // -d dump has finished.
                mLogcatProc.Destroy();
                var errorString = mStringBuilder.ToString();

                // ErrDescription keeps only the last maxLength characters, the newest entries. For
                // a 25,000-character log, Substring(15000, 10000) keeps characters 15,000 to
                // 24,999; shorter logs are stored whole.
                int maxLength = 10000;
                //Save the errorLog in database.
                Utility.saveErrorLog(new ErrorLogBDO
                {
                    UserID = UserSession.LoginId.ToString(),
                    AppName = "eTruckTracking",
                    ErrDescription = errorString.Length > maxLength ? errorString.Substring(errorString.Length - maxLength, Math.Min(errorString.Length, maxLength)).ToString() : errorString,
                    ErrDateTime = DateTime.Now
                });

                // The file receives the full, untruncated dump, unlike the stored error log. The
                // writer is closed before the upload reads the file.
                var logWriter = new System.IO.StreamWriter(logFile);
                logWriter.WriteLine(mStringBuilder.ToString());
                logWriter.Flush();
                logWriter.Close();
                // The upload status is discarded here, so the caller cannot tell whether sending
                // succeeded.
                UplaodFile(fileName,filePath);
            }
            catch (System.IO.IOException e)
            {
                // IOException must be caught before the general Exception. Its message is logged
                // without the line-number detail.
                Log.Error(TAG, "QuasaTraActivity_CreateErrorFile_Error_IOException:" + e.Message);
            }
            catch (Exception e)
            {
                Log.Error(TAG, "QuasaTraActivity_CreateErrorFile_Error:" + e.Message+Utility.LogErrorLineNumber(e,MethodBase.GetCurrentMethod().ToString()));
            }
            Log.Debug(TAG, "QuasaTraActivity_CreateErrorFile:end");
        }

        /// <summary>
        /// Upload the file on server.
        /// </summary>
        /// <param name="imgFileName">Image file name.</param>
        /// <param name="filePath">File Path.</param>
        public string UplaodFile(string imgFileName,string filePath)
        {
            // Status is "ok" whenever UploaFile returns without throwing; no value from the upload
            // call itself is examined.
            var status = "";
            try
            {
                var fileBDO=new FileUploadBDO();
                fileBDO.fileName = imgFileName;
                fileBDO.fileStream = GetFileByteArray(filePath, imgFileName);
                restService.UploaFile(fileBDO);
                status = "ok";
            }
            catch (Exception)
            {
                status = "error";
            }
            return status;
        }

        /// <summary>
        /// Deletes the old F iles.
        /// </summary>
        public void DeleteOldFIles(string fileLocation, string deletePattern)
        {
            try
            {
                // A missing folder is treated as nothing to delete.
                if (Directory.Exists(fileLocation))
                {
                    // The pattern is wrapped in wildcards, so it matches anywhere in a name. For
                    // example, "_scan" matches both "a_scan.png" and "_scan_log.txt", but no file
                    // in a subfolder.
                    var trackedFiles =
                        Directory.GetFiles(fileLocation, "*" + deletePattern + "*", SearchOption.TopDirectoryOnly);

                    // Deletion stops at the first file that throws. The empty catch below hides
                    // that error and leaves the remaining files in place.
                    foreach (var file in trackedFiles)
                    {
                        System.IO.File.Delete(file);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
