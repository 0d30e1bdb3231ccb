/*
 * Holds the form fields for the account screens and runs account actions through the user API
 * service. Each action awaits the service and wraps its status and error message in a CmdResult.
 * On success, most actions copy the returned data into VallaraApp.Instance.CurrentUser and into
 * UserModel records in the local Realm database. Each stored record has an Activated flag: login
 * and register leave it on one user, logout clears it, and GetCurrentActivatedUser reads it back.
 * Several methods read CurrentUser, so it must already be set when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Realms;
using Realms.Sync;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.User;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// View model for the signed-in user's account; server calls go through the user API service
    /// and successful results are mirrored into the local Realm database and
    /// VallaraApp.Instance.CurrentUser.
    /// </summary>
    public class UserViewModel : VallaraViewModel
    {
        /// <summary>
        /// Created in the constructor and used for every server call in this class.
        /// </summary>
        IUserAPIService _userAPIService;
        public int UserId { get; set; }
        /// <summary>
        /// FirstName, LastName, Email, PhoneNum and Password hold form input. Register sends all
        /// five, CreateNewUser sends Email and Password, and the parameterless UpdateDetail sends
        /// the two name fields and PhoneNum.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }

        public string FBToken { get; set; }

        public string Password { get; set; }

        public string CarRego { get; set; }

        public string PhoneNum { get; set; }

        public string CardHolderName { get; set; }

        public string CardNum { get; set; }

        public int CardExpiryYear { get; set; }

        public int CardExpiryMonth { get; set; }

        public string CCV { get; set; }

        public UserViewModel()
        {
            _userAPIService = new UserAPIService();
        }

        /// <summary>
        /// The number must start with 61, +61 or 0, followed by a 4 and exactly eight digits.
        /// Spaces are not removed first, so "0412345678" and "+61412345678" pass but "0412 345 678"
        /// fails. A null or empty value returns false.
        /// </summary>
        public static bool VerifyPhoneNumber(string phone)
        {
            if(string.IsNullOrEmpty(phone)) return false;

            string regex = @"^(?:\+?61|0)4[0-9]{8}$";

            return Regex.IsMatch(phone, regex);
        }

        /// <summary>
        /// Spaces are removed first. The number must then be a 4 followed by 12 or 15 more digits,
        /// or 51 to 55 followed by 14 digits. For example, "4111 1111 1111 1111" becomes 16 digits
        /// starting with 4 and passes. Only this digit pattern is checked, and a null argument
        /// throws on Replace.
        /// </summary>
        public bool VerifyCreditCardNumber(string cardNo)
        {
            cardNo = cardNo.Replace(" ", "");

            string regex = @"^(?:4[0-9]{12}(?:[0-9]{3})?|5[1-5][0-9]{14})$";

            return Regex.IsMatch(cardNo, regex);
        }

        public static bool VerifyEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) return false;

            string regex = "^(([^<>()\\[\\]\\.,;:\\s@\"]+(\\.[^<>()\\[\\]\\.,;:\\s@\"]+)*)|(\".+\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-Z]{2,}))$";

            return Regex.IsMatch(email, regex);
        }

        public async Task<CmdResult> IsEmailTaken(string email)
        {
            VallaraApiResonse response = await _userAPIService.VerifyEmailAsync(email);

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        public async Task<CmdResult> ResendLink()
        {
            var response = await _userAPIService.ResendAsync();

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// On success, CurrentUser is replaced by a model that holds only the id, email and token.
        /// The matching local record is then inserted or updated with Activated set, and records of
        /// other users are left unchanged. On failure nothing local changes, and the service's
        /// message is returned.
        /// </summary>
        public async Task<CmdResult> CreateNewUser()
        {
            CreateUserResponse response = await _userAPIService.CreateAsync(Email, Password);

            if (response.Result == Status.Success)
            {
                VallaraApp.Instance.CurrentUser = new UserModel()
                {
                    UserId = response.UserId,
                    UserEmail = Email,
                    Token = response.Token
                };

                UserId = response.UserId;

                //save to local db
                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                UserModel localUser = realm.All<UserModel>().Where(u => u.UserId == response.UserId).FirstOrDefault();

                if (localUser == null)
                {
                    localUser = new UserModel()
                    {
                        UserId = response.UserId,
                        Token = response.Token,
                        UserEmail = Email,
                        Activated = true
                    };

                    realm.Write(() =>
                    {
                        realm.Add(localUser);
                    });
                }
                else
                {
                    // localUser is a managed Realm object, so its property changes are stored only
                    // when they are made inside Write.
                    realm.Write(() =>
                       {
                           localUser.UserEmail = Email;
                           localUser.Token = response.Token;
                           localUser.Activated = true;
                           localUser.Updated = true;
                       });
                }
            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Without a data connection, this returns a fixed failure message and never calls the
        /// server. CurrentUser is set before anything else, because GetUserDetail and
        /// GetCurUserStatus both read it. The returned CmdResult reflects only the login call, not
        /// the fetches that follow it.
        /// </summary>
        public async Task<CmdResult> Login(string email, string pwd, string fbtoken)
        {
            if (!VallaraApp.Instance.HasDataConnection)
            {
                return new CmdResult() { Result = Status.Failure, Message = "No internet connection" };
            }
            LoginResponse result = await _userAPIService.LoginAsync(email, pwd, fbtoken);

            if (result.Result == Status.Success)
            {
                //save current user
                UserModel loggedInUser = new UserModel()
                {
                    UserId = result.UserId,
                    Token = result.Token,
                    FacebookToken = fbtoken,
                    UserEmail = email,
                    Activated = true
                };

                VallaraApp.Instance.CurrentUser = loggedInUser;

                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                //deactivate all users
                var users = realm.All<UserModel>().ToList();

                if (users != null)
                {
                    users.ForEach(user =>
                    {
                        realm.Write(() =>
                        {
                            user.Activated = (user.UserId == result.UserId);
                        });
                    });
                }

                //if current user with the user id is not existing, save it as new user.
                if (users?.FirstOrDefault(u => u.UserId == result.UserId) == null)
                {
                    //insert new user
                    realm.Write(() =>
                    {
                        // Reached only when no stored record matched the id, so after the loop
                        // above has cleared the others, this new record is the only active one.
                        realm.Add(new UserModel()
                        {
                            UserId = result.UserId,
                            Token = result.Token,
                            FacebookToken = fbtoken,
                            UserEmail = email,
                            Activated = true
                        });
                    });
                }

                // The result is ignored, so a failed detail fetch still leaves the login reported
                // as successful.
                await GetUserDetail(result.UserId); //fetch user details from server

                // GetCurUserStatus already stores the status when it succeeds. This assignment
                // also sets CurUserStatus to null when the status call fails.
                VallaraApp.Instance.CurUserStatus = await GetCurUserStatus();
            }

            return new CmdResult() { Result = result.Result, Message = result.ErrMsg };
        }

        /// <summary>
        /// Does nothing when no user is signed in. The stored record is looked up by
        /// CurrentUser.UserId before CurrentUser is cleared, because clearing it first would lose
        /// the id. The record stays in the database with Activated set to false.
        /// </summary>
        public static void Logout()
        {
            // just logout
            if (VallaraApp.Instance.CurrentUser == null)
                return;

            Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            UserModel activedUser = realm.All<UserModel>().Where(user => user.UserId == VallaraApp.Instance.CurrentUser.UserId).FirstOrDefault();

            if (activedUser != null)
            {
                realm.Write(() =>
                {
                    activedUser.Activated = false;
                });
            }

            VallaraApp.Instance.CurrentUser = null;
        }

        public static void Delete()
        {
        }

        public async Task<CmdResult> ForgotPwd(string email)
        {
            VallaraApiResonse response = await _userAPIService.ForgotPasswordAsync(email);

            return new CmdResult() {Result = response.Result, Message = response.ErrMsg};
        }

        /// <summary>
        /// The defaults of -1 and null are passed to the service unchanged. On success, CurrentUser
        /// becomes the server's user object, and every stored record is deactivated in one
        /// transaction. The user's record is then inserted or refreshed, with Activated and Updated
        /// set.
        /// </summary>
        public async Task<CmdResult> Register(int homeCarParkId=-1, string homeCarParkName=null, string fbToken=null)
        {
            RegisterResponse response = await _userAPIService.RegisterAsync(FirstName, LastName, Email, PhoneNum, Password, homeCarParkId, homeCarParkName, fbToken);

            if(response.Result == Status.Success)
            {
                VallaraApp.Instance.CurrentUser = response.User;

                //save to local db
                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                var users = realm.All<UserModel>().ToList();
                
                //deactivate all users
                realm.Write(() =>
                {
                    users?.ForEach(user =>
                    {
                        user.Activated = false;
                    });
                });

                // Searches the list loaded before deactivation. Its entries are managed Realm
                // objects, so the record found here can be edited in the next write.
                UserModel saveduser = users?.Where(user => user.UserId == response.User.UserId).FirstOrDefault();

                if (saveduser == null)
                {
                    realm.Write(() =>
                    {
                        realm.Add(new UserModel()
                        {
                            UserId = response.User.UserId,
                            FirstName = response.User.FirstName,
                            LastName = response.User.LastName,
                            UserEmail = response.User.UserEmail,
                            PhoneNum = response.User.PhoneNum,
                            Token = response.User.Token,
                            HomeCarParkId = response.User.HomeCarParkId,
                            HomeCarParkName = response.User.HomeCarParkName,
                            FacebookToken = response.User.FacebookToken,
                            Activated = true,
                            Updated = true
                        });
                    });
                }
                else
                {
                    realm.Write(() =>
                    {
                        saveduser.FirstName = response.User.FirstName;
                        saveduser.LastName = response.User.LastName;
                        saveduser.UserEmail = response.User.UserEmail;
                        saveduser.PhoneNum = response.User.PhoneNum;
                        saveduser.Token = response.User.Token;
                        saveduser.FacebookToken = response.User.FacebookToken;
                        saveduser.Activated = true;
                        saveduser.Updated = true;
                    });
                }
            }

            return new CmdResult() {Result = response.Result, Message = response.ErrMsg };
        } 

        public async Task<CmdResult> UpdatePwd(string curPwd, string newPwd)
        {
            VallaraApiResonse response = await _userAPIService.UpdatePasswordAsync(curPwd, newPwd);

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }        

        /// <summary>
        /// Returns Success when the service returns a detail object. It returns Failure with no
        /// message when the service returns null. CurrentUser must already be set, because its
        /// name, phone, car park and account type are overwritten. The stored record is matched by
        /// the returned UserId rather than by the userId argument. That record also receives the
        /// email and Facebook token, which CurrentUser does not.
        /// </summary>
        public async Task<CmdResult> GetUserDetail(int userId)
        {
            var result = await _userAPIService.GetUserDetailAsync(userId);

            if (result != null)
            {
                VallaraApp.Instance.CurrentUser.FirstName = result.FirstName;
                VallaraApp.Instance.CurrentUser.LastName = result.LastName;
                VallaraApp.Instance.CurrentUser.PhoneNum = result.PhoneNum;
                VallaraApp.Instance.CurrentUser.HomeCarParkId = result.HomeCarParkId;
                VallaraApp.Instance.CurrentUser.HomeCarParkName = result.HomeCarParkName;
                VallaraApp.Instance.CurrentUser.AccountType = result.AccountType;

                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                UserModel user = realm.All<UserModel>().Where(u => u.UserId == result.UserId).FirstOrDefault();

                if (user != null)
                {
                    realm.Write(() =>
                    {
                        user.UserEmail = result.UserEmail;
                        user.FirstName = result.FirstName;
                        user.LastName = result.LastName;
                        user.PhoneNum = result.PhoneNum;
                        user.HomeCarParkId = result.HomeCarParkId;
                        user.HomeCarParkName = result.HomeCarParkName;
                        user.AccountType = result.AccountType;
                        user.FacebookToken = result.FacebookToken;
                        user.Updated = true;
                    });
                }
            }

            return new CmdResult() { Result = (result != null) ? Status.Success : Status.Failure };
        }

        /// <summary>
        /// Choosing the current home car park returns Failure without calling the server. The
        /// message depends on whether CurUserStatus.AccessType equals "rejected", ignoring case. A
        /// missing status or access type compares as unequal and gives the request-sent message.
        /// </summary>
        public async Task<CmdResult> ChangeCarPark(CarParkModel carPark)
        {
            VallaraApiResonse response;
            
            if (carPark.CarParkId == VallaraApp.Instance.CurrentUser.HomeCarParkId)
            {
                CmdResult result = new CmdResult() { Result = Status.Failure };

                if(string.Compare(VallaraApp.Instance.CurUserStatus?.AccessType, "rejected", true) == 0)
                {
                    result.Message = "Your request has been rejected. Please contact the administrator";
                }
                else
                {
                    result.Message = "Your request has been sent. Please wait for response or contact the administrator";
                }

                return result;
            }

            response = await _userAPIService.ChangeCarParkAsync(carPark);

            // On success, the new home car park is written to CurrentUser and, if it exists, to
            // the stored record. On failure neither one changes.
            if (response.Result == Status.Success)
            {
                VallaraApp.Instance.CurrentUser.HomeCarParkId = carPark.CarParkId;
                VallaraApp.Instance.CurrentUser.HomeCarParkName = carPark.Name;

                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                UserModel user = realm.All<UserModel>().Where(u => u.UserId == VallaraApp.Instance.CurrentUser.UserId).FirstOrDefault();
                
                if(user != null)
                {
                    realm.Write(() =>
                    {
                        user.HomeCarParkId = carPark.CarParkId;
                        user.HomeCarParkName = carPark.Name;
                    });
                }

            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg};
        }

        /// <summary>
        /// Uses the view-model fields and leaves homeCarParkId at -1, so the home car park does not
        /// change locally.
        /// </summary>
        public async Task<CmdResult> UpdateDetail()
        {
            return await UpdateDetail(UserId, FirstName, LastName, PhoneNum);
        }

        /// <summary>
        /// A homeCarParkId of -1 means no car park change. It is still sent to UpdateAsync but is
        /// then skipped for CurrentUser and the stored record. userId only selects the local
        /// record. If no record matches, the server update still stands, but CurrentUser is left as
        /// it was.
        /// </summary>
        public async Task<CmdResult> UpdateDetail(int userId, string firstname, string lastname, string phoneNo, int homeCarParkId = -1)
        {
            VallaraApiResonse response = await _userAPIService.UpdateAsync(firstname, lastname, phoneNo, homeCarParkId);

            if (response.Result == Status.Success)
            {
                Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);

                UserModel localUser = realm.All<UserModel>().Where(u => u.UserId == userId).FirstOrDefault();

                if(localUser != null)
                {
                    VallaraApp.Instance.CurrentUser.FirstName = firstname;
                    VallaraApp.Instance.CurrentUser.LastName = lastname;
                    VallaraApp.Instance.CurrentUser.PhoneNum = phoneNo;
                    if (-1 != homeCarParkId) VallaraApp.Instance.CurrentUser.HomeCarParkId = homeCarParkId;

                    realm.Write(() =>
                    {
                        localUser.FirstName = firstname;
                        localUser.LastName = lastname;
                        localUser.PhoneNum = phoneNo;
                        if (-1 != homeCarParkId) localUser.HomeCarParkId = homeCarParkId;
                    });
                }
            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg};
        }
        /// <summary>
        /// Returns null on failure and leaves CurUserStatus and the stored preferences unchanged.
        /// On success it takes the user id from CurrentUser, so CurrentUser must already be set.
        /// </summary>
        public async Task<UserStatusModel> GetCurUserStatus()
        {
            UserStatusResponse response = await _userAPIService.GetCurUserStatusAsync();

            UserStatusModel userStatus = null;
            if (response.Result == Status.Success)
            {
                UserModel curUser = VallaraApp.Instance.CurrentUser;

                userStatus = new UserStatusModel()
                {
                    UserId = curUser.UserId,

                    AccountType = response.AccountType,
                    EmailConfirmed = response.EmailConfirmed,
                    AccessType = response.AccessType,
                    CarParkId = response.CarParkId ?? 0,
                    CarParkName = response.CarParkName,
                    InCarpark = response.InCarpark,
                    IsNested = response.IsNested,
                    EntryTime = response.EntryTime,
                    EntryTimeUTC = response.EntryTimeUTC,
                    ServerTimeUTC = response.ServerTimeUTC,
                    SecondsInCarPark = response.SecondsInCarPark,
                    HomeCarParkId = response.HomeCarParkId,
                    HomeCarParkName = response.HomeCarParkName,
                    CasualAccess = response.CasualAccess,
                    HasCard = response.HasCard,
                    Amount = response.Amount,
                    Lanes = new List<LaneModel>()
                };

                // Lanes is always a new list, empty when the response has none, so callers can
                // enumerate it without a null check.
                if (response.Lanes != null)
                {
                    userStatus.Lanes.AddRange(response.Lanes);
                }

                VallaraApp.Instance.CurUserStatus = userStatus;

                //current user in carpark status
                VallaraApp.Instance.PreferenceStorage.SetBooleanValueForKey(userStatus.InCarpark, GlobalConfig.KEY_USER_IN_CARPARK);
                // The stored car park id is -1 unless the user is inside a car park. For example,
                // InCarpark false with CarParkId 7 stores -1. A null response CarParkId while
                // inside stores 0.
                VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(userStatus.InCarpark ? userStatus.CarParkId : -1, GlobalConfig.KEY_USER_IN_CARPARK_ID);
            }

            return userStatus;
        }

        /// <summary>
        /// Takes the first stored record with Activated set and returns a new unmanaged copy of it.
        /// Callers can read or change the copy without a Realm transaction, but those changes never
        /// reach the database. Returns null when no record is active.
        /// </summary>
        public static UserModel GetCurrentActivatedUser()
        {
            Realm realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            UserModel localUser = realm.All<UserModel>().Where(u => u.Activated == true).FirstOrDefault();

            return (localUser != null) ? new UserModel() {
                UserId = localUser.UserId,
                UserEmail = localUser.UserEmail,
                Token = localUser.Token,
                FacebookToken = localUser.FacebookToken,
                AccountType = localUser.AccountType,
                FirstName = localUser.FirstName,
                LastName = localUser.LastName,
                PhoneNum = localUser.PhoneNum,
                HomeCarParkId = localUser.HomeCarParkId,
                HomeCarParkName = localUser.HomeCarParkName,
                Activated = localUser.Activated,
                Updated = localUser.Updated                
            } : localUser;
        }
    }
}
