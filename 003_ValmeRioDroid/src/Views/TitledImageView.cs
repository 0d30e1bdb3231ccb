/*
 * Shows an image together with a title text, both taken from a layout resource that is inflated
 * into this frame. The constructors that receive attributes also apply the image source, the title
 * text and the title color from them, with the primaryText color as the fallback color. SetTitle
 * and SetIcon change the title and the image afterwards.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using AndroidUtilities = ValmeRio.Droid.Utilities.AndroidUtilities;

namespace ValmeRio.Droid.Views
{
    public class TitledImageView : FrameLayout
    {
        ImageView mImgView;
        TextView mTitleView;

        /// <summary>
        /// Only the constructors that take attributes call SetAttributes; this one keeps the
        /// layout's own image, title and color.
        /// </summary>
        public TitledImageView(Context context) : base(context)
        {
            Initialize();
        }

		public TitledImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
			SetAttributes(attrs);
		}

		public TitledImageView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
		{
			Initialize();
			SetAttributes(attrs);
		}

        void Initialize()
        {
            // The layout needs views with the ids bkImg and title, because FindViewById returns
            // null for any id it cannot find.
            LayoutInflater.From(Context)
                .Inflate(Resource.Layout.TitledImageView, this);
            mImgView = FindViewById<ImageView>(Resource.Id.bkImg);
            mTitleView = FindViewById<TextView>(Resource.Id.title);
        }

        void SetAttributes(IAttributeSet attrs)
        {
            TypedArray arr = Context.ObtainStyledAttributes(
                attrs, Resource.Styleable.TitledImageView
            );

            // -1 marks a missing src attribute, and in that case the image is left unchanged.
            int resId = arr.GetResourceId(Resource.Styleable.TitledImageView_src, -1);
            if (-1 != resId)
                mImgView?.SetImageResource(resId);

            var title = arr.GetString(Resource.Styleable.TitledImageView_title);
            if(mTitleView != null)
                mTitleView.Text = title;

            // The fallback is the primaryText color as an ARGB int, used when titleColor is not
            // set.
            Color titleColor = arr.GetColor(
                Resource.Styleable.TitledImageView_titleColor, 
                AndroidUtilities.GetColor(Context, Resource.Color.primaryText).ToArgb()
            );
            mTitleView.SetTextColor(titleColor);

            // Recycled last, after every value has been read from it.
            arr.Recycle();
        }

        public void SetTitle(string title)
        {
            mTitleView.Text = title;
        }

        public void SetIcon(int resId)
        {
            mImgView.SetImageResource(resId);
        }
    }
}
