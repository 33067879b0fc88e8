/*
 * Lists a driver's equipment rows for return. Position 0 is a header, and each other row shows
 * name, scan code and a radio-style icon chosen from StatusId. The adapter holds the caller's list
 * directly. Unlike EquipmentAdapter, it attaches no click handler to the icon.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using eGuardScanner.Model;
using eGuardScanner.Model.BDO;


namespace eGuardScanner
{
    internal class EquipmentReturnAdapter : BaseAdapter<DriverEquipmentDetailBDO>
    {
      static readonly string TAG = "eGuardScanner : " + typeof(EquipmentReturnAdapter).Name;
        
        /// <summary>
        /// This is the same list object the caller passed in.
        /// </summary>
        List<DriverEquipmentDetailBDO> items;
        TextView lblEquipmentId;
        Activity context;

        public event EventHandler<DeleteEventArgs> OnDeleteComplete;

        public EquipmentReturnAdapter(Activity context, List<DriverEquipmentDetailBDO> items)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// Ids are list positions.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override DriverEquipmentDetailBDO this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DriverEquipmentDetailBDO item = items[position];
            View view = convertView;

            // As in EquipmentAdapter, index 0 is a header placeholder, and the item stored there
            // is not displayed.
            if (position == 0)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.EquipmentListItemHeader, null);
                view.SetBackgroundResource(Resource.Drawable.Cnf_Header);
            }
            else
            {
                // Rows keep the layout's own background, unlike the bordered rows in
                // EquipmentAdapter.
                view = context.LayoutInflater.Inflate(Resource.Layout.EquipmentListItem, null);
                view.FindViewById<TextView>(Resource.Id.lbl_EquipementName).Text = item.EquipmentName;
                view.FindViewById<TextView>(Resource.Id.lbl_ScanCode).Text = item.ScanCode;
                lblEquipmentId = view.FindViewById<TextView>(Resource.Id.lbl_keyText1);
                var btnRemove = view.FindViewById<ImageButton>(Resource.Id.imgBtnDelete);
                // Take shows the unselected radio icon and Retrun the selected one; any other
                // value keeps the layout's default image.
                if (item.StatusId == Convert.ToInt32(EqupStatus.Take))
                {
                    btnRemove.SetImageResource(Resource.Drawable.unselect_radio_button_new);
                }
                else if (item.StatusId == Convert.ToInt32(EqupStatus.Retrun))
                {
                    btnRemove.SetImageResource(Resource.Drawable.radio_button_selected);
                }
            }
            return view;
        }
    }
}
