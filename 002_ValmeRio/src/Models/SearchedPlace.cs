/*
 * Stores a searched place in the local Realm database, keyed by PlaceId, with its texts,
 * coordinates and last-searched date kept as a string.
 */
using Realms;

namespace ValmeRio.Models
{
    public class SearchedPlace : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public string PlaceId { get; set; }

        [Preserve]
        public string PrimaryText { get; set; }

        [Preserve]
        public string SecondaryText { get; set; }

        [Preserve]
        public double Latitude { get; set; }

        [Preserve]
        public double Longitude { get; set; }

        [Preserve]
        public string LastSearchedDate { get; set; }
    }
}
