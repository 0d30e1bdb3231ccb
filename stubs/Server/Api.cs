// Replacement for the ValmeRio backend: the endpoints of stubs/Server, each computed from the request and State.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using static ValmeRio.Server.State;

namespace ValmeRio.Server
{
    /// <summary>
    /// One request: its JSON body, the user its UserID/AuthenticationToken headers name (or null),
    /// the caller's IP and the server's base URL.
    /// </summary>
    public class Call
    {
        public JObject Body;
        public Account User;
        public string Ip, BaseUrl;

        public string Str(string key) => (string)Body[key];
    }

    /// <summary>
    /// Ends a call with {"result": Result, "message": Message} and the given HTTP status.
    /// </summary>
    public class Fail : Exception
    {
        public string Result;
        public int Code;

        public Fail(string message, string result = "Failure", int code = 200) : base(message)
        {
            Result = result;
            Code = code;
        }
    }

    public static class Api
    {
        const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";
        static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        public static JObject Reply(object payload)
        {
            var jo = payload as JObject ?? JObject.FromObject(payload, Json);
            jo["result"] = "Success";
            return jo;
        }

        static JObject Msg(string message) => new JObject { ["message"] = message };

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// POST handlers by path below the API version; Auth marks those that need a signed-in user.
        /// </summary>
        public static readonly Dictionary<string, (bool Auth, Func<State, Call, object> Run)> Posts = new Dictionary<string, (bool, Func<State, Call, object>)>
        {
            ["user/create"] = (false, (s, c) =>
            {
                var a = NewAccount(s, c, c.Str("email"), c.Str("password"), false);
                return new CreateUserResponse { UserId = a.UserId, Token = SignIn(a) };
            }),
            ["user/verifyemail"] = (false, (s, c) =>
            {
                CheckEmailFree(s, c.Str("email"));
                return Msg("This email address is available.");
            }),
            ["user/register"] = (false, Register),
            ["user/login"] = (false, (s, c) =>
            {
                string fb = c.Str("facebookToken");
                var a = !string.IsNullOrEmpty(fb)
                    ? s.Accounts.FirstOrDefault(x => x.FacebookToken == fb) ?? throw new Fail("No account is linked to this Facebook login.")
                    : s.Accounts.FirstOrDefault(x => Same(x.Email, c.Str("email")) && x.Password != null && x.Password == c.Str("password")) ?? throw new Fail("Invalid email or password.");
                return new LoginResponse { UserId = a.UserId, Token = SignIn(a) };
            }),
            ["user/detail"] = (true, (s, c) =>
            {
                var a = c.User;
                if ((int?)c.Body["userId"] != a.UserId)
                {
                    throw new Fail("Not allowed.", code: 403);
                }
                return new UserModel
                {
                    UserId = a.UserId, UserEmail = a.Email, FacebookToken = a.FacebookToken,
                    FirstName = a.FirstName, LastName = a.LastName, PhoneNum = a.Phone,
                    HomeCarParkId = a.HomeCarParkId, HomeCarParkName = ById(s, a.HomeCarParkId)?.Name
                };
            }),
            ["user/status"] = (true, UserStatus),
            ["user/update"] = (true, (s, c) =>
            {
                var a = c.User;
                if (string.IsNullOrWhiteSpace(c.Str("firstName")) || string.IsNullOrWhiteSpace(c.Str("lastName")))
                {
                    throw new Fail("Please enter your first and last name.");
                }
                a.FirstName = c.Str("firstName");
                a.LastName = c.Str("lastName");
                a.Phone = c.Str("phoneNo");
                int home = (int?)c.Body["homeCarParkId"] ?? -1;
                if (home != -1)
                {
                    SetHome(s, a, home);
                }
                return Msg("Your details have been updated.");
            }),
            ["user/changecarpark"] = (true, (s, c) =>
            {
                var a = c.User;
                SetHome(s, a, (int?)c.Body["carParkId"] ?? 0);
                return Msg(a.AccessStatus == "Approved" ? "Your access has been approved." : "Your request has been sent. Please wait for a response.");
            }),
            ["user/password"] = (true, (s, c) =>
            {
                var a = c.User;
                if (a.Password != c.Str("currentPassword"))
                {
                    throw new Fail("Your current password is incorrect.");
                }
                a.Password = CheckPassword(c.Str("newPassword"));
                return Msg("Your password has been changed.");
            }),
            ["user/forgotpassword"] = (false, (s, c) =>
            {
                var a = s.Accounts.FirstOrDefault(x => Same(x.Email, c.Str("email"))) ?? throw new Fail("No account uses this email address.");
                a.Password = NewToken().Substring(0, 8);
                s.Outbox.Add(new Mail { To = a.Email, Body = $"Your temporary password is {a.Password}" });
                return Msg($"A temporary password has been sent to {a.Email}.");
            }),
            ["user/resend"] = (true, (s, c) =>
            {
                var a = c.User;
                if (a.EmailConfirmed)
                {
                    throw new Fail("Your email address is already verified.");
                }
                SendConfirm(s, c, a);
                return Msg($"A verification link has been sent to {a.Email}.");
            }),
            ["user/transactions"] = (true, (s, c) => new TransactionResponse { Transactions = c.User.Transactions.OrderByDescending(t => t.TransactionTime).ToList() }),
            ["user/card"] = (true, (s, c) =>
            {
                var card = c.User.Card;
                return card == null ? new VallaraGetCardResponse()
                    : new VallaraGetCardResponse { CardNum = Mask(card), ExpMonth = card.ExpiryMonth, ExpYear = card.ExpiryYear, HasCard = true };
            }),
            ["user/cardtoken"] = (true, (s, c) =>
            {
                var token = "ct_" + NewToken();
                s.CardTokens.Add(token);
                return new VallaraGenCardTokenResponse { CardToken = token, IsLiveEnv = false };
            }),
            ["user/addcard"] = (true, (s, c) =>
            {
                var a = c.User;
                a.Card = s.CardAccounts.FirstOrDefault(x => x.PromisePayId == c.Str("promiseToken") && x.OwnerId == a.UserId) ?? throw new Fail("Unknown card account.");
                return Msg("Your card has been added.");
            }),
            ["user/deletecard"] = (true, (s, c) =>
            {
                var a = c.User;
                if (a.Card == null)
                {
                    throw new Fail("There is no card on file.");
                }
                if (s.PaySessions.Any(p => p.Stop == null && p.CardId == a.Card.Id))
                {
                    throw new Fail("The card is used by an active pay session.");
                }
                a.Card = null;
                return Msg("Your card has been removed.");
            }),
            ["user/parkingquery"] = (true, (s, c) =>
            {
                var t = c.User.Transactions.LastOrDefault(x => x.Action == "Exit") ?? throw new Fail("No parking session found.");
                return new ParkingQueryModel
                {
                    UserPaymentID = t.Id, CarParkName = t.CarParkName, CarParkAddress = ById(s, t.CarParkId)?.Address,
                    PaymentDate = t.ExitTime, EntryDateTime = t.EntryTime, ExitDateTime = t.ExitTime, Amount = t.Amount,
                    ProductName = t.Amount > 0 ? "Casual Parking" : "Monthly Parking",
                    DurationString = Duration((t.ExitTime.Value - t.EntryTime.Value).TotalMinutes), DepositReference = $"VR{t.Id:D6}"
                };
            }),

            ["vehicle/list"] = (true, (s, c) => new VehicleListReponse { Vehicles = c.User.Vehicles.Select(v => Fill(s, v)).ToList() }),
            ["vehicle/types"] = (false, (s, c) => new VehicleTypeResponse { Types = s.VehicleTypes }),
            ["vehicle/add"] = (true, (s, c) =>
            {
                var a = c.User;
                var v = CheckVehicle(s, a, c.Body.ToObject<VehicleModel>());
                v.VehicleId = s.NextId++;
                a.Vehicles.Add(Fill(s, v));
                if (v.IsActive || a.Vehicles.Count == 1)
                {
                    Activate(a, v);
                }
                return Msg("Your vehicle has been added.");
            }),
            ["vehicle/update"] = (true, (s, c) =>
            {
                var a = c.User;
                var v = CheckVehicle(s, a, c.Body.ToObject<VehicleModel>());
                Fill(s, OwnVehicle(a, v.VehicleId).Clone(v));
                if (v.IsActive)
                {
                    Activate(a, OwnVehicle(a, v.VehicleId));
                }
                return Msg("Your vehicle has been updated.");
            }),
            ["vehicle/delete"] = (true, (s, c) =>
            {
                var a = c.User;
                var v = OwnVehicle(a, (int?)c.Body["id"] ?? 0);
                if (Paying(s, a, v))
                {
                    throw new Fail("This vehicle has an active pay session.");
                }
                a.Vehicles.Remove(v);
                return Msg("Your vehicle has been deleted.");
            }),
            ["vehicle/detail"] = (true, (s, c) => new JObject { ["vehicle"] = JObject.FromObject(Fill(s, OwnVehicle(c.User, (int?)c.Body["vehicleId"] ?? 0)), Json) }),
            ["vehicle/activate"] = (true, (s, c) =>
            {
                Activate(c.User, OwnVehicle(c.User, (int?)c.Body["id"] ?? 0));
                return Msg("Your vehicle is now active.");
            }),

            ["data/countries"] = (false, (s, c) => new CountryResponse { Countries = s.Countries.Select(x => new CountryModel { CountryId = x.CountryId, Code = x.Code }).ToList() }),
            ["data/states"] = (false, (s, c) =>
            {
                int country = (int?)c.Body["countryId"] ?? 0;
                if (!s.Countries.Any(x => x.CountryId == country))
                {
                    throw new Fail("Unknown country.");
                }
                return new StateResponse { States = s.States.Where(x => x.CountryId == country).Select(x => new StateModel { StateId = x.StateId, Name = x.Name, Code = x.Code }).ToList() };
            }),
            ["event"] = (false, (s, c) =>
            {
                if (ById(s, (int?)c.Body["stationId"]) == null)
                {
                    throw new Fail("Unknown car park.");
                }
                s.AuditEvents.Add(c.Body.ToString(Formatting.None));
                return new JObject();
            }),

            ["search/parking"] = (false, Search),
            ["search/geofence"] = (false, (s, c) =>
            {
                double lat = (double)c.Body["latitude"], lng = (double)c.Body["longitude"];
                return new GeoFenceResponse
                {
                    GeoFences = s.Stations.Where(x => x.LaneGroups.Count > 0 && Distance(lat, lng, x.Latitude, x.Longitude) <= 5000).Select(x => new GeoFenceModel
                    {
                        CarParkId = x.StationId,
                        CarParkName = x.Name,
                        LaneGroups = x.LaneGroups.Select(g => new GeoFenceLaneGroupModel { LaneGroupId = g.LaneGroupId, Latitude = g.Latitude, Longitude = g.Longitude, Radius = g.Radius }).ToList()
                    }).ToList()
                };
            }),
            ["search/segment"] = (false, (s, c) =>
            {
                var seg = s.Segments.FirstOrDefault(x => x.Id == (int?)c.Body["segmentId"]) ?? throw new Fail("Street parking not found.");
                return new JObject { ["segmentData"] = SegmentJson(s, seg, (DateTime?)c.Body["arrivalDateTime"], (DateTime?)c.Body["departureDateTime"]) };
            }),
            ["search/station"] = (false, (s, c) =>
            {
                var st = ById(s, (int?)c.Body["stationId"]) ?? throw new Fail("Car park not found.");
                var from = c.Body["currentLatitude"] == null ? null : new LatLngModel((double)c.Body["currentLatitude"], (double)c.Body["currentLongitude"]);
                return new StationDetailResponse { Station = StationModel(s, st, from, (DateTime?)c.Body["arrivalDateTime"], (DateTime?)c.Body["departureDateTime"]) };
            }),
            ["geo/ip"] = (false, (s, c) =>
            {
                var loc = s.IpLocations.FirstOrDefault(x => c.Ip.StartsWith(x.Prefix)) ?? throw new Fail("Your location could not be found.");
                return new JObject { ["location"] = JObject.FromObject(new LatLngModel(loc.Latitude, loc.Longitude)) };
            }),
            ["resources/v2.0/station/search"] = (false, (s, c) =>
            {
                var ne = c.Body["Bounds"]["ne"].ToObject<LatLngModel>();
                var sw = c.Body["Bounds"]["sw"].ToObject<LatLngModel>();
                return new JObject { ["stations"] = JArray.FromObject(s.Stations.Where(x => Inside(x.Latitude, x.Longitude, ne, sw)).Select(x => StationModel(s, x, null, null, null)), Json) };
            }),

            ["pay/init"] = (true, (s, c) =>
            {
                var a = c.User;
                List<Zone> zones;
                if (c.Body["ZoneId"] != null)
                {
                    zones = new List<Zone> { s.Zone((long)c.Body["ZoneId"]) ?? throw new Fail("Pay zone not found.") };
                }
                else
                {
                    var l = c.Body["location"]?.ToObject<LatLngModel>() ?? throw new Fail("No zone or location given.");
                    zones = s.Zones.Where(z => Distance(l.Latitude, l.Longitude, z.Latitude, z.Longitude) <= 500)
                        .OrderBy(z => Distance(l.Latitude, l.Longitude, z.Latitude, z.Longitude)).ToList();
                    if (zones.Count == 0)
                    {
                        throw new Fail("There is no pay zone near you.");
                    }
                }
                return new PayInitResponse
                {
                    Vehicles = a.Vehicles.Select(v => Fill(s, v)).ToList(),
                    CardAccounts = a.Card == null ? new List<UserCardAccountModel>()
                        : new List<UserCardAccountModel> { new UserCardAccountModel { Id = a.Card.Id, AccountNum = Mask(a.Card), ExpiryDate = $"{a.Card.ExpiryMonth}/{a.Card.ExpiryYear}", Default = true } },
                    Zones = zones.Select(ZoneOf).ToList()
                };
            }),
            ["pay/search"] = (false, (s, c) =>
            {
                // The zone name (or number) the user typed, or the start of it.
                string q = c.Str("zoneName")?.Trim() ?? "";
                var zones = s.Zones.Where(z => q != "" && (z.ZoneName.StartsWith(q, StringComparison.OrdinalIgnoreCase) || z.ZoneId.ToString() == q)).ToList();
                return zones.Count > 0 ? new PaySearchResponse { Zones = zones.Select(ZoneOf).ToList() } : throw new Fail($"There is no pay zone {q}.");
            }),
            ["pay/start"] = (true, (s, c) =>
            {
                var a = c.User;
                var zone = s.Zone((long?)c.Body["zoneId"]) ?? throw new Fail("Pay zone not found.");
                var v = OwnVehicle(a, (int?)c.Body["vehicleId"] ?? 0);
                if (a.Card == null || a.Card.Id != (long?)c.Body["ccId"])
                {
                    throw new Fail("Please choose your payment card.");
                }
                if (Paying(s, a, v))
                {
                    throw new Fail("This vehicle already has an active pay session.");
                }
                var session = new PaySession { UserPayId = s.NextId++, UserId = a.UserId, ZoneId = zone.ZoneId, VehicleId = v.VehicleId, CardId = a.Card.Id, Start = DateTime.Now };
                s.PaySessions.Add(session);
                return new PayStartResponse { Status = PayStatus(s, session) };
            }),
            ["pay/status"] = (true, (s, c) => new PayStatusResponse
            {
                ActiveSessions = s.PaySessions.Where(p => p.Stop == null && p.UserId == c.User.UserId).Select(p => PayStatus(s, p)).ToList()
            }),
            ["pay/stop"] = (true, (s, c) =>
            {
                var a = c.User;
                var p = s.PaySessions.FirstOrDefault(x => x.UserPayId == (int?)c.Body["payId"] && x.UserId == a.UserId) ?? throw new Fail("Pay session not found.");
                if (p.Stop != null)
                {
                    throw new Fail("Pay session has already been stopped.");
                }
                var zone = s.Zone(p.ZoneId);
                p.Stop = DateTime.Now;
                p.Amount = ZoneCost(zone, (p.Stop.Value - p.Start).TotalMinutes);
                a.Transactions.Add(new TransactionModel
                {
                    Id = s.NextId++, Amount = p.Amount, TransactionTime = p.Stop.Value, Action = "PAYMENT", CarParkName = zone.Description,
                    CarParkLane = OwnVehicle(a, p.VehicleId).LicensePlate, EntryTime = p.Start, ExitTime = p.Stop
                });
                return new PayStartResponse { Status = PayStatus(s, p) };
            }),
            ["pay/account"] = (true, CreateCardAccount),

            ["carpark/detail"] = (false, (s, c) =>
            {
                string beacon = c.Str("beaconId");
                var st = beacon != null ? s.Stations.FirstOrDefault(x => x.Lanes.Any(l => l.LaneBeacons.Any(b => b.BeaconID == beacon)))
                    : ById(s, (int?)c.Body["laneId"]);
                if (st == null)
                {
                    throw new Fail("No car park uses this beacon.");
                }
                return new CarParkDetailModel { CarParkID = st.StationId, CarParkName = st.Name, Lanes = st.Lanes.ToList() };
            }),
            ["carpark/beaconpayload"] = (false, (s, c) =>
            {
                s.BeaconPayloads.Add(c.Body.ToString(Formatting.None));
                return new JObject();
            }),
            ["carpark/enter"] = (true, Enter),
            ["carpark/exit"] = (true, Exit),
            ["carpark/accesslist"] = (false, (s, c) => new AccessListResponse
            {
                CarParks = s.Stations.Where(x => x.LaneGroups.Count > 0).Select(x => new CarParkModel { CarParkId = x.StationId, Name = x.Name, Address = x.Address }).ToList()
            }),
            ["carpark/notification"] = (false, (s, c) =>
            {
                var heard = c.Body["beacons"]?.ToObject<List<NoticeBeaconInfoModel>>() ?? new List<NoticeBeaconInfoModel>();
                var parks = s.Stations.Where(x => x.Lanes.Any(l => l.LaneBeacons.Any(b => heard.Any(h => h.BeaconID == b.BeaconID))) && (c.User == null || CanAccess(c.User, x))).ToList();
                var first = parks.FirstOrDefault();
                return new NoticeResponse
                {
                    ShouldPopup = first != null,
                    NoticeMessage = first == null ? null : new NoticeMessageModel
                    {
                        Title = first.Name,
                        Message = c.User?.InCarParkId == first.StationId ? "Open the app at the exit to leave." : "Open the app at the gate to enter."
                    },
                    Detail = parks.Select(x => new NoticeDetailModel { CarParkId = x.StationId }).ToList()
                };
            }),
        };

