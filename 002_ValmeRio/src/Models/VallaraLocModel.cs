/*
 * Pairs a map point with a zoom level.
 */
namespace ValmeRio.Models
{
    // VALLARA Location Model
    public class VallaraLocModel
    {
        public LatLngModel LatLng { get; set; }

        public double Zoom { get; set; }
    }
}
