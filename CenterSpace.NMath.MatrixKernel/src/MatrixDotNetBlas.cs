using System;

namespace CenterSpace.NMath.MatrixKernel {

/// <summary>
/// Declares no members; only the implicit public parameterless constructor exists.
/// </summary>
public class MatrixDotNetBlas {

} // end class MatrixDotNetBlas
} // end namespace CenterSpace.NMath.MatrixKernel
