/*
 * Names the single rate sort order, early bird, with its text form.
 */
using System.Runtime.Serialization;

namespace ValmeRio.Models
{
    public enum RateSortOrder
    {
        [EnumMember(Value = "Early Bird")]
        earlyBird = 0
    }
}
