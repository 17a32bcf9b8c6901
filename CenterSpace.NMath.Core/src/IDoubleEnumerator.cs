using System;
using System.Collections;

namespace CenterSpace.NMath.Core {
    /// <summary>
    /// Interface for a double enumerator
    /// </summary>
    public interface IDoubleEnumerator : IEnumerator {
        /// <summary>
        /// Gets the current double in the enumeration.
        /// </summary>
        /// <value>The current double.</value>
        new double Current { get; }
    }
}
