/*
 * Shows the closing registration screen, which greets the user by the first name in the view model
 * and offers a button that calls OnNext. It needs no input, so it marks itself valid as soon as
 * its view is built.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid.Fragments.Register
{
    public class RegFinaliseFragment : RegBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.RegFinaliseView, null);

            IsValid = true;

            var tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitleView);
            tvTitle.SetLineSpacing(0, 1.5f);
            // The name is read once, when the view is first built, because GetView caches the
            // view; a null name prints as empty.
            tvTitle.Text = string.Format("Thanks {0}\nYou're all set! Time to find your car park.", ViewModel.FirstName ?? "");

            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetCornerRadius(40);
            shape.SetColor((int)Color.White);
            shape.SetStroke(0, Color.Transparent);

            var btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Click += (sender, e) => 
            {
                OnNext?.Invoke(this);
            };

            btnNext.Background = shape;
 
            return view;
        }

        public override void OnBringToFront()
        {
            // Replaces the base behaviour without calling it: the white background from GetView
            // becomes dark blue, and visibility is left as it is.
            mRegView.SetBackgroundColor(AndroidUtilities.GetColor(mContext, Resource.Color.dark_blue));
        }
    }
}
