using System;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.User
{
    public class UserAPIService : APIBaseService, IUserAPIService
    {
        static string Url(string action) => $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/user/{action}";

        public async Task<LoginResponse> LoginAsync(string email, string pwd, string facebookToken)
        {
            string json = await Post(Url("login"), new { email, password = pwd, facebookToken });

            return DeserializeResponse<LoginResponse>(json);
        }

        /// <summary>
        /// The reply carries only the new id and token, so User is built from them and the
        /// details sent.
        /// </summary>
        public async Task<RegisterResponse> RegisterAsync(string firstname, string lastname, string email, string mobile, string pwd,
            int homeCarParkId = -1, string homeCarParkName = null, string fbToken = null)
        {
            string json = await Post(Url("register"), new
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

            var created = DeserializeResponse<CreateUserResponse>(json);
            var response = new RegisterResponse { Result = created.Result, ErrMsg = created.ErrMsg };
            if (created.Result == Status.Success)
            {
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

        public async Task<VallaraApiResonse> UpdatePasswordAsync(string curPwd, string newPwd)
        {
            string json = await Post(Url("password"), new { currentPassword = curPwd, newPassword = newPwd });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> ForgotPasswordAsync(string email)
        {
            string json = await Post(Url("forgotpassword"), new { email });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> VerifyEmailAsync(string email)
        {
            string json = await Post(Url("verifyemail"), new { email });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<UserStatusResponse> GetCurUserStatusAsync()
        {
            string json = await Post(Url("status"), null);

            return DeserializeResponse<UserStatusResponse>(json);
        }

        public async Task<TransactionResponse> GetTransactionAsync()
        {
            string json = await Post(Url("transactions"), null);

            return DeserializeResponse<TransactionResponse>(json);
        }

        /// <summary>
        /// The user comes back bare, not in a response wrapper, so any failure gives null.
        /// </summary>
        public async Task<UserModel> GetUserDetailAsync(int userId)
        {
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

        public async Task<VallaraApiResonse> UpdateAsync(string firstname, string lastname, string phoneNo, int homeCarParkId = -1)
        {
            string json = await Post(Url("update"), new { firstName = firstname, lastName = lastname, phoneNo, homeCarParkId });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> ChangeCarParkAsync(CarParkModel carPark)
        {
            string json = await Post(Url("changecarpark"), new { carParkId = carPark.CarParkId });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<CreateUserResponse> CreateAsync(string email, string pwd)
        {
            string json = await Post(Url("create"), new { email, password = pwd });

            return DeserializeResponse<CreateUserResponse>(json);
        }

        public async Task<VallaraApiResonse> ResendAsync()
        {
            string json = await Post(Url("resend"), null);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraGetCardResponse> GetCardAsync()
        {
            string json = await Post(Url("card"), null);

            return DeserializeResponse<VallaraGetCardResponse>(json);
        }

        public async Task<VallaraGenCardTokenResponse> GenerateCardTokenAsync()
        {
            string json = await Post(Url("cardtoken"), null);

            return DeserializeResponse<VallaraGenCardTokenResponse>(json);
        }

        public async Task<VallaraApiResonse> AddCardAsync(string promiseToken)
        {
            string json = await Post(Url("addcard"), new { promiseToken });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> DeleteCardAsync()
        {
            string json = await Post(Url("deletecard"), null);

            return DeserializeResponse<VallaraApiResonse>(json);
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
                return new ParkingQueryModel { Result = Status.Failure, ErrMsg = e.Message };
            }
        }
    }
}
