/*
 * Shows developer options that write straight to preference storage. A switch, shown on, turns dev
 * mode off and closes the screen when flipped. A spinner lists notification intervals from a
 * string array in minutes, saves the choice as seconds, and opens on the stored value.
 */
using System;

using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ValmeRio.Droid.Activities
{
	[Activity(Label = "Developer Options")]
	public class DevOptActivity : VallaraBaseActivity<ViewModels.VallaraViewModel>
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Set our view from the "main" layout resource
			SetContentView(Resource.Layout.DevOptsActivity);

			// Initialize toolbar
			Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

			// Checked is set before the handler is attached, so this assignment doesn't fire it;
			// any later change stores false and finishes the activity.
			FindViewById<Switch>(Resource.Id.swtDevOpts).Checked = true; // Enable dev mode as we're currently in it.
			FindViewById<Switch>(Resource.Id.swtDevOpts).CheckedChange += (sender, e) =>
			{
				VallaraApp.Instance.PreferenceStorage.SetBooleanValueForKey(false, GlobalConfig.KEY_ENABLE_DEV_MODE);
				Finish();
			};

			var intervals = Resources.GetStringArray(Resource.Array.notification_interval);
			var spn = FindViewById<Spinner>(Resource.Id.spnNotification);
			var adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.notification_interval, Android.Resource.Layout.SimpleSpinnerItem);
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			spn.Adapter = adapter;
			spn.OnItemSelectedListener = new OnItemSelectedListenerImp(this, (pos) =>
			{
				if (pos >= intervals.Length)
					return;

				// Entries are minutes, so "5" stores 300 seconds; an entry that is not a whole
				// number makes int.Parse throw.
				int seconds = int.Parse(intervals[pos]) * 60;
				VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(seconds, GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);
			});

			// Stored seconds are divided by 60 with integer division and matched as text, so 300
			// finds "5"; no match gives -1 and keeps the default selection.
			int resIndex = Array.IndexOf(intervals, (VallaraApp.Instance.PreferenceStorage.GetIntValueForKey(GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL) / 60).ToString());
			if (resIndex >= 0)
				spn.SetSelection(resIndex);
		}

		/// <summary>
		/// Deriving from Java.Lang.Object lets the Android runtime call this C# listener.
		/// </summary>
		class OnItemSelectedListenerImp : Java.Lang.Object, Android.Widget.AdapterView.IOnItemSelectedListener
		{
			DevOptActivity mOwner;
			Action<int> mOnSelected;
			public OnItemSelectedListenerImp(DevOptActivity owner, Action<int> onSelected)
			{
				mOwner = owner;
				mOnSelected = onSelected;
			}

			public void OnItemSelected(AdapterView parent, View view, int position, long id)
			{
				mOnSelected?.Invoke(position);
			}

			public void OnNothingSelected(AdapterView parent)
			{
			}
		}
	}
}