        static Station ById(State s, int? id) => s.Stations.FirstOrDefault(x => x.StationId == id);

        static string SignIn(Account a)
        {
            var token = NewToken();
            a.Tokens.Add(token);
            return token;
        }

        static void CheckEmailFree(State s, string email)
        {
            if (email == null || !System.Text.RegularExpressions.Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                throw new Fail("Invalid email address.");
            }
            if (s.Accounts.Any(x => Same(x.Email, email)))
            {
                throw new Fail("This email address is already registered.", "Error");
            }
        }

        static string CheckPassword(string pwd) => (pwd ?? "").Length >= 6 ? pwd : throw new Fail("Password is at least 6 characters.");

        static Account NewAccount(State s, Call c, string email, string pwd, bool viaFacebook)
        {
            CheckEmailFree(s, email);
            var a = new Account { UserId = s.NextId++, Email = email.Trim(), Password = viaFacebook ? pwd : CheckPassword(pwd), EmailConfirmed = viaFacebook };
            s.Accounts.Add(a);
            if (!viaFacebook)
            {
                SendConfirm(s, c, a);
            }
            return a;
        }

        static void SendConfirm(State s, Call c, Account a)
        {
            a.ConfirmToken = NewToken();
            s.Outbox.Add(new Mail
            {
                To = a.Email,
                Body = $"Open this link to verify your email address: {c.BaseUrl}/{GlobalConfig.APIVersion}/user/confirm?token={a.ConfirmToken}"
            });
        }

