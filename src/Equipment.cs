/*
 * Shows a half-screen dialog where a driver ticks the equipment taken, and sends one row per
 * ticked box to the server. The caller sets Driver, deliverdate, isValidated and isProccessed
 * before the view is created. OnCreateView reads the two flags to choose the icon, the message and
 * whether the controls are enabled. Save rebuilds lstDriverBdo from the checkboxes through
 * AddCheckBoxvalues and posts it with RestService.SaveDriverEquipmentInfo, then dismisses the
 * dialog on an "ok" status. A plus/minus pair and the Rollers box edit a roller count shown in
 * txtRollersCount.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;
using Android.Net;

namespace eGuardScanner
{
    public class EquipmentInfoPopupEventArgs : EventArgs
    {

        public string SettingOption { get; set; }

        public string Description { get; set; }/*optional parameter to for purpose of reusuability */

        /// <summary>
        /// The constructor takes description first and settingOption second, the reverse of the
        /// order in which the properties are declared.
        /// </summary>
        public EquipmentInfoPopupEventArgs(string description, string settingOption)
        {
            Description = description;
            SettingOption = settingOption;
        }
    }

    public class EquipmentInfo : DialogFragment
    {
        /// <summary>
        /// This is the same tag as the logcat filter in CommanMethod.CreateSendErrorFile, so
        /// entries logged here end up in the error dump.
        /// </summary>
        static readonly string TAG = "eTruckTracking";
        CheckBox chkHandTruck, chkPumpJack, chkRollers, chkUBoat, chkOthers; Button btnSave, btnClear; ImageView imgView; TextView txtMessage; TextView txtRollersCount; ImageView imgPlus; ImageView imgMinus;
        /// <summary>
        /// The field is reused across saves; BtnSave_Click clears it before each rebuild.
        /// </summary>
        List<DriverEquipmentDetailBDO> lstDriverBdo=new List<DriverEquipmentDetailBDO>();
        #region Properties
        public string VSM { get; set; }

        public int Driver { get; set; }

        public string Vehicle { get; set; }

        public string routeId { get; set; }

        /// <summary>
        /// Read only in OnCreateView, so it must be set before the dialog is shown. When true, the
        /// controls are enabled and the check icon is shown.
        /// </summary>
        public bool isValidated { get; set; }

        /// <summary>
        /// Also read only in OnCreateView. When true, it disables every control whatever
        /// isValidated says.
        /// </summary>
        public bool isProccessed { get; set; }

        public string createdBy { get; set; }

        public string deliverdate { get; set; }
        #endregion

        #region Events
        public event EventHandler<EquipmentInfoPopupEventArgs> OnSettingComplete;

        public event EventHandler<EquipmentInfoPopupEventArgs> OnSettingCancel;
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.EquipmentInfo_Screen, container, false);
            try
            {
                chkHandTruck = view.FindViewById<CheckBox>(Resource.Id.chkHandtruck);
                chkPumpJack = view.FindViewById<CheckBox>(Resource.Id.chkPumpJack);
                chkRollers = view.FindViewById<CheckBox>(Resource.Id.chkRollers);
                chkUBoat = view.FindViewById<CheckBox>(Resource.Id.chkUBoat);
                chkOthers = view.FindViewById<CheckBox>(Resource.Id.chkOthers);                
                btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
                btnClear = view.FindViewById<Button>(Resource.Id.btnClear);
                txtMessage = view.FindViewById<TextView>(Resource.Id.txtMessage);
                txtRollersCount = view.FindViewById<TextView>(Resource.Id.txtRollersCount);
                btnSave.Click += BtnSave_Click;
                btnClear.Click += BtnClear_Click;        
                // Ticking Rollers resets the count to 1; unticking leaves the count as it is.
                chkRollers.Click += (s, e) => {                 
            
            if (chkRollers.Checked == true)
            {
                txtRollersCount.Text = "1";
            }
        };
                Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
                // The fragment's dialog already exists when OnCreateView runs. Its window is sized
                // to half the screen in each dimension, for example 540x960 on a 1080x1920
                // display.
                Dialog.Window.WindowManager.DefaultDisplay.GetMetrics(metrics);
                int width = metrics.WidthPixels;
                int height = metrics.HeightPixels;
                Dialog.Window.SetLayout(width/2, height/2);
                imgPlus = view.FindViewById<ImageView>(Resource.Id.imgPlus);
                imgMinus = view.FindViewById<ImageView>(Resource.Id.imgMinus);
                imgPlus.Click += ImgPlus_Click;
                imgMinus.Click += ImgMinus_Click;
                ImageView img = view.FindViewById<ImageView>(Resource.Id.imgValidate);
                if (this.isValidated)
                {
                    img.SetImageResource(Resource.Drawable.ic_done_black_24dp);
                }
                else
                {
                    img.SetImageResource(Resource.Drawable.ic_clear_black_24dp);
                }
                // The message is hidden here, but EnableDisableControl makes it visible again
                // straight after, so it always shows once the view is built.
                txtMessage.Visibility = ViewStates.Gone;
                EnableDisableControl(this.isValidated);
                // This runs after EnableDisableControl, so its disabled state and message replace
                // whatever the isValidated call set.
                if (this.isProccessed)
                {
                    EnableDisableControl(false);
                    this.txtMessage.Text = "This driver information already validated.";
                }
            }
            catch (Exception ex)
            {
            }
            // Any binding error is swallowed and the inflated view is still returned, possibly
            // with some controls unbound.
            return view;
        }

        private void ImgMinus_Click(object sender, EventArgs e)
        {
            // This button never takes the count below zero: "3" becomes "2", "0" stays "0", and
            // empty text becomes "0".
            if (txtRollersCount.Text != "0" || string.IsNullOrWhiteSpace(txtRollersCount.Text))
                txtRollersCount.Text = Convert.ToString(txtRollersCount.Text == "" ? 0 : Convert.ToInt32(txtRollersCount.Text) - 1);  
        }

        private void ImgPlus_Click(object sender, EventArgs e)
        {
            // Empty text counts as zero, so the first tap gives "1"; "4" becomes "5".
            txtRollersCount.Text = Convert.ToString(txtRollersCount.Text == "" ? 1 : Convert.ToInt32(txtRollersCount.Text) + 1); 
        }

        private void EnableDisableControl(bool isEnable)
        {
            // The message is made visible in both branches.
            this.txtMessage.Visibility = ViewStates.Visible;
            if (isEnable)
            {
                txtMessage.Text = "Truck information is validated to dispatched on " + DateTime.Now.ToString();
            }
            else
            {
                // Only the disabling path changes the Save button's background resource; enabling
                // does not set it back.
                btnSave.SetBackgroundResource(Resource.Drawable.fileEnabledButton);
                txtMessage.Text = "Information is not valid. Please put the correct information.Information is not valid.";
            }
            // All five checkboxes and Save follow the same flag; Clear is not disabled here.
            chkHandTruck.Enabled = isEnable;
            chkPumpJack.Enabled = isEnable;
            chkRollers.Enabled = isEnable;
            chkUBoat.Enabled = isEnable;
            chkOthers.Enabled = isEnable;            
            btnSave.Enabled = isEnable;
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            // The dialog is dismissed before the checkboxes are reset, so Clear both closes it and
            // leaves the boxes unticked on the same views.
            Dismiss();
            Log.Debug(TAG, "BtnClear_Click:start");
            try
            {
              
                chkHandTruck.Checked = false;
                chkPumpJack.Checked = false;
                chkRollers.Checked = false;
                chkUBoat.Checked = false;
                chkOthers.Checked = false;
              
            }
            catch (Exception ex)
            {
                Log.Error(TAG, "BtnClear_Click:error-" + ex.Message);
            }
           

            Log.Debug(TAG, "BtnClear_Click:end");
        }

        private async void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The list is built afresh on each Save, so a second Save does not resend earlier
                // rows.
                this.lstDriverBdo.Clear();
                // Boxes are added in this fixed order, so rows in the request follow it: hand
                // truck, pump jack, rollers, U-boat, others. With no box ticked, an empty list is
                // still sent.
                AddCheckBoxvalues(chkHandTruck);
                AddCheckBoxvalues(chkPumpJack);
                AddCheckBoxvalues(chkRollers);
                AddCheckBoxvalues(chkUBoat);
                AddCheckBoxvalues(chkOthers);
                // A new RestService is created for each save, and its EqupStatus is read after the
                // awaited call completes.
                var service=new RestService();
                await service.SaveDriverEquipmentInfo(this.lstDriverBdo);
                // The comparison ignores case, so "OK" also counts as success. A null status
                // throws here and lands in the catch, which shows the same error toast.
                if (service.EqupStatus.ToLower() == "ok")
                {
                    Toast toast = Toast.MakeText(Application.Context,
                                             "Equipment detail has been saved.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                    // The calling thread is blocked for one second after the toast is shown, and
                    // only then is the dialog closed.
                    System.Threading.Thread.Sleep(1000);
                    Dismiss();
                }
                else
                {
                    Toast toast = Toast.MakeText(Application.Context,
                        "There is some error . Please connect with support team.", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                }
            }
            catch(Exception ex)
            {
                Toast.MakeText(Application.Context, "There is some error . Please connect with support team.", ToastLength.Long).Show();
            }
        }

        private async void SaveData()
        {
           
        }


        /// <summary>
        /// Only a ticked box adds a row; its label text becomes the equipment name and its status
        /// is Take.
        /// </summary>
        private void  AddCheckBoxvalues(CheckBox chk)
        {
            if (chk.Checked)
            {
                var pickupEquipment = new DriverEquipmentDetailBDO();
                // Driver and deliverdate come from the properties the caller set; if they were
                // never set, they are sent as 0 and null.
                pickupEquipment.Driver = Driver;
                pickupEquipment.EquipmentName = chk.Text;
                pickupEquipment.DeliveryDate = this.deliverdate;
                // StatusId stores the enum's integer value, the same value EquipmentReturnAdapter
                // compares when it picks the unselected icon.
                pickupEquipment.StatusId = Convert.ToInt32(EqupStatus.Take);
                pickupEquipment.CreatedDate = DateTime.Now;
                this.lstDriverBdo.Add(pickupEquipment);
               
            }
        }
        private void  VibrationOnButtonClick()
        {
        }
    }
}
