/*
 * Fragment that adds no behavior of its own: creation and view inflation both defer to
 * VallaraBaseFragment, so the view shown is the one the base class builds.
 */
using Android.OS;
using Android.Views;

namespace ValmeRio.Droid.Fragments
{
    public class AccessFragment : VallaraBaseFragment
    {
        public AccessFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
