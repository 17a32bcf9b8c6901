/*
 * Declares a named normalization that maps one MatrixData to another.
 */
using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataProcess
{
    public interface IMatrixNormalizationMethod
    {
        MatrixData Normalize(MatrixData md);
        string NormalizationMethodName{get;}
    }
}
