namespace CenterSpace.NMath.Core {

    /// <summary>
    /// Type of norm to compute of a vector/matrix.
    /// </summary>
    public enum NormType {

        /// <summary>
        /// Infinity Norm.
        /// </summary>
        InfinityNorm,

        /// <summary>
        /// One Norm.
        /// </summary>
        OneNorm

    }; // NormType
}
