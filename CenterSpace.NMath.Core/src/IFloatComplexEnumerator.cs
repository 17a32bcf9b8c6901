using System;
using System.Collections;

namespace CenterSpace.NMath.Core {
     /// <summary>
    /// Interface for a FloatComplex enumerator
    /// </summary>
    public interface IFloatComplexEnumerator : IEnumerator {
        /// <summary>
        /// Gets the current FloatComplex in the enumeration.
        /// </summary>
        /// <value>The current FloatComplex.</value>
        new FloatComplex Current { get; }
    }
}