        /// <summary>
        /// Creates the account, or fills in the details of one the caller already owns (signed in,
        /// or by its password or Facebook token).
        /// </summary>
        static object Register(State s, Call c)
        {
            string fb = c.Str("facebookToken"), pwd = c.Str("password");
            if (string.IsNullOrWhiteSpace(c.Str("firstName")) || string.IsNullOrWhiteSpace(c.Str("lastName")))
            {
                throw new Fail("Please enter your first and last name.");
            }
            var a = s.Accounts.FirstOrDefault(x => Same(x.Email, c.Str("email")));
            if (a == null)
            {
                a = NewAccount(s, c, c.Str("email"), pwd, !string.IsNullOrEmpty(fb));
            }
            else if (a != c.User && !(pwd != null && a.Password == pwd) && !(!string.IsNullOrEmpty(fb) && a.FacebookToken == fb))
            {
                throw new Fail("This email address is already registered.", "Error");
            }
            a.FirstName = c.Str("firstName");
            a.LastName = c.Str("lastName");
            a.Phone = c.Str("mobile");
            if (!string.IsNullOrEmpty(fb))
            {
                a.FacebookToken = fb;
            }
            if (((int?)c.Body["homeCarParkId"] ?? -1) > 0)
            {
                SetHome(s, a, (int)c.Body["homeCarParkId"]);
            }
            return new CreateUserResponse { UserId = a.UserId, Token = SignIn(a) };
        }

