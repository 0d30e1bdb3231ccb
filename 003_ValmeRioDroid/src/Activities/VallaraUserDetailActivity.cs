/*
 * Shows the current user's first name, last name and mobile number, and opens an edit screen when
 * one of four rows, password included, is tapped. The fields are filled on every resume, and again
 * when the edit screen returns Ok for this screen's request code.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ValmeRio.Models;
using ValmeRio.ViewModels;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValmeRio.Droid.Activities
{
	[Activity(Label = "User Details")]
	public class VallaraUserDetailActivity : VallaraBaseActivity<UserViewModel>
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.UserDetail_layout);

			// Initialize toolbar
			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

			FindViewById<View>(Resource.Id.layoutFirstName).Click += OnViewTapped;
			FindViewById<View>(Resource.Id.layoutLastName).Click += OnViewTapped;
			FindViewById<View>(Resource.Id.layoutMobile).Click += OnViewTapped;
			FindViewById<View>(Resource.Id.layoutPwd).Click += OnViewTapped;
		}

		protected override void OnResume()
		{
			UpdateUserDetailUI();
			base.OnResume();
		}

		void OnViewTapped(object sender, EventArgs e)
		{
			View view = sender as View;
			Intent i = new Intent(this, typeof(EditUserDetailActivity));
			// The tapped row's Tag is sent as the field to edit, so every row must carry a Tag.
			i.PutExtra("EditField", view.Tag.ToString());

			// Launch the activity expecting an answer
			StartActivityForResult(i, EDIT_REQ_CODE);
		}

		/// <summary>
		/// Request code sent with each edit launch; other codes or non-Ok results leave the UI
		/// unchanged.
		/// </summary>
		static int EDIT_REQ_CODE;
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (EDIT_REQ_CODE == requestCode && Result.Ok == resultCode)
			{
				UpdateUserDetailUI();
			}
		}


		// Update the UI
		void UpdateUserDetailUI()
		{
			// A null user clears the three text views; the password row shows no value here.
			UserModel user = VallaraApp.Instance.CurrentUser;
			FindViewById<TextView>(Resource.Id.tvFirstName).Text = user?.FirstName;
			FindViewById<TextView>(Resource.Id.tvLastName).Text = user?.LastName;
			FindViewById<TextView>(Resource.Id.tvMobile).Text = user?.PhoneNum;
		}
	}
}
