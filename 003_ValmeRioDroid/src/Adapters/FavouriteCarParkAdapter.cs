/*
 * Binds a list of favourite car parks to an Android list view through the BaseAdapter contract.
 * Count reports how many rows there are, and GetView inflates a row or reuses a recycled one, then
 * fills it from the model at that position. Each newly inflated row keeps a
 * CellDefaultStyleViewHolder in its Tag, so reused rows skip the FindViewById lookups. The
 * DataSource property can replace the whole list after construction.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using ValmeRio.Droid.ViewHolders;
using ValmeRio.Models;

namespace ValmeRio.Droid.Adapters
{
    public class FavouriteCarParkAdapter : BaseAdapter
    {

        /// <summary>
        /// Held by reference, not copied. A null list is allowed and makes Count return 0, so no
        /// rows are requested.
        /// </summary>
        private List<FavouriteStationModel> mDataSource;

        public List<FavouriteStationModel> DataSource
        {
            get { return mDataSource; }
            set { mDataSource = value; }
        }

        Context mContext;
        LayoutInflater mInflater;

        public FavouriteCarParkAdapter(Context context, List<FavouriteStationModel> favs)
        {
            mContext = context;
            mDataSource = favs;

            // Fetched once from the context and reused for every row that has to be inflated.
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
        /// No item object is returned for any position. GetView reads the model straight from
        /// mDataSource instead.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The id is simply the position, so an id follows the slot rather than the car park when
        /// the list changes.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A null convertView means no recycled row is available. Only then is the layout
            // inflated and the holder attached, and the icon is set just this once because it is
            // the same for every row.
            if (convertView == null)
            {
                convertView = mInflater.Inflate(Resource.Layout.Cell_defaultStyle_layout, parent, false);

                convertView.Tag = new CellDefaultStyleViewHolder()
                {
                    ImgDirView = convertView.FindViewById<ImageView>(Resource.Id.imgDir),
                    TitleView = convertView.FindViewById<TextView>(Resource.Id.tvTitle),
                    SubTitleView = convertView.FindViewById<TextView>(Resource.Id.tvSubTitle),
                    AccessoryInfo = convertView.FindViewById<TextView>(Resource.Id.tvAccessoryInfo)
                };
                (convertView.Tag as CellDefaultStyleViewHolder).ImgDirView.SetImageResource(Resource.Drawable.Icon);
            }

            // Indexes the list directly; Count keeps position inside 0..Count-1.
            FavouriteStationModel carPark = mDataSource[position];

            (convertView.Tag as CellDefaultStyleViewHolder).TitleView.Text = carPark.Name;
            (convertView.Tag as CellDefaultStyleViewHolder).SubTitleView.Text = carPark.Address;

            // Both branches set Visibility because a recycled row may still carry the previous
            // row's state. An empty or null distance uses Gone, which also frees the space the
            // label took.
            if(string.IsNullOrEmpty(carPark.Distance))
            {
                (convertView.Tag as CellDefaultStyleViewHolder).AccessoryInfo.Visibility = ViewStates.Gone;
            }
            else
            {
                (convertView.Tag as CellDefaultStyleViewHolder).AccessoryInfo.Text = carPark.Distance;
                (convertView.Tag as CellDefaultStyleViewHolder).AccessoryInfo.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
