/*
 * Runs a multi-step registration flow inside one activity. Each RegStep maps to a fragment whose
 * view is stacked into a RelativeLayout, and all fragments share the same UserViewModel held as
 * BindingContext. The starting step comes from the intent and OnResume shows it. Each fragment's
 * OnNext callback moves the flow on by incrementing the enum, until a completed value opens the
 * find screen. Facebook sign-up fills the model from the profile and then diverts the flow to the
 * REG_FB step.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using Acr.UserDialogs;
using ValmeRio.ViewModels;
using ValmeRio.Droid.Fragments.Register;

using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Register")]
    public class RegisterActivity : VallaraBaseActivity<UserViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.RegisterActivity_layout);

			mScrollView = FindViewById<ScrollView>(Resource.Id.scrollview);
			mRegLayout = FindViewById<RelativeLayout>(Resource.Id.regLayout);

			// Seed the shared model from the signed-in user, if there is one, so that steps
			// reached later start with the known name, email and id.
			var model = new UserViewModel();
			if (VallaraApp.Instance.CurrentUser != null)
			{
				model.FirstName = VallaraApp.Instance.CurrentUser.FirstName;
				model.LastName = VallaraApp.Instance.CurrentUser.LastName;
				model.Email = VallaraApp.Instance.CurrentUser.UserEmail;
				model.UserId = VallaraApp.Instance.CurrentUser.UserId;
			}
			BindingContext = model;

            // Create your application here
            var toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

			// The step defaults to REG_EMAIL when the caller passes no RegStep extra; the int is
			// cast straight to the enum without any range check.
			mCurRegStep = (RegStep)Intent.GetIntExtra("RegStep", (int)RegStep.REG_EMAIL);
		}

		protected override void OnResume()
		{
			base.OnResume();

			this.Window.SetSoftInputMode(SoftInput.AdjustPan | SoftInput.StateAlwaysHidden);

			// OnResume can run many times; AddRegView reuses the fragment already stored for this
			// step, so repeated resumes do not add duplicate views.
			AddRegView(GetRegView(mCurRegStep));
		}

		/// <summary>
		/// Puts a step's view on top of the stack. A fragment already known by its Tag is brought
		/// to front; a new one is added, sized to fill the container, and stored under its Tag. A
		/// null fragment, which GetRegView returns for steps without a case, is ignored.
		/// </summary>
		private void AddRegView(RegBaseFragment fragment)
		{
			if (fragment == null)
				return;

			var existedView = GetExistedRegView(fragment.Tag);
			if (existedView != null)
			{
				existedView.OnBringToFront();
				mRegLayout.BringChildToFront(existedView.GetView(this));
			}
			else
			{
				View newView = fragment.GetView(this);
				// A generated id gives each added view an identity of its own within the layout
				// before the fill-parent rules are applied.
				newView.Id = View.GenerateViewId();
				RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
				layoutParams.AddRule(LayoutRules.AlignParentStart, newView.Id);
				layoutParams.AddRule(LayoutRules.AlignParentEnd, newView.Id);
				layoutParams.AddRule(LayoutRules.AlignParentTop, newView.Id);
				layoutParams.AddRule(LayoutRules.AlignParentBottom, newView.Id);

				newView.LayoutParameters = layoutParams;

				mRegLayout.AddView(newView);
				mFragments[fragment.Tag] = fragment;
				fragment.OnBringToFront();
			}
		}

		private RegBaseFragment GetExistedRegView(RegStep regStep)
		{
			if (mFragments.ContainsKey(regStep))
				return mFragments[regStep];
			else
				return null;
		}

		/// <summary>
		/// Returns the cached fragment for the current step, or builds a new one for the given
		/// step. Only newly built fragments get wired with Tag, OnNext and the view model; callers
		/// pass mCurRegStep, so the lookup and the switch agree.
		/// </summary>
		private RegBaseFragment GetRegView(RegStep step)
		{
			var existedView = GetExistedRegView(mCurRegStep);
			if (existedView == null)
			{
				switch (step)
				{
					case RegStep.REG_EMAIL:
						{
							var view = new RegEmailFragment();
							view.OnRegFb = new Action(this.onRegFacebook);
							// The terms link opens the web view activity on the bundled terms page
							// with a fixed title.
							view.OnTC = new Action(() =>
							{
								var intent = new Intent(this, typeof(VallaraWebViewActivity));
								intent.PutExtra("Title", "Terms & Conditions");
								intent.PutExtra("LocalHtmlName", "terms.html");
								this.StartActivity(intent);
							});
							existedView = view;
						}
						break;

					case RegStep.REQ_VERIFY:
						{
							var view = new RegVerifyFragment();
							existedView = view;
						}
						break;

					case RegStep.REG_DETAIL:
						{
							var view = new RegDetailFragment();
							existedView = view;
						}
						break;

					case RegStep.REG_PAYMENT:
						{
							var view = new RegPaymentFragment();
							existedView = view;
						}
						break;

					case RegStep.REG_FINALISE:
						{
							var view = new RegFinaliseFragment();
							existedView = view;
						}
						break;

					case RegStep.REG_FB:
						{
							var view = new RegFbFragment();
							view.OnTC = () =>
							{
								var intent = new Intent(this, typeof(VallaraWebViewActivity));
								intent.PutExtra("Title", "Terms & Conditions");
								intent.PutExtra("LocalHtmlName", "terms.html");
								this.StartActivity(intent);
							};
							existedView = view;
						}
						break;
				}

				// Tag becomes the mFragments key used by AddRegView. Every step receives the same
				// BindingContext instance, so data entered in an earlier step is visible to later
				// ones.
				if (existedView != null)
				{
					existedView.Tag = step;
					existedView.OnNext = OnNext;
					existedView.ViewModel = this.BindingContext;
				}
			}

			return existedView;
		}

		private void GetKeyboardHeight()
		{
			this.Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener(new ViewTreeObserverOnGlobalLayoutListenerImp(this));
		}

		private class ViewTreeObserverOnGlobalLayoutListenerImp : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
		{
			private RegisterActivity mOwner;
			public ViewTreeObserverOnGlobalLayoutListenerImp(RegisterActivity owner)
			{
				mOwner = owner;
			}

			public void OnGlobalLayout()
			{
				Android.Graphics.Rect boundRect = new Android.Graphics.Rect();
				mOwner.Window.DecorView.GetWindowVisibleDisplayFrame(boundRect);
			}
		}

		/// <summary>
		/// Facebook login copies the profile and token into the shared model, then jumps straight
		/// to REG_FB instead of following the normal step order.
		/// </summary>
		private void onRegFacebook()
		{
			this.LoginWithFacebook((token, firstname, lastname, email) => 
			{
				UserViewModel model = this.BindingContext;

				model.FirstName = firstname;
				model.LastName = lastname;
				model.Email = email;
				model.FBToken = token;

				mCurRegStep = RegStep.REG_FB;
				AddRegView(GetRegView(mCurRegStep));
			});
		}

		/// <summary>
		/// Fragments call this to advance. An invalid step shows an alert and stays put; a valid
		/// one hides its own view before the next step is shown.
		/// </summary>
		private void OnNext(RegBaseFragment regFragment)
		{
			if (regFragment.IsValid)
			{
				regFragment.GetView(this).Visibility = ViewStates.Gone;
				ForwardToNextStep();
			}
			else
				UserDialogs.Instance.Alert("Please check your input");

		}

		/// <summary>
		/// Advancing depends on the declaration order of RegStep, since the step is simply
		/// incremented. Reaching either completed value opens the find activity and finishes this
		/// one, so Back does not return to registration.
		/// </summary>
		private void ForwardToNextStep()
		{
			mCurRegStep++;
			if (mCurRegStep == RegStep.REG_COMPLETED || mCurRegStep == RegStep.REG_COMPLETED_BACK)
			{
                Intent intent = new Intent(this, typeof(VallaraFindActivity));
				this.StartActivity(intent);
				this.Finish();
			}
			else
			{
				AddRegView(GetRegView(mCurRegStep));
			}
		}

		/// <summary>
		/// Fragments created so far, keyed by step. Entries are never removed, so a step that comes
		/// up again reuses its fragment.
		/// </summary>
		private Dictionary<RegStep, RegBaseFragment> mFragments = new Dictionary<RegStep, RegBaseFragment>();

		private RegStep mCurRegStep;

		private RelativeLayout mRegLayout;
		private ScrollView mScrollView;
	}
}
