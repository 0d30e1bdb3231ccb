/*
 * Client for the account actions: sign-in and registration, passwords and e-mail checks, the
 * user's status, transactions and details, profile and home car park changes, and the stored card.
 * Most methods pass an action name and a body to the inherited Send and return its typed reply.
 * GetUserDetailAsync and GetParkingQueryAsync post and parse the text themselves, because their
 * replies are bare models. Bodies are anonymous objects, so renaming a parameter also renames the
 * property it fills.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.User
{
    public class UserAPIService : ActionAPIService, IUserAPIService
    {
        public UserAPIService() : base("user")
        {
        }

        public Task<LoginResponse> LoginAsync(string email, string pwd, string facebookToken)
        {
            // The body always has both a password and a facebookToken property; LoginActivity
            // passes one of them as null.
            return Send<LoginResponse>("login", new { email, password = pwd, facebookToken });
        }

        /// <summary>
        /// The reply carries only the new id and token, so User is built from them and the
        /// details sent.
        /// </summary>
        public async Task<RegisterResponse> RegisterAsync(string firstname, string lastname, string email, string mobile, string pwd,
            int homeCarParkId = -1, string homeCarParkName = null, string fbToken = null)
        {
            var created = await Send<CreateUserResponse>("register", new
            {
                firstName = firstname,
                lastName = lastname,
                email,
                mobile,
                password = pwd,
                homeCarParkId,
                homeCarParkName,
                facebookToken = fbToken
            });
            // Result and ErrMsg are carried over whether or not the call succeeded; User stays
            // unset on failure.
            var response = new RegisterResponse { Result = created.Result, ErrMsg = created.ErrMsg };
            if (created.Result == Status.Success)
            {
                // A homeCarParkId of 0 or less, such as the default -1, becomes null in this local
                // model, although the request above sent the value as given.
                response.User = new UserModel
                {
                    UserId = created.UserId,
                    Token = created.Token,
                    FirstName = firstname,
                    LastName = lastname,
                    UserEmail = email,
                    PhoneNum = mobile,
                    HomeCarParkId = homeCarParkId > 0 ? homeCarParkId : (int?)null,
                    HomeCarParkName = homeCarParkName,
                    FacebookToken = fbToken
                };
            }

            return response;
        }

        public Task<VallaraApiResonse> UpdatePasswordAsync(string curPwd, string newPwd)
        {
            return Send<VallaraApiResonse>("password", new { currentPassword = curPwd, newPassword = newPwd });
        }

        public Task<VallaraApiResonse> ForgotPasswordAsync(string email)
        {
            return Send<VallaraApiResonse>("forgotpassword", new { email });
        }

        public Task<VallaraApiResonse> VerifyEmailAsync(string email)
        {
            return Send<VallaraApiResonse>("verifyemail", new { email });
        }

        public Task<UserStatusResponse> GetCurUserStatusAsync()
        {
            // Status, transactions, resend, card lookup and card deletion send no body and pass
            // null to Send.
            return Send<UserStatusResponse>("status", null);
        }

        public Task<TransactionResponse> GetTransactionAsync()
        {
            return Send<TransactionResponse>("transactions", null);
        }

        /// <summary>
        /// The user comes back bare, not in a response wrapper, so any failure gives null.
        /// </summary>
        public async Task<UserModel> GetUserDetailAsync(int userId)
        {
            // The try below covers only the parsing; the awaited Post runs before it.
            string json = await Post(Url("detail"), new { userId });

            try
            {
                return JsonConvert.DeserializeObject<UserModel>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Task<VallaraApiResonse> UpdateAsync(string firstname, string lastname, string phoneNo, int homeCarParkId = -1)
        {
            // Unlike in RegisterAsync, the default -1 home car park id is sent unchanged, and no
            // local model is updated.
            return Send<VallaraApiResonse>("update", new { firstName = firstname, lastName = lastname, phoneNo, homeCarParkId });
        }

        public Task<VallaraApiResonse> ChangeCarParkAsync(CarParkModel carPark)
        {
            // Only the car park's id is sent; a null carPark throws a NullReferenceException
            // before any request is made.
            return Send<VallaraApiResonse>("changecarpark", new { carParkId = carPark.CarParkId });
        }

        public Task<CreateUserResponse> CreateAsync(string email, string pwd)
        {
            return Send<CreateUserResponse>("create", new { email, password = pwd });
        }

        public Task<VallaraApiResonse> ResendAsync()
        {
            return Send<VallaraApiResonse>("resend", null);
        }

        public Task<VallaraGetCardResponse> GetCardAsync()
        {
            return Send<VallaraGetCardResponse>("card", null);
        }

        public Task<VallaraGenCardTokenResponse> GenerateCardTokenAsync()
        {
            return Send<VallaraGenCardTokenResponse>("cardtoken", null);
        }

        public Task<VallaraApiResonse> AddCardAsync(string promiseToken)
        {
            return Send<VallaraApiResonse>("addcard", new { promiseToken });
        }

        public Task<VallaraApiResonse> DeleteCardAsync()
        {
            return Send<VallaraApiResonse>("deletecard", null);
        }

        /// <summary>
        /// ParkingQueryModel is not a response wrapper, so a failed call is turned into a Failure
        /// model here; it is never null.
        /// </summary>
        public async Task<ParkingQueryModel> GetParkingQueryAsync()
        {
            string json = await Post(Url("parkingquery"), null);

            try
            {
                return JsonConvert.DeserializeObject<ParkingQueryModel>(json);
            }
            catch (Exception e)
            {
                // The exception's message becomes ErrMsg, so callers can handle this like any
                // failed reply by checking Result.
                return new ParkingQueryModel { Result = Status.Failure, ErrMsg = e.Message };
            }
        }
    }
}
