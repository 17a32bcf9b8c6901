using System;
using System.Collections;

namespace CenterSpace.NMath.Core {
    /// <summary>
    /// Interface for a float enumerator
    /// </summary>
    public interface IFloatEnumerator : IEnumerator {
        /// <summary>
        /// Gets the current float in the enumeration.
        /// </summary>
        /// <value>The current float.</value>
        new float Current { get; }
    }
}
