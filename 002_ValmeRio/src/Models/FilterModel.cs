/*
 * A search filter that Realm stores and Newtonsoft.Json sends under its JsonProperty keys. The
 * copy constructor copies the seven settings into a new object, and IsChanged compares the same
 * seven settings. The two lists must therefore stay in step: a setting added to one and not the
 * other is either never copied or never counted as a change.
 */
using Newtonsoft.Json;
using Realms;

namespace ValmeRio.Models
{
    /// <summary>
    /// The search filter, kept in Realm and sent with each search. A MaxClearance of null or 0
    /// means none is set, and 999 stands for open air.
    /// </summary>
    public class FilterModel : RealmObject
    {
        [JsonProperty(PropertyName = "enableOffStreeParking")]
        public bool EnableOffStreeParking { get; set; }

        [JsonProperty(PropertyName = "enableOnStreetParking")]
        public bool EnableOnStreetParking { get; set; }

        /// <summary>
        /// Nullable, so a filter with no clearance set and one with 0 compare as different in
        /// IsChanged, because null != 0 is true for a lifted comparison, even though both mean
        /// none.
        /// </summary>
        [JsonProperty(PropertyName = "maxClearance")]
        public float? MaxClearance { get; set; }

        [JsonProperty(PropertyName = "ubipayAvailable")]
        public bool UbipayAvailable { get; set; }

        [JsonProperty(PropertyName = "chargingAvailable")]
        public bool ChargingAvailable { get; set; }

        [JsonProperty(PropertyName = "valetAvailable")]
        public bool ValetAvailable { get; set; }

        [JsonProperty(PropertyName = "disabledSpaceAvailable")]
        public bool DisabledSpaceAvailable { get; set; }

        public FilterModel()
        {
        }

        /// <summary>
        /// An unstored copy of the filter's settings.
        /// </summary>
        public FilterModel(FilterModel source)
        {
            // The new object is not added to any Realm here, so changing it leaves the source
            // untouched until it is written back.
            EnableOffStreeParking = source.EnableOffStreeParking;
            EnableOnStreetParking = source.EnableOnStreetParking;
            MaxClearance = source.MaxClearance;
            UbipayAvailable = source.UbipayAvailable;
            ChargingAvailable = source.ChargingAvailable;
            ValetAvailable = source.ValetAvailable;
            DisabledSpaceAvailable = source.DisabledSpaceAvailable;
        }

        public bool IsChanged(FilterModel other)
        {
            // True as soon as any one of the seven settings differs; two filters with all settings
            // equal give false.
            return EnableOffStreeParking != other.EnableOffStreeParking
                || EnableOnStreetParking != other.EnableOnStreetParking
                || MaxClearance != other.MaxClearance
                || UbipayAvailable != other.UbipayAvailable
                || ChargingAvailable != other.ChargingAvailable
                || ValetAvailable != other.ValetAvailable
                || DisabledSpaceAvailable != other.DisabledSpaceAvailable;
        }
    }
}
