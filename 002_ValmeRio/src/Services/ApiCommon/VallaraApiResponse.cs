/*
 * Response contracts for the API. VallaraApiResonse carries the outcome shared by every response,
 * and the subclasses add fields for card token, stored card and user status calls.
 * UserStatusResponse holds every field of UserParkingStatusResponse plus every field of
 * UserAccountStatusResponse, under the same JSON keys. Non-nullable members read as their defaults
 * (false, 0, DateTime.MinValue) when a key is missing, while nullable ones stay null.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using ValmeRio.Helpers;
using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    /// <summary>
    /// Base class for all responses, which keeps track of the result value and any error messages.
    /// </summary>
    public class VallaraApiResonse
    {
        #region Properties
        /// <summary>
        /// StringEnumConverter reads the result as an enum member name, so "Failure" maps to
        /// Status.Failure; APIBaseService also sets Failure itself when a body cannot be parsed.
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Status Result { get; set; }

        /// <summary>
        /// Filled from the server's message key, or by DeserializeResponse with the exception
        /// message when parsing fails.
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string ErrMsg { get; set; }
        #endregion
    }

	public class VallaraGenCardTokenResponse : VallaraApiResonse
	{
		#region Properties
		[JsonProperty(PropertyName = "cardToken")]
		public string CardToken { get; set; }

		/// <summary>
		/// IsLiveEnv reads the live flag and is false when the key is absent.
		/// </summary>
		[JsonProperty(PropertyName = "live")]
		public bool IsLiveEnv { get; set; }
		#endregion
	}

	public class VallaraGetCardResponse : VallaraApiResonse
	{
		#region Properties
		/// <summary>
		/// Card number and expiry parts are kept as strings exactly as the server sends them.
		/// </summary>
		[JsonProperty(PropertyName = "number")]
		public string CardNum { get; set; }

		[JsonProperty(PropertyName = "expiryMonth")]
		public string ExpMonth { get; set; }

		[JsonProperty(PropertyName = "expiryYear")]
		public string ExpYear { get; set; }

		[JsonProperty(PropertyName = "hasCard")]
		public bool HasCard { get; set; }
		#endregion
	}

	/// <summary>
	/// Combined status: its account fields match UserAccountStatusResponse and its parking fields
	/// match UserParkingStatusResponse.
	/// </summary>
	public class UserStatusResponse : VallaraApiResonse
	{
		#region Properties
		[JsonProperty(PropertyName = "accountType")]
		public string AccountType { get; set; }
		
		[JsonProperty(PropertyName = "emailConfirmed")]
		public bool EmailConfirmed { get; set; }

		/// <summary>
		/// AccessType is read from the accessStatus key, not from accessType.
		/// </summary>
		[JsonProperty(PropertyName = "accessStatus")]
		public string AccessType { get; set; }

		[JsonProperty(PropertyName = "inCarPark")]
		public bool InCarpark { get; set; }

		[JsonProperty(PropertyName = "isNested")]
		public bool IsNested { get; set; }

		/// <summary>
		/// Nullable, so a missing entry time stays null, whereas the non-nullable ServerTimeUTC
		/// below becomes DateTime.MinValue when its key is absent.
		/// </summary>
		[JsonProperty(PropertyName = "entryTime")]
		public DateTime? EntryTime { get; set; }

		[JsonProperty(PropertyName = "entryTimeUTC")]
		public DateTime? EntryTimeUTC { get; set; }

		[JsonProperty(PropertyName = "serverTime")]
		public DateTime ServerTimeUTC { get; set; }

		[JsonProperty(PropertyName = "secondsInCarPark")]
		public int? SecondsInCarPark { get; set; }

		[JsonProperty(PropertyName = "homeCarParkId")]
		public int? HomeCarParkId { get; set; }

		[JsonProperty(PropertyName = "homeCarParkName")]
		public string HomeCarParkName { get; set; }

		[JsonProperty(PropertyName = "hasCard")]
		public bool HasCard { get; set; }

		[JsonProperty(PropertyName = "casualAccess")]
		public bool CasualAccess { get; set; }

		[JsonProperty(PropertyName = "carParkId")]
		public int? CarParkId { get; set; }

		[JsonProperty(PropertyName = "carParkName")]
		public string CarParkName { get; set; }		

		/// <summary>
		/// The key is capitalised, unlike its neighbours; Json.NET falls back to case-insensitive
		/// matching when reading, so an amount key also fills it.
		/// </summary>
		[JsonProperty(PropertyName = "Amount")]
		public double? Amount { get; set; }

		[JsonProperty(PropertyName = "Lanes")]
		public List<LaneModel> Lanes { get; set; }
		#endregion
	}

	/// <summary>
	/// Parking-session subset: whether the user is in a car park, entry and server times, elapsed
	/// seconds, lanes, the car park, and an amount.
	/// </summary>
	public class UserParkingStatusResponse : VallaraApiResonse
	{
		#region Properties
		[JsonProperty(PropertyName = "inCarPark")]
		public bool InCarpark { get; set; }

		[JsonProperty(PropertyName = "isNested")]
		public bool IsNested { get; set; }

		[JsonProperty(PropertyName = "entryTime")]
		public DateTime? EntryTime { get; set; }

		[JsonProperty(PropertyName = "entryTimeUTC")]
		public DateTime? EntryTimeUTC { get; set; }

		[JsonProperty(PropertyName = "serverTime")]
		public DateTime ServerTimeUTC { get; set; }

		[JsonProperty(PropertyName = "secondsInCarPark")]
		public int? SecondsInCarPark { get; set; }

		[JsonProperty(PropertyName = "Lanes")]
		public List<LaneModel> Lanes { get; set; }

		[JsonProperty(PropertyName = "carParkId")]
		public int? CarParkId { get; set; }

		[JsonProperty(PropertyName = "carParkName")]
		public string CarParkName { get; set; }

		[JsonProperty(PropertyName = "Amount")]
		public double? Amount { get; set; }
		#endregion
	}

	/// <summary>
	/// Account subset: account type, email confirmation, access status, home car park, card
	/// presence and casual access.
	/// </summary>
	public class UserAccountStatusResponse : VallaraApiResonse
	{
		#region Properties
		[JsonProperty(PropertyName = "accountType")]
		public string AccountType { get; set; }
		
		[JsonProperty(PropertyName = "emailConfirmed")]
		public bool EmailConfirmed { get; set; }

		[JsonProperty(PropertyName = "accessStatus")]
		public string AccessType { get; set; }

		[JsonProperty(PropertyName = "homeCarParkId")]
		public int? HomeCarParkId { get; set; }

		[JsonProperty(PropertyName = "homeCarParkName")]
		public string HomeCarParkName { get; set; }

		[JsonProperty(PropertyName = "hasCard")]
		public bool HasCard { get; set; }

		[JsonProperty(PropertyName = "casualAccess")]
		public bool CasualAccess { get; set; }
		#endregion
	}
}
