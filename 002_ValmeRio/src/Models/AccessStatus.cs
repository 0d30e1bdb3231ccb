/*
 * Lists the car park access states with fixed numeric codes. EnumMember gives each one a text
 * form, such as "Pending Approval" for Pending.
 */
using System.Runtime.Serialization;

namespace ValmeRio.Models
{
    public enum AccessStatus
    {
        [EnumMember(Value = "None")]
        None = 0,

        [EnumMember(Value = "Pending Approval")]
        Pending = 1,

        [EnumMember(Value = "Approved")]
        Approved = 2,

        [EnumMember(Value = "Rejected")]
        Rejected = 3
    }
}