        static void SetHome(State s, Account a, int carParkId)
        {
            var st = ById(s, carParkId);
            if (st == null || st.LaneGroups.Count == 0)
            {
                throw new Fail("Unknown car park.");
            }
            a.HomeCarParkId = carParkId;
            a.AccessStatus = st.ApproveAccess ? "Approved" : "Pending Approval";
        }

        static bool IsMonthly(Account a, Station st) => a.HomeCarParkId == st.StationId && a.AccessStatus == "Approved";

        static bool CanAccess(Account a, Station st) => IsMonthly(a, st) || (a.CasualAccess && a.Card != null);

        /// <summary>
        /// Monthly parkers park free in their home car park; everyone else pays the tariff.
        /// </summary>
        static double GateCost(Account a, Station st, DateTime now) => IsMonthly(a, st) ? 0 : TariffCost(st.Tariff, (now - a.EntryTime.Value).TotalMinutes);

        static object UserStatus(State s, Call c)
        {
            var a = c.User;
            var cp = ById(s, a.InCarParkId);
            var home = ById(s, a.HomeCarParkId);
            return new UserStatusResponse
            {
                EmailConfirmed = a.EmailConfirmed,
                AccessType = a.AccessStatus,
                InCarpark = cp != null,
                IsNested = a.Nested,
                EntryTime = a.EntryTime,
                HomeCarParkId = a.HomeCarParkId,
                HasCard = a.Card != null,
                CasualAccess = a.CasualAccess,
                CarParkId = cp?.StationId,
                CarParkName = cp?.Name,
                Amount = cp == null ? null : GateCost(a, cp, DateTime.Now),
                Lanes = home != null && IsMonthly(a, home) ? home.Lanes.ToList() : new List<LaneModel>()
            };
        }

