/*
 * Wraps an inflated card-detail layout. GetView inflates it once and caches it. The Card setter
 * copies number and expiry into its text views, and the remove button reports the current card
 * through OnDelete. GetView must run before Card is set, because the setter writes to the views
 * GetView finds.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System;

using ValmeRio.Models;

namespace ValmeRio.Droid.Views
{
	public class CreditCardDetailView
	{
		private View mRootView;
		private TextView mTvCardNumber;
		private TextView mTvExpiryDate;
		public Action<CreditCardModel> OnDelete { get; set; }
		private CreditCardModel mCard;

		public CreditCardModel Card
		{
			get
			{
				return mCard;
			}
			set
			{
				mCard = value;
				mTvCardNumber.Text = mCard.CardNumber;
				// Month and year are joined unpadded, so month 3 and year 27 show as "3/27".
				mTvExpiryDate.Text = $"{mCard.ExpiryMonth}/{mCard.ExpiryYear}";
			}
		}
		public View GetView(Context context)
		{
			if (mRootView != null) return mRootView;
			mRootView = LayoutInflater.From(context).Inflate(Resource.Layout.RegCreditCardDetailView, null, false);
			mTvCardNumber = mRootView.FindViewById<TextView>(Resource.Id.tvCardNumber);
			mTvExpiryDate = mRootView.FindViewById<TextView>(Resource.Id.tvExpiryDate);
			var btnDelete = mRootView.FindViewById<Button>(Resource.Id.btnRemove);
			btnDelete.Click += (sender, e) =>
			{
				this.OnDelete?.Invoke(this.mCard);
			};

			return mRootView;
		}

	}
}
