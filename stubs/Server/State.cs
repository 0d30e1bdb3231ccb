// Replacement for the ValmeRio backend: the in-memory state of stubs/Server, loaded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ValmeRio.Models;

namespace ValmeRio.Server
{
    public class Account
    {
        public int UserId;
        public string Email, Password, FacebookToken, FirstName, LastName, Phone, ConfirmToken;
        public string AccessStatus = "None";
        public bool EmailConfirmed, CasualAccess = true;
        public int? HomeCarParkId;
        public List<string> Tokens = new List<string>();
        public List<VehicleModel> Vehicles = new List<VehicleModel>();
        public CardAccount Card;
        public List<TransactionModel> Transactions = new List<TransactionModel>();
        // Gate state: the car park the user is in, since when, and whether inside its nested area.
        public int? InCarParkId;
        public DateTime? EntryTime;
        public bool Nested;
    }

    public class CardAccount
    {
        public long Id;
        public int OwnerId;
        public string PromisePayId, Number, ExpiryMonth, ExpiryYear;
    }

    /// <summary>
    /// Price bands: up to Minutes costs Price; the last band is the daily rate.
    /// </summary>
    public class Band
    {
        public int Minutes;
        public double Price;
    }

    public class Hours
    {
        public string Days, Open, Close;
    }

    public class LaneGroup
    {
        public int LaneGroupId;
        public double Latitude, Longitude, Radius;
        public List<LaneModel> Lanes = new List<LaneModel>();
    }

    /// <summary>
    /// An off-street car park; with lane groups it also has gates opened by the app.
    /// </summary>
    public class Station
    {
        public int StationId;
        public string Name, Address;
        public double Latitude, Longitude;
        public float? Clearance;
        public bool Charging, Valet, Disabled, ApproveAccess;
        public long? ZoneId;
        public List<Band> Tariff = new List<Band>();
        public List<Hours> Hours = new List<Hours>();
        public List<LaneGroup> LaneGroups = new List<LaneGroup>();
        public IEnumerable<LaneModel> Lanes => LaneGroups.SelectMany(g => g.Lanes);
    }

    public class Zone
    {
        public long ZoneId;
        public string ZoneName, Description;
        public double Latitude, Longitude;
        public double? RatePerHour;
        public int MaxMinutes;
        public List<Band> Tariff;
    }

    /// <summary>
    /// A street with parking bays; its pay zone (if any) prices it.
    /// </summary>
    public class Segment
    {
        public int Id;
        public string Description, Notes;
        public long? ZoneId;
        public int Bays, Occupied;
        public List<string> PaymentTypes = new List<string>();
        public List<Restriction> Restrictions = new List<Restriction>();
        public List<double[]> Polyline = new List<double[]>();
    }

    /// <summary>
    /// A sign on a street: its symbol and kind, on the days it names between Open and Close.
    /// </summary>
    public class Restriction : Hours
    {
        public string Symbol, Type, Colour;
    }

    public class PaySession
    {
        public int UserPayId, UserId;
        public long ZoneId, CardId;
        public int VehicleId;
        public DateTime Start;
        public DateTime? Stop;
        public double? Amount;
    }

    public class Country
    {
        public int CountryId;
        public string Name, Code;
    }

    public class Region
    {
        public int StateId, CountryId;
        public string Name, Code;
    }

    public class IpLocation
    {
        public string Prefix;
        public double Latitude, Longitude;
    }

    public class Asset
    {
        public int Id;
        public string ContentType, Content;
    }

    public class Mail
    {
        public string To, Body;
    }

    public class State
    {
        public List<Country> Countries = new List<Country>();
        public List<Region> States = new List<Region>();
        public List<VehicleType> VehicleTypes = new List<VehicleType>();
        public List<Account> Accounts = new List<Account>();
        public List<Station> Stations = new List<Station>();
        public List<Zone> Zones = new List<Zone>();
        public List<Segment> Segments = new List<Segment>();
        public List<IpLocation> IpLocations = new List<IpLocation>();
        public List<Asset> Assets = new List<Asset>();
        public List<CardAccount> CardAccounts = new List<CardAccount>();
        public List<PaySession> PaySessions = new List<PaySession>();
        public List<string> CardTokens = new List<string>();
        /// <summary>
        /// E-mails the server has sent: verification links and temporary passwords.
        /// </summary>
        public List<Mail> Outbox = new List<Mail>();
        public List<string> AuditEvents = new List<string>();
        public List<string> BeaconPayloads = new List<string>();
        public int NextId = 1000;

        public static State Load(string path)
        {
            var state = JsonConvert.DeserializeObject<State>(File.ReadAllText(path));
            foreach (var group in state.Stations.SelectMany(s => s.LaneGroups))
            {
                group.Lanes.ForEach(l => l.LaneGroupID = group.LaneGroupId);
            }
            return state;
        }

        public static string Money(double amount) => "$" + amount.ToString("0.00", CultureInfo.InvariantCulture);

        public static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLng = (lng2 - lng1) * r;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin(dLng / 2), 2);
            return 12742000 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>
        /// Whole days at the daily rate, then the first band that covers the rest.
        /// </summary>
        public static double TariffCost(List<Band> tariff, double minutes)
        {
            double cost = 0;
            var day = tariff.Last();
            for (; minutes > day.Minutes; minutes -= day.Minutes)
            {
                cost += day.Price;
            }
            return minutes <= 0 ? cost : cost + tariff.First(b => b.Minutes >= minutes).Price;
        }

        /// <summary>
        /// Hourly zones charge each started minute, up to the zone's longest stay.
        /// </summary>
        public static double ZoneCost(Zone zone, double minutes)
        {
            if (zone.RatePerHour == null)
            {
                return TariffCost(zone.Tariff, minutes);
            }
            if (zone.MaxMinutes > 0)
            {
                minutes = Math.Min(minutes, zone.MaxMinutes);
            }
            return Math.Round(Math.Ceiling(minutes) * zone.RatePerHour.Value / 60, 2);
        }

        public static string Duration(double minutes)
        {
            int h = (int)minutes / 60, m = (int)minutes % 60;
            string text = h > 0 ? $"{h} hr{(h > 1 ? "s" : "")}" : "";
            return m > 0 || h == 0 ? (text + $" {m} min{(m != 1 ? "s" : "")}").Trim() : text;
        }

        public static List<RateModel> Rates(string label, List<Band> tariff)
        {
            if (tariff == null || tariff.Count == 0)
            {
                return null;
            }
            return new List<RateModel>
            {
                new RateModel
                {
                    Label = label,
                    Prices = tariff.Select(b => new Price { Label = "Up to " + Duration(b.Minutes), Rate = Money(b.Price) }).ToList(),
                    Notes = "The " + Duration(tariff.Last().Minutes) + " rate repeats for longer stays."
                }
            };
        }

        public static string TimeLabel(Hours h)
        {
            if (h.Open == h.Close)
            {
                return "Open 24 hours";
            }
            string Clock(string t) => DateTime.ParseExact(t, "HH:mm", CultureInfo.InvariantCulture).ToString("h:mm tt", CultureInfo.InvariantCulture);
            return Clock(h.Open) + " - " + Clock(h.Close);
        }

        public Station StationOfLane(int laneId) => Stations.FirstOrDefault(s => s.Lanes.Any(l => l.LaneID == laneId));

        public Zone Zone(long? zoneId) => Zones.FirstOrDefault(z => z.ZoneId == zoneId);

        public static string NewToken() => Guid.NewGuid().ToString("N");
    }
}
