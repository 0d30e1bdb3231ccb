/*
 * Binds a fixed list of car parks to an Android list view, following the same row pattern as the
 * favourites adapter. Rows reuse the same cell layout, but the direction icon is hidden and no
 * distance is shown. The list is taken only in the constructor.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using ValmeRio.Droid.ViewHolders;
using ValmeRio.Models;

namespace ValmeRio.Droid.Adapters
{
    public class PermanentCarParkAdapter : BaseAdapter
    {

        /// <summary>
        /// A null list is allowed and gives zero rows.
        /// </summary>
        private List<CarParkModel> mDataSource;

        Context mContext;
        LayoutInflater mInflater;

        public PermanentCarParkAdapter(Context context, List<CarParkModel> carParks)
        {
            mContext = context;
            mDataSource = carParks;

            mInflater = mContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
        }

        public override int Count
        {
            get
            {
                if (mDataSource != null)
                    return mDataSource.Count;

                return 0;
            }
        }

        /// <summary>
        /// Returns no item for any position. GetView reads mDataSource directly.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The position doubles as the row id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = mInflater.Inflate(Resource.Layout.Cell_defaultStyle_layout, parent, false);

                // This holder is built without AccessoryInfo, and GetView never reads that field.
                convertView.Tag = new CellDefaultStyleViewHolder()
                {
                    ImgDirView = convertView.FindViewById<ImageView>(Resource.Id.imgDir),
                    TitleView = convertView.FindViewById<TextView>(Resource.Id.tvTitle),
                    SubTitleView = convertView.FindViewById<TextView>(Resource.Id.tvSubTitle)
                };
            }

            // The icon is hidden on every bind rather than only at inflate, so any row that is
            // handed back is reset the same way.
            CarParkModel carPark = mDataSource[position];
            (convertView.Tag as CellDefaultStyleViewHolder).ImgDirView.Visibility = ViewStates.Gone;
            (convertView.Tag as CellDefaultStyleViewHolder).TitleView.Text = carPark.Name;
            (convertView.Tag as CellDefaultStyleViewHolder).SubTitleView.Text = carPark.Address;

            return convertView;
        }
    }
}
