using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

    /// <summary>
    /// Thrown when a matrix is singular.
    /// </summary>
    [Serializable]
    public class SingularMatrixException : NMathException {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SingularMatrixException() : base() { }

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="s">message</param>
        public SingularMatrixException(string s) : base(s) { }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        /// <param name="s">message</param>
        /// <param name="e">inner exception</param>
        public SingularMatrixException(string s, Exception e) : base(s, e) { }

        #region ISerializable

        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">streaming context</param>
        protected SingularMatrixException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
        #endregion // ISerializable

    } // SingularMatrixException
}
