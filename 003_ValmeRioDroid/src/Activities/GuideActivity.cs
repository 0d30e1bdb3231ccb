using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Steps through the guide pages built from GlobalConfig's GuideSplash texts. The "WelcomeMode"
    /// extra (default true) is the first-run welcome; false shows the same pages as "What's New".
    /// Next on the last page closes the screen.
    /// </summary>
    [Activity(Label = "Guide")]
    public class GuideActivity : VallaraBaseActivity<VallaraViewModel>
    {
        private int mPage;
        private View mPageView;
        private Button mNextButton;
        private bool mWelcomeMode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.GuideActivity);

            InitActivity();
            mWelcomeMode = Intent.GetBooleanExtra("WelcomeMode", true);
            Title = mWelcomeMode ? "Welcome" : "What's New";

            mPageView = LayoutInflater.Inflate(Resource.Layout.GuidePageView, FindViewById<LinearLayout>(Resource.Id.rootContainer));

            mNextButton = FindViewById<Button>(Resource.Id.btnNext);
            mNextButton.Click += (sender, e) =>
            {
                if (mPage == 2)
                {
                    Finish();
                    return;
                }

                ShowPage(mPage + 1);
            };

            ShowPage(0);
        }

        private void ShowPage(int page)
        {
            mPage = page;
            string[] intros = { GlobalConfig.GuideSplash1, GlobalConfig.GuideSplash2, GlobalConfig.GuideSplash3 };

            mPageView.FindViewById<TextView>(Resource.Id.tvIntro).Text = intros[page];
            // Only the last page has a description under its text.
            var desc = mPageView.FindViewById<TextView>(Resource.Id.tvDesc);
            desc.Text = page == 2 ? GlobalConfig.GuideSplash3Desc : string.Empty;
            desc.Visibility = page == 2 ? ViewStates.Visible : ViewStates.Gone;

            mNextButton.Text = page < 2 ? "Next" : (mWelcomeMode ? "Get Started" : "Done");
        }
    }
}