        static (Station, LaneModel) Lane(State s, Call c)
        {
            int laneId = (int?)c.Body["laneId"] ?? 0;
            var st = s.StationOfLane(laneId) ?? throw new Fail("Unknown lane.");
            return (st, st.Lanes.First(l => l.LaneID == laneId));
        }

        static void Record(State s, Account a, Station st, LaneModel lane, string action, double? amount = null, DateTime? entry = null)
        {
            var now = DateTime.Now;
            a.Transactions.Add(new TransactionModel
            {
                Id = s.NextId++, Amount = amount, TransactionTime = now, Action = action, CarParkName = st.Name, CarParkLane = lane.Name,
                CarParkId = st.StationId, EntryTime = entry, ExitTime = entry == null ? null : now
            });
        }

        static object Enter(State s, Call c)
        {
            var a = c.User;
            var (st, lane) = Lane(s, c);
            if (!CanAccess(a, st))
            {
                throw new Fail(a.CasualAccess && a.Card == null ? "Please add a payment card to park here." : "You have no access to this car park.");
            }
            switch (lane.Type)
            {
                case LaneModel.LaneType.entryLane:
                    if (a.InCarParkId != null)
                    {
                        throw new Fail("You are already in a car park.");
                    }
                    a.InCarParkId = st.StationId;
                    a.EntryTime = DateTime.Now;
                    a.Nested = false;
                    Record(s, a, st, lane, "Entry");
                    break;
                case LaneModel.LaneType.nestedEntryLane:
                    if (a.InCarParkId != st.StationId || a.Nested)
                    {
                        throw new Fail("You are not in this car park.");
                    }
                    a.Nested = true;
                    Record(s, a, st, lane, "Nested Entry");
                    break;
                case LaneModel.LaneType.pedesLane:
                    Record(s, a, st, lane, "Ped Door");
                    break;
                default:
                    throw new Fail("This lane is not an entry.");
            }
            return Msg("The gate is opening.");
        }

