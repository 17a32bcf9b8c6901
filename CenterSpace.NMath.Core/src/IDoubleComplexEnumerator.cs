using System;
using System.Collections;

namespace CenterSpace.NMath.Core {
     /// <summary>
    /// Interface for a DoubleComplex enumerator
    /// </summary>
    public interface IDoubleComplexEnumerator : IEnumerator {
        /// <summary>
        /// Gets the current DoubleComplex in the enumeration.
        /// </summary>
        /// <value>The current DoubleComplex.</value>
        new DoubleComplex Current { get; }
    }
}
