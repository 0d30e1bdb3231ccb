using System.Collections.Generic;

namespace ValmeRio.Models
{
    /// <summary>
    /// This class compares VallaraSegmentModel
    /// Ref: https://stackoverflow.com/questions/9019432/implementing-iequalitycomparer-for-two-different-objects
    /// </summary>
    public class VallaraSegmentModelComparer : IEqualityComparer<VallaraSegmentModel>
    {
        /// <summary>
        /// Determines whether the specified VallaraSegmentModel instances are considered equal.
        /// </summary>
        /// <returns>true if the specified objects are equal; otherwise, false.</returns>
        /// <param name="x">The first VallaraSegmentModel object of type <paramref name="x" /> to compare.</param>
        /// <param name="y">The second VallaraSegmentModel object of type <paramref name="y" /> to compare.</param>
        public bool Equals(VallaraSegmentModel x, VallaraSegmentModel y)
        {
            // Segments are equal by Id alone and all other fields are ignored, so Distinct keeps
            // the first segment of each Id. A null argument throws.
            return x.Id == y.Id;
        }

        /// <summary>
        /// Get hash code for comparing
        /// </summary>
        /// <returns>The hash code.</returns>
        /// <param name="obj">The Object for which the hash code is to be returned.</param>
        public int GetHashCode(VallaraSegmentModel obj)
        {
            // Uses Id as the hash, which stays consistent with Equals.
            return obj.Id;
        }
    }

}
