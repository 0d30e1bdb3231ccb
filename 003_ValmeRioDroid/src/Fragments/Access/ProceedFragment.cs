/*
 * An access-screen fragment that inflates the proceed layout. Each time it comes to the front, it
 * shows the current user's first name as a bold 20dp heading above the car park name, both in
 * white, on a green background. It has no flashing view and no click handlers.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;

using ValmeRio;
using ValmeRio.Droid;
using ValmeRio.Droid.Utilities;
using ValmeRio.Models;
using ValmeRio.Droid.Views;

namespace ValmeRio.Droid.Fragments.Access
{
    public class ProceedFragment : AccessBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            return LayoutInflater.From(context).Inflate(Resource.Layout.AccessProceedView, null);
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();

            string carParkName = GetCarParkName();
            // The heading is the user's first name rather than a resource string.
            string title = VallaraApp.Instance.CurrentUser.FirstName;

            string msg = string.Format("{0}\n{1}", title, carParkName);

            // The span indices come from the name's length. For a five-letter first name, the bold
            // and size spans cover 0..5, and the colour span then covers 5..msg.Length, which is
            // the newline plus the car park name.
            int sIndex = 0, eIndex = title.Length;

            Color foreColor = AndroidUtilities.GetColor(mContext, Resource.Color.white);


            SpannableString formattedTitle = new SpannableString(msg);
            formattedTitle.SetSpan(new ForegroundColorSpan(foreColor), sIndex, eIndex, SpanTypes.InclusiveInclusive);
            formattedTitle.SetSpan(new AbsoluteSizeSpan(20, true), sIndex, eIndex, SpanTypes.InclusiveInclusive); //dp
            formattedTitle.SetSpan(new StyleSpan(TypefaceStyle.Bold), sIndex, eIndex, SpanTypes.InclusiveInclusive);
           
            sIndex = eIndex;
            eIndex = msg.Length;
            // This second span sets only the colour, so the car park name keeps the default size.
            formattedTitle.SetSpan(new ForegroundColorSpan(foreColor), sIndex, eIndex, SpanTypes.InclusiveInclusive);
            SetFormattedTitle(formattedTitle);

            SetBackgroundColor(Resource.Color.green);
        }
    }
}
