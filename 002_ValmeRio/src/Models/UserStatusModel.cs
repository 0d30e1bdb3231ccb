using System;
using System.Collections.Generic;

namespace ValmeRio.Models
{
    /// <summary>
    /// The current user's account and parking status, built from UserStatusResponse. CarParkId is
    /// 0 when the server names no car park.
    /// </summary>
    public class UserStatusModel
    {
        public int UserId { get; set; }
        public string AccountType { get; set; }
        public bool EmailConfirmed { get; set; }
        public string AccessType { get; set; }
        public int CarParkId { get; set; }
        public string CarParkName { get; set; }
        public bool InCarpark { get; set; }
        public bool IsNested { get; set; }
        public DateTime? EntryTime { get; set; }
        public DateTime? EntryTimeUTC { get; set; }
        public DateTime ServerTimeUTC { get; set; }
        public int? SecondsInCarPark { get; set; }
        public int? HomeCarParkId { get; set; }
        public string HomeCarParkName { get; set; }
        public bool CasualAccess { get; set; }
        public bool HasCard { get; set; }
        public double? Amount { get; set; }
        public List<LaneModel> Lanes { get; set; }
    }
}
