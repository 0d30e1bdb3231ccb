/*
 * Manages the user's saved payment card through the user and payment API services. Adding a card
 * is a three-step chain. GetCardToken stores an environment flag and a card token in fields,
 * CreateAccount passes them to the payment service to create an account, and the returned account
 * id is then registered with the user service. Card changes only after the server accepts an add
 * or a delete, and GetCard reads the server copy without touching Card.
 */
using System;
using System.Threading.Tasks;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.Payment;
using ValmeRio.Services.User;

namespace ValmeRio.ViewModels
{
    public class BillViewModel : VallaraViewModel
    {
        public CreditCardModel Card { get; private set; }

        /// <summary>
        /// Set by GetCardToken and read by CreateAccount, so a token must be fetched before an
        /// account is created.
        /// </summary>
        private bool mIsLiveEnv;
        private string mCardToken;
        IUserAPIService _userAPIService;
        IPaymentAPIService _paymentAPIService;

        public BillViewModel()
        {
            Title = "Payment Options";
            _userAPIService = new UserAPIService();
            _paymentAPIService = new PaymentAPIService();
        }

        public async Task<CmdResult> AddCard(CreditCardModel card)
        {
            var result = await GetCardToken();
            if (result.Result != Status.Success)
            {
                return new CmdResult { Result = Status.Failure, Message = "Error getting token. Please try again." };
            }

            var accountId = await CreateAccount(card);
            if (string.IsNullOrEmpty(accountId))
            {
                return new CmdResult { Result = Status.Failure, Message = "Credit card registration failed. Please check your details." };
            }

            var resp = await _userAPIService.AddCardAsync(accountId);
            if (resp.Result == Status.Success)
            {
                // Card is replaced only when the server accepts the card. On failure it keeps its
                // previous value, and the server's error message is returned.
                Card = card;
            }

            return new CmdResult { Result = resp.Result, Message = resp.ErrMsg };
        }

        public async Task<CreditCardModel> GetCard()
        {
            CreditCardModel model = null;
            var resp = await _userAPIService.GetCardAsync();
            // Returns null both when the call fails and when the user has no card. The model
            // carries only the card number and expiry.
            if (resp.Result == Status.Success && resp.HasCard)
            {
                model = new CreditCardModel { CardNumber = resp.CardNum, ExpiryMonth = resp.ExpMonth, ExpiryYear = resp.ExpYear };
            }

            return model;
        }

        public async Task<CmdResult> DeleteCard()
        {
            var resp = await _userAPIService.DeleteCardAsync();
            if (resp.Result == Status.Success)
            {
                Card = null;
            }
            return new CmdResult { Result = resp.Result, Message = resp.ErrMsg };
        }

        private async Task<string> CreateAccount(CreditCardModel card)
        {
            var accounts = await _paymentAPIService.CreateAccountAsync(mIsLiveEnv, mCardToken, card);
            if (accounts != null)
            {
                // A null response yields null, which AddCard reports as a registration failure.
                return accounts.PromisePayId;
            }

            return null;
        }

        private async Task<CmdResult> GetCardToken()
        {
            var resp = await _userAPIService.GenerateCardTokenAsync();
            if (resp.Result == Status.Success)
            {
                mIsLiveEnv = resp.IsLiveEnv;
                mCardToken = resp.CardToken;
            }

            return new CmdResult { Result = resp.Result, Message = resp.ErrMsg };
        }
    }
}
