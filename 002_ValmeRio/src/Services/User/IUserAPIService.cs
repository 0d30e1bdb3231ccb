/*
 * Declares async account calls: logging in by email and password or Facebook token, registering,
 * changing or resetting a password, verifying an email, and reading status, transactions or user
 * details. It also covers updating the profile or home car park and creating a user. For the
 * stored card, it can fetch it, generate a token, add it with a promise token, delete it, and
 * query parking.
 */
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.User
{
    public interface IUserAPIService
    {
        Task<LoginResponse> LoginAsync(string email, string pwd, string facebookToken);
        /// <summary>
        /// Omitted optional arguments become -1 and null at the call site, taken from this
        /// interface's declaration whatever an implementation declares.
        /// </summary>
        Task<RegisterResponse> RegisterAsync(string firstname, string lastname, string email, string mobile, string pwd,
            int homeCarParkId = -1, string homeCarParkName = null, string fbToken = null);
        Task<VallaraApiResonse> UpdatePasswordAsync(string curPwd, string newPwd);
        Task<VallaraApiResonse> ForgotPasswordAsync(string email);
        Task<VallaraApiResonse> VerifyEmailAsync(string email);
        Task<UserStatusResponse> GetCurUserStatusAsync();
        Task<TransactionResponse> GetTransactionAsync();
        Task<UserModel> GetUserDetailAsync(int userId);
        Task<VallaraApiResonse> UpdateAsync(string firstname, string lastname, string phoneNo, int homeCarParkId = -1);
        Task<VallaraApiResonse> ChangeCarParkAsync(CarParkModel carPark);
        Task<CreateUserResponse> CreateAsync(string email, string pwd);
        Task<VallaraApiResonse> ResendAsync();
        Task<VallaraGetCardResponse> GetCardAsync();
        Task<VallaraGenCardTokenResponse> GenerateCardTokenAsync();
        Task<VallaraApiResonse> AddCardAsync(string promiseToken);
        Task<VallaraApiResonse> DeleteCardAsync();
        Task<ParkingQueryModel> GetParkingQueryAsync();
    }
}
