/*
 * Plain data shapes that the API sends and receives. AuditEventModel is the body of an audit event
 * post and names its JSON keys explicitly in camelCase. The BC site models nest an access type and
 * an address under a site and carry no attributes, so Json.NET uses the property names themselves
 * as keys.
 */
using Newtonsoft.Json;

namespace ValmeRio.Models
{
	public class AuditEventModel
	{
		[JsonProperty(PropertyName = "eventType")]
		public string EventType { get; set; }

		[JsonProperty(PropertyName = "stationId")]
		public int StationId { get; set; }

		[JsonProperty(PropertyName = "userId")]
		public int? UserId { get; set; }

		/// <summary>
		/// Start coordinates are nullable, so Post's null-value handling leaves them out of the
		/// body when they are unset.
		/// </summary>
		[JsonProperty(PropertyName = "startLatitude")]
		public double? StartLatitude { get; set; }

		[JsonProperty(PropertyName = "startLongitude")]
		public double? StartLongitude { get; set; }
	}
}

namespace ValmeRio.Models
{
    public class BCSiteModel
    {
        public string SiteId { get; set; }

        public string TeamId { get; set; }

        public string Name { get; set; }

        public BCSiteAccessTypeModel SiteAccessType { get; set; }

        public BCAddressModel Address { get; set; }
    }

    public class BCSiteAccessTypeModel
    {
        public int SiteAccessTypeId { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

    }

    public class BCAddressModel
    {
        public string AddressId { get; set; }

        public string StreetLine1 { get; set; }

        public string StreetLine2 { get; set; }

        public string CityName { get; set; }

        public string StateAbbrev { get; set; }

        public string PostCode { get; set; }

        public string CountryName { get; set; }

        /// <summary>
        /// Latitude and Longitude are plain doubles, so a missing value reads as 0 rather than
        /// null.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool UseLatLong { get; set; }    

    }


}
