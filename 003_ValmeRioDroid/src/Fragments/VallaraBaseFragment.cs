/*
 * A platform Fragment subclass whose OnCreate and OnCreateView only call the base versions, so
 * subclasses get the stock Fragment behaviour.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ValmeRio.Droid;

namespace ValmeRio.Droid.Fragments
{
    public class VallaraBaseFragment : Fragment
    {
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
