using Android.Views;

namespace ValmeRio.Droid.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Shows the view, or hides it: Invisible keeps its space when keepSpace is set, otherwise
        /// Gone.
        /// </summary>
        public static void SetVisibility(this View view, bool visible, bool keepSpace)
        {
            view.Visibility = visible ? ViewStates.Visible : (keepSpace ? ViewStates.Invisible : ViewStates.Gone);
        }
    }
}
