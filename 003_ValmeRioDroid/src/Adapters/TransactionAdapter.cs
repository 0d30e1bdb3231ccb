/*
 * Turns a list of transaction models into rows of a default-style cell. Each row shows an icon
 * chosen from the action, the car park name, a subtitle of action, time and lane, and an amount
 * only when one is present. Rows reuse recycled views, with a view holder in each view's Tag
 * saving the child lookups.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.ViewHolders;
using ValmeRio.Models;

namespace ValmeRio.Droid.Adapters
{
    public class TransactionAdapter : BaseAdapter
    {
        /// <summary>
        /// The caller's list is kept by reference, so its contents are read at each GetView.
        /// </summary>
        List<TransactionModel> mDataSource;
        Context mContext;
        LayoutInflater mInflater;

        public TransactionAdapter(Context context, List<TransactionModel> trans)
        {
            mContext = context;
            mDataSource = trans;
            mInflater = mContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
        }

        public override int Count
        {
            get
            {
                // A null list gives zero rows.
                if(mDataSource != null)
                {
                    return mDataSource.Count;
                }
                return 0;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // No item object is handed out; GetView reads the list by position.
            return null;
        }

        public override long GetItemId(int position)
        {
            // The position itself serves as the row id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflates and looks up child views only when no recycled view is passed; a recycled
            // one already carries its holder.
            if(convertView == null)
            {
                convertView = mInflater.Inflate(Resource.Layout.Cell_defaultStyle_layout, parent, false);
                convertView.Tag = new CellDefaultStyleViewHolder()
                {
                    ImgDirView = convertView.FindViewById<ImageView>(Resource.Id.imgDir),
                    TitleView = convertView.FindViewById<TextView>(Resource.Id.tvTitle),
                    SubTitleView = convertView.FindViewById<TextView>(Resource.Id.tvSubTitle),
                    AccessoryInfo = convertView.FindViewById<TextView>(Resource.Id.tvAccessoryInfo)
                } ;
            }
            TransactionModel trans = mDataSource[position];
            int drawableResId = 0;
            // The first four actions match whole strings ignoring case, so entry selects the enter
            // icon but Nested Entry does not; any other action containing Ped, matched
            // case-sensitively, gets the door icon.
            if(string.Compare(trans.Action, "Exit", true) == 0)
            {
                drawableResId = Resource.Drawable.exit;
            }
            else if (string.Compare(trans.Action, "Entry", true) == 0)
            {
                drawableResId = Resource.Drawable.enter;
            }
            else if (string.Compare(trans.Action, "Nested Exit", true) == 0)
            {
                drawableResId = Resource.Drawable.nestedExit;
            }
            else if (string.Compare(trans.Action, "Nested Entry", true) == 0)
            {
                drawableResId = Resource.Drawable.nestedEnter;
            }
            else if(trans.Action.Contains("Ped"))
            {
                drawableResId = Resource.Drawable.pedDoor;
            }

            // With no matching action the image is cleared, so a recycled row does not keep the
            // previous row's icon.
            if(drawableResId != 0)
            {
                (convertView.Tag as CellDefaultStyleViewHolder).ImgDirView.SetImageResource(drawableResId);
            }
            else
            {
                (convertView.Tag as CellDefaultStyleViewHolder).ImgDirView.SetImageDrawable(null);
            }
            (convertView.Tag as CellDefaultStyleViewHolder).TitleView.Text = trans.CarParkName;
            (convertView.Tag as CellDefaultStyleViewHolder).SubTitleView.Text = trans.Action + " on " + 
                                                                                trans.TransactionTime.ToString("ddd MMM d,yyyy @ hh:mm:ss ") + 
                                                                                trans.TransactionTime.ToString("tt").ToLower() +
                                                                                " via " + trans.CarParkLane;
            (convertView.Tag as CellDefaultStyleViewHolder).AccessoryInfo.Visibility = (trans.Amount!=null)?ViewStates.Visible:ViewStates.Gone;
            // Amount is nullable; C2 formats it as currency with two decimals in the current
            // culture, so 3.5 shows as $3.50 under en-US.
            if(trans.Amount != null)
            {
                (convertView.Tag as CellDefaultStyleViewHolder).AccessoryInfo.Text = trans.Amount.Value.ToString("C2");
            }
            return convertView;
        }
    }
}