        static object Exit(State s, Call c)
        {
            var a = c.User;
            var (st, lane) = Lane(s, c);
            if (a.InCarParkId != st.StationId)
            {
                throw new Fail("You are not in this car park.");
            }
            var now = DateTime.Now;
            var entry = a.EntryTime.Value;
            double? amount = null;
            if (lane.Type == LaneModel.LaneType.nestedExitLane && a.Nested)
            {
                a.Nested = false;
                Record(s, a, st, lane, "Nested Exit");
            }
            else if (lane.Type == LaneModel.LaneType.exitLane && !a.Nested)
            {
                amount = GateCost(a, st, now);
                a.InCarParkId = null;
                a.EntryTime = null;
                Record(s, a, st, lane, "Exit", amount, entry);
            }
            else
            {
                throw new Fail("This lane is not your way out.");
            }
            return new VallaraAccessExitResponse { EntryTime = entry, SecondsInCarPark = (int)(now - entry).TotalSeconds, Amount = amount };
        }

        static object CreateCardAccount(State s, Call c)
        {
            var a = c.User;
            if (!s.CardTokens.Remove(c.Str("cardToken") ?? ""))
            {
                throw new Fail("The card token is invalid or already used.");
            }
            var card = c.Body["card"]?.ToObject<CreditCardModel>() ?? new CreditCardModel();
            string number = (card.CardNumber ?? "").Replace(" ", "");
            int sum = 0;
            for (int i = 0; i < number.Length && char.IsDigit(number[number.Length - 1 - i]); i++)
            {
                int d = (number[number.Length - 1 - i] - '0') * (i % 2 + 1);
                sum += d > 9 ? d - 9 : d;
            }
            if (number.Length < 13 || number.Length > 19 || !number.All(char.IsDigit) || sum % 10 != 0)
            {
                throw new Fail("The card number is invalid.");
            }
            if (!int.TryParse(card.ExpiryMonth, out int month) || month < 1 || month > 12 || !int.TryParse(card.ExpiryYear, out int year))
            {
                throw new Fail("The expiry date is invalid.");
            }
            year += year < 100 ? 2000 : 0;
            if (new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
            {
                throw new Fail("The card has expired.");
            }
            var account = new CardAccount
            {
                Id = s.NextId++, OwnerId = a.UserId, PromisePayId = "CA" + NewToken().Substring(0, 12), Number = number,
                ExpiryMonth = month.ToString("00"), ExpiryYear = year.ToString()
            };
            s.CardAccounts.Add(account);
            return new CardAccounts { PromisePayId = account.PromisePayId };
        }

