using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.Payment;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// Pay-by-app parking in one zone: the user's vehicles and cards, the pair chosen for the
    /// session, and the session itself. While a session runs its cost is fetched once a minute.
    /// </summary>
    public class ParkingZoneViewModel : VallaraViewModel
    {
        IPaymentAPIService _paymentAPIService;
        private bool mUpdatingStatus;

        public ZoneModel CurrentSelZone { get; private set; }
        public List<VehicleModel> Vehicles { get; } = new List<VehicleModel>();
        public List<UserCardAccountModel> CreditCards { get; } = new List<UserCardAccountModel>();
        public VehicleModel SelVehicle { get; set; }
        public UserCardAccountModel SelCreditCard { get; set; }

        /// <summary>
        /// The running session, or after a stop the ended one; each change is announced as Amount.
        /// </summary>
        public PayStatueModel PayStatus
        {
            get => mPayStatus;
            private set
            {
                mPayStatus = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
        private PayStatueModel mPayStatus;

        public double Amount => PayStatus?.Amount ?? 0;

        public ParkingZoneViewModel(ZoneModel zone)
        {
            Title = "Zone";
            CurrentSelZone = zone;
            _paymentAPIService = new PaymentAPIService();
        }

        /// <summary>
        /// Loads the zone with its rates together with the user's vehicles and cards. The lists
        /// are replaced only on success.
        /// </summary>
        public override async Task<CmdResult> Init()
        {
            var response = await _paymentAPIService.ZoneInitAsync(CurrentSelZone.ZoneId);
            if (response.Result == Status.Success)
            {
                CurrentSelZone = response.Zones?.FirstOrDefault(z => z.ZoneId == CurrentSelZone.ZoneId) ?? CurrentSelZone;
                Vehicles.Clear();
                Vehicles.AddRange(response.Vehicles);
                CreditCards.Clear();
                CreditCards.AddRange(response.CardAccounts);
            }

            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Reloads the cards only, e.g. after one was added on another screen.
        /// </summary>
        public async Task<CmdResult> GetCreditCard()
        {
            var response = await _paymentAPIService.ZoneInitAsync(CurrentSelZone.ZoneId);
            if (response.Result == Status.Success)
            {
                CreditCards.Clear();
                CreditCards.AddRange(response.CardAccounts);
            }

            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Starts paying for the zone with the selected vehicle and card. The start time is kept in
        /// the preferences, from which the session screen counts the elapsed time.
        /// </summary>
        public async Task<CmdResult> StartSession()
        {
            var response = await _paymentAPIService.PayStartAsync(CurrentSelZone.ZoneId, SelVehicle.VehicleId, SelCreditCard.Id);
            if (response.Result == Status.Success)
            {
                VallaraApp.Instance.PreferenceStorage?.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_USER_PAY_START_TIME);
                PayStatus = response.Status;
                KeepUpdatingStatus();
            }

            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Takes the latest state of this session, or of the first running one when none is held,
        /// and keeps it updated each minute. When the session no longer runs, the updates end.
        /// </summary>
        public async Task<CmdResult> RefreshPayStatus()
        {
            var response = await _paymentAPIService.PayStatusAsync();
            if (response.Result == Status.Success)
            {
                var session = response.ActiveSessions?.FirstOrDefault(s => PayStatus == null || s.UserPayId == PayStatus.UserPayId);
                if (session != null)
                {
                    PayStatus = session;
                    KeepUpdatingStatus();
                }
                else
                {
                    mUpdatingStatus = false;
                }
            }

            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// On success PayStatus holds the ended session with its final cost.
        /// </summary>
        public async Task<CmdResult> StopSession()
        {
            var response = await _paymentAPIService.PayStopAsync(PayStatus.UserPayId);
            if (response.Result == Status.Success)
            {
                mUpdatingStatus = false;
                PayStatus = response.Status;
            }

            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// The loop runs on the caller's (UI) thread, so the screens hear each change there.
        /// </summary>
        private void KeepUpdatingStatus()
        {
            if (mUpdatingStatus)
            {
                return;
            }

            mUpdatingStatus = true;
            _ = UpdateStatusEachMinute();
        }

        private async Task UpdateStatusEachMinute()
        {
            while (mUpdatingStatus)
            {
                await Task.Delay(60000);
                if (mUpdatingStatus)
                {
                    await RefreshPayStatus();
                }
            }
        }
    }
}
