using System;

namespace CenterSpace.NMath.Core {
    /// <summary>
    /// Enumeration of point positions relative to collections.
    /// </summary>
    public enum Position {
        /// <summary>
        /// The start position of a collection.
        /// </summary>
        Start = 0,
        /// <summary>
        /// The midpoint position of collections, the midpoint of matrix/vector, etc.
        /// </summary>
        MidPoint = -2,
        /// <summary>
        /// The end of the collection, same as <c>EndPoint.End</c>.
        /// </summary>
        End = -1
    }
}
