/*
 * Lists EquipmentBDO items in a list view. Position 0 is drawn as a header and every other
 * position as a row with name, scan code, id and a delete button. The adapter holds the caller's
 * own list, so a delete removes the item from that list and refreshes the view. DeleteEventArgs
 * carries an equipment id for delete notifications, and its description is set to empty.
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
    public class DeleteEventArgs : EventArgs
    {
        public int EquipmentId { get; set; }

        public string Description { get; set; }

        public DeleteEventArgs(int equpId)
        {
            EquipmentId = equpId;
            Description = "";
        }
    }
    internal class EquipmentAdapter : BaseAdapter<EquipmentBDO>
    {
        static readonly string TAG = "eGuardScanner : " + typeof(EquipmentAdapter).Name;
        
        List<EquipmentBDO> items;
        TextView lblEquipmentId;
        Activity context;

        public event EventHandler<DeleteEventArgs> OnDeleteComplete;

        public EquipmentAdapter(Activity context, List<EquipmentBDO> items)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// Ids are list positions, so they shift after a delete.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override EquipmentBDO this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            EquipmentBDO item = items[position];
            View view = convertView;

            // Index 0 is drawn as the header, so the list needs a placeholder item there and real
            // entries start at index 1. For example, four items show a header and three rows.
            if (position == 0)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.EquipmentListItemHeader, null);
                view.SetBackgroundResource(Resource.Drawable.Cnf_Header);
            }
            else
            {
                // convertView is not reused; each call inflates a fresh view, so each click
                // handler is attached to exactly one new button.
                view = context.LayoutInflater.Inflate(Resource.Layout.EquipmentListItem, null);
                view.SetBackgroundResource(Resource.Drawable.itemBorder);
                view.FindViewById<TextView>(Resource.Id.lbl_EquipementName).Text = item.EquipmentName;
                view.FindViewById<TextView>(Resource.Id.lbl_ScanCode).Text = item.ScanCode;
                // The field holds the label of the most recently bound row.
                lblEquipmentId = view.FindViewById<TextView>(Resource.Id.lbl_keyText1);
                lblEquipmentId.Text = item.LoadEquipmentId.ToString();
                var btnRemove = view.FindViewById<ImageButton>(Resource.Id.imgBtnDelete);

                btnRemove.Click += (object sender, EventArgs args) =>
                {
                    try
                    {
                         // position is captured when the row is bound. NotifyDataSetChanged then
                         // rebinds the visible rows, so later taps use the updated positions.
                         items.RemoveAt(position);
                         NotifyDataSetChanged();
                    }
                    catch (Exception ex)
                    {
                    }
                    
                };
            }
            return view;
        }
    }
}