        static string Mask(CardAccount card) => "XXXX-XXXX-XXXX-" + card.Number.Substring(card.Number.Length - 4);

        static VehicleModel OwnVehicle(Account a, int id) => a.Vehicles.FirstOrDefault(v => v.VehicleId == id) ?? throw new Fail("Vehicle not found.");

        static bool Paying(State s, Account a, VehicleModel v) => s.PaySessions.Any(p => p.Stop == null && p.UserId == a.UserId && p.VehicleId == v.VehicleId);

        static VehicleModel Fill(State s, VehicleModel v)
        {
            v.CountryName = s.Countries.FirstOrDefault(x => x.CountryId == v.CountryId)?.Name;
            v.StateName = s.States.FirstOrDefault(x => x.StateId == v.StateId)?.Name;
            v.VehicleTypeName = s.VehicleTypes.FirstOrDefault(x => x.TypeId == v.VehicleTypeId)?.Name;
            return v;
        }

        static VehicleModel CheckVehicle(State s, Account a, VehicleModel v)
        {
            v.LicensePlate = v.LicensePlate?.Trim().ToUpperInvariant();
            if (string.IsNullOrEmpty(v.LicensePlate))
            {
                throw new Fail("Please enter the licence plate.");
            }
            if (!s.States.Any(x => x.StateId == v.StateId && x.CountryId == v.CountryId))
            {
                throw new Fail("Please choose the state of registration.");
            }
            if (!s.VehicleTypes.Any(x => x.TypeId == v.VehicleTypeId))
            {
                throw new Fail("Please choose the vehicle type.");
            }
            if (a.Vehicles.Any(x => x.VehicleId != v.VehicleId && x.StateId == v.StateId && x.LicensePlate == v.LicensePlate))
            {
                throw new Fail("This vehicle is already registered.");
            }
            return v;
        }

        static void Activate(Account a, VehicleModel v)
        {
            a.Vehicles.ForEach(x => x.IsActive = false);
            v.IsActive = true;
        }

        static bool Inside(double lat, double lng, LatLngModel ne, LatLngModel sw) => lat <= ne.Latitude && lat >= sw.Latitude && lng <= ne.Longitude && lng >= sw.Longitude;

        /// <summary>
        /// Stations and street segments within 2 km of the location that pass the filter, priced for
        /// the time range and ordered by walking minutes.
        /// </summary>
        static object Search(State s, Call c)
        {
            var loc = c.Body["location"]?.ToObject<LatLngModel>();
            var f = c.Body["filter"]?.ToObject<FilterModel>() ?? new FilterModel { EnableOffStreeParking = true, EnableOnStreetParking = true };
            DateTime? timeIn = (DateTime?)c.Body["arrivalDateTime"], timeOut = (DateTime?)c.Body["departureDateTime"];
            bool Near(double lat, double lng) => loc != null && Distance(lat, lng, loc.Latitude, loc.Longitude) <= 2000;
            var stations = s.Stations.Where(x => f.EnableOffStreeParking && Near(x.Latitude, x.Longitude)
                && (f.MaxClearance is not > 0 || (f.MaxClearance >= 999 ? x.Clearance == null : x.Clearance >= f.MaxClearance))
                && (!f.UbipayAvailable || x.ZoneId != null) && (!f.ChargingAvailable || x.Charging)
                && (!f.ValetAvailable || x.Valet) && (!f.DisabledSpaceAvailable || x.Disabled));
            var jo = Reply(new SearchResponse
            {
                Stations = stations.Select(x => StationModel(s, x, loc, timeIn, timeOut)).OrderBy(x => x.DurationValue).ToList(),
                Id = s.NextId++,
                TimeIn = timeIn ?? DateTime.Now,
                TimeOut = timeOut ?? DateTime.Now
            });
            jo["segments"] = new JArray(s.Segments.Where(x => f.EnableOnStreetParking && x.Polyline.Any(p => Near(p[0], p[1]))).Select(x => SegmentJson(s, x, timeIn, timeOut)));
            return jo;
        }

