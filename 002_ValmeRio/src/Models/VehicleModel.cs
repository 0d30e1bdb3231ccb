/*
 * Holds a vehicle record as exchanged in JSON, with copy, serialize and parse helpers. ToJson and
 * GetModel use the same JsonProperty keys, so a string produced by one reads back through the
 * other.
 */
using System;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class VehicleModel
    {
        [JsonProperty(PropertyName = "id")]
        public int VehicleId { get; set; }

        [JsonProperty(PropertyName = "countryId")]
        public int CountryId { get; set; }

        [JsonProperty(PropertyName = "countryName")]
        public string CountryName { get; set; }


        [JsonProperty(PropertyName = "stateId")]
        public int StateId { get; set; }

        [JsonProperty(PropertyName = "stateName")]
        public string StateName { get; set; }


        [JsonProperty(PropertyName = "licensePlate")]
        public string LicensePlate { get; set; }

        [JsonProperty(PropertyName = "active")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Desc { get; set; }


        [JsonProperty(PropertyName = "vehicleTypeId")]
        public int VehicleTypeId { get; set; }

        [JsonProperty(PropertyName = "vehicleTypeName")]
        public string VehicleTypeName { get; set; }


        /// <summary>
        /// Copies every field of model into this instance rather than a new one, and returns this
        /// so calls can be chained. A null model throws NullReferenceException.
        /// </summary>
        public VehicleModel Clone(VehicleModel model)
        {
            VehicleId = model.VehicleId;
            CountryId = model.CountryId;
            CountryName = model.CountryName;
            StateId = model.StateId;
            StateName = model.StateName;
            LicensePlate = model.LicensePlate;
            IsActive = model.IsActive;
            Desc = model.Desc;
            VehicleTypeId = model.VehicleTypeId;
            VehicleTypeName = model.VehicleTypeName;

            return this;
        }

        /// <summary>
        /// Writes the JsonProperty names, such as "id" for VehicleId and "description" for Desc,
        /// using default serializer settings.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Returns null for null or empty text, for malformed JSON because the exception is caught,
        /// and for the literal JSON null. Otherwise it returns the parsed model.
        /// </summary>
        public static VehicleModel GetModel(string json)
        {
            VehicleModel model = null;

            if (string.IsNullOrEmpty(json))
                return model;

            try {
                model = JsonConvert.DeserializeObject<VehicleModel>(json);
            } catch (Exception) {
                // do nothing
            }

            return model;
        }
    }
}
