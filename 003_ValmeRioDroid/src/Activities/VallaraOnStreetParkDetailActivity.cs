using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using ValmeRio.Droid.Views;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Details of the street segment stored in SharedData under "CurSelectedSegment", for the time
    /// range in the "TimeIn"/"TimeOut" extras (ticks): status, cost, rate, bays, payment types,
    /// notes and one view per restriction, with Pay for a street in a pay zone and report issue.
    /// </summary>
    [Activity(Label = "Street Parking")]
    public class VallaraOnStreetParkDetailActivity : VallaraBaseActivity<OnStreetStationDetailModel>
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.OnStreetParkDetail);

            InitActivity();

            var segment = (Application as ElbeZaDroidApp).SharedData["CurSelectedSegment"] as VallaraSegmentModel;
            BindingContext = new OnStreetStationDetailModel(segment)
            {
                TimeIn = new DateTime(Intent.GetLongExtra("TimeIn", DateTime.Now.Ticks)),
                TimeOut = new DateTime(Intent.GetLongExtra("TimeOut", DateTime.Now.AddHours(2).Ticks))
            };

            FindViewById<Button>(Resource.Id.btnPay).Click += (sender, e) => PayInZone(BindingContext.GetZoneModel());
            FindViewById<Button>(Resource.Id.btnReportIssue).Click += (sender, e) => ReportIssue();

            // The segment from the search shows at once; the server's detail replaces it when it comes.
            ShowSegment();
            await BindingContext.Init();
            ShowSegment();
        }

        private void ShowSegment()
        {
            var segment = BindingContext.Segment;
            FindViewById<TextView>(Resource.Id.tvName).Text = segment.Desc;
            FindViewById<TextView>(Resource.Id.tvVacancy).Text = $"{segment.Status}: {segment.Vacant} of {segment.NumberOfBays} bays vacant, {segment.Occupied} occupied";
            FindViewById<TextView>(Resource.Id.tvPrice).Text = segment.Cost.HasValue ? segment.Cost.Value.ToString("C2") : "No price available";
            FindViewById<TextView>(Resource.Id.tvRate).Text = segment.Rate;
            FindViewById<TextView>(Resource.Id.tvPayment).Text = segment.PaymentTypes?.Count > 0 ? "Pay by " + string.Join(", ", segment.PaymentTypes) : "No payment needed";
            FindViewById<TextView>(Resource.Id.tvDesc).Text = string.IsNullOrEmpty(segment.NotesHTML) ? string.Empty : Android.Text.Html.FromHtml(segment.NotesHTML).ToString();
            FindViewById(Resource.Id.btnPay).Visibility = segment.ZoneId.HasValue ? ViewStates.Visible : ViewStates.Gone;

            var restrictions = FindViewById<LinearLayout>(Resource.Id.layoutRestriction);
            restrictions.RemoveAllViews();
            foreach (var restriction in segment.Restrictions ?? new System.Collections.Generic.List<RestrictionModel>())
            {
                var view = new RestrictionView(this);
                view.SetRestrictionModel(restriction);
                restrictions.AddView(view);
            }
            FindViewById(Resource.Id.tvNoRestriction).Visibility = restrictions.ChildCount > 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