        static VallaraStationModel StationModel(State s, Station st, LatLngModel from, DateTime? timeIn, DateTime? timeOut) => new VallaraStationModel
        {
            StationId = st.StationId,
            Name = st.Name,
            Address = st.Address,
            Latitude = st.Latitude,
            Longitude = st.Longitude,
            Cost = st.Tariff.Count > 0 && timeOut > timeIn ? TariffCost(st.Tariff, (timeOut.Value - timeIn.Value).TotalMinutes) : null,
            DurationValue = from == null ? 0 : Math.Round(Distance(from.Latitude, from.Longitude, st.Latitude, st.Longitude) / 80, 1),
            TradingHours = st.Hours.Select(h => new TradingHourModel { Label = h.Days, TimeLabel = TimeLabel(h) }).ToList(),
            Rates = Rates("Casual", st.Tariff),
            ZoneId = st.ZoneId,
            ZoneName = s.Zone(st.ZoneId)?.ZoneName,
            Features = new[]
            {
                st.Valet ? "Valet" : null, st.Charging ? "EV Charging" : null, st.Disabled ? "Disabled parking" : null,
                st.ZoneId != null ? "Pay by app" : null, st.Clearance == null ? "Open air" : $"Clearance {st.Clearance.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)} m"
            }.Where(f => f != null).ToList()
        };

        /// <summary>
        /// The polyline is written by hand, because the segment's converters only read.
        /// </summary>
        static JObject SegmentJson(State s, Segment seg, DateTime? timeIn, DateTime? timeOut)
        {
            var zone = s.Zone(seg.ZoneId);
            int vacant = Math.Max(0, seg.Bays - seg.Occupied);
            var jo = JObject.FromObject(new VallaraSegmentModel
            {
                Id = seg.Id,
                Desc = seg.Description,
                Latitude = seg.Polyline.Average(p => p[0]),
                Longitude = seg.Polyline.Average(p => p[1]),
                Status = vacant > 0 ? "Available" : "Full",
                StatusBkColour = vacant > 0 ? "#2E7D32" : "#C62828",
                StatusFrColour = "#FFFFFF",
                Cost = zone != null && timeOut > timeIn ? (decimal)ZoneCost(zone, (timeOut.Value - timeIn.Value).TotalMinutes) : null,
                NumberOfBays = seg.Bays,
                Vacant = vacant,
                Occupied = seg.Bays - vacant,
                Rate = zone == null ? "Free" : Money(ZoneCost(zone, 60)) + " per hour",
                PaymentTypes = seg.PaymentTypes,
                NotesHTML = seg.Notes,
                Restrictions = seg.Restrictions.Select(r => new RestrictionModel { Symble = r.Symbol, Type = r.Type, DaysLabel = r.Days, TimesLabel = TimeLabel(r), Colour = r.Colour }).ToList(),
                ZoneId = seg.ZoneId,
                ZoneName = zone?.ZoneName
            }, Json);
            jo["polyline"] = JArray.FromObject(seg.Polyline.Select(p => new LatLngModel(p[0], p[1])));
            return jo;
        }

        static ZoneModel ZoneOf(Zone z) => new ZoneModel
        {
            ZoneId = z.ZoneId,
            ZoneName = z.ZoneName,
            Desc = z.Description,
            RatePerHour = Money(ZoneCost(z, 60)),
            RateDuration = z.MaxMinutes > 0 ? Duration(z.MaxMinutes) : "No limit",
            Rates = Rates("Zone " + z.ZoneName, z.Tariff)
        };

        static PayStatueModel PayStatus(State s, PaySession p)
        {
            var zone = s.Zone(p.ZoneId);
            var v = s.Accounts.First(a => a.UserId == p.UserId).Vehicles.First(x => x.VehicleId == p.VehicleId);
            double amount = p.Amount ?? ZoneCost(zone, ((p.Stop ?? DateTime.Now) - p.Start).TotalMinutes);
            var model = ZoneOf(zone);
            return new PayStatueModel
            {
                UserPayId = p.UserPayId,
                StartTime = p.Start.ToString(TimeFormat),
                StopTime = p.Stop?.ToString(TimeFormat),
                Amount = amount,
                AmountString = Money(amount),
                VehicleLicensePlate = v.LicensePlate,
                VehicleDescription = v.Desc ?? "",
                ZoneName = zone.ZoneName,
                ZoneDescription = zone.Description,
                RatePerHour = model.RatePerHour,
                RateDuration = model.RateDuration,
                Rates = model.Rates
            };
        }
    }
}
