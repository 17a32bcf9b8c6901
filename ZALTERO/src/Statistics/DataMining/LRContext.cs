/*
 * Pairs a predictor table with a response and supplies the inner products that least-squares
 * fitters need. Centering and scaling are never written into the data. CenterY, CenterX and ScaleX
 * only store means or scalings and set flags, and Col, Row and SubRow apply them each time a
 * column or row is read, so Dot, XtX, XtWX, XtY and Xb all see the same transformed view. A fitter
 * calls Init, takes YMean, XMeans or XScalings from the raw view, passes them back, and afterwards
 * Reset restores the raw view. The class also builds new contexts from basis expansions and from
 * row or column subsets.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

using ZALTERO.Collections;

namespace ZALTERO.Statistics.DataMining
{
    [Serializable]
	public class LRContext
	{
        private IPredictor xd;
        private VectorData yd;
        public int Rows { get { return yd.Length; } }
        public int Cols { get { return xd.Cols; } }
        public VectorData Output { get { return yd; } }
        /// <summary>
        /// Returns a clone, so callers may transform it in place without changing the stored
        /// response.
        /// </summary>
        public VectorData OutputCopy { get { return yd.Clone() as VectorData; } }
        public IPredictor Input { get { return xd.OriginalInput; } }
        public string GetVariableName(int index) { return xd.GetColumnName(index); }
        public Basis GetVariableBasis(int index) { return xd.GetBasis(index); }

        //when they are centered, there are shortcuts.
        private bool xCentered = false;
        private bool xScaled = false;
        private bool yCentered = false;
        internal bool XCentered { get { return xCentered; } }
        internal bool XScaled { get { return xScaled; } }
        internal bool YCentered { get { return yCentered; } }

        //caches
        private double meanY = double.NaN;
        /// <summary>
        /// meanY is subtracted only while yCentered is set, and ssY stays NaN until RSS first needs
        /// it.
        /// </summary>
        private double ssY = double.NaN;
        private DoubleVector xMeans = null;
        private DoubleVector xScalings = null;

        /// <summary>
        /// Clears the flags and caches together, so every later read sees untransformed data and
        /// ssY is recomputed on next use.
        /// </summary>
        internal void Reset()
        {
            xScaled = false;
            xCentered = false;
            yCentered = false;
            meanY = double.NaN;
            ssY = double.NaN;
            xMeans = null;
            xScalings = null;
        }
        internal virtual void Init(ILogger logger)
        {
            Reset();
        }

        #region intermediate values required for intermediate computation
        internal double Dot(int col1, int col2)
        {
            return NMathFunctions.Dot(Col(col1), Col(col2));
        }
        /// <summary>
        /// Only records the mean. ssY is invalidated because the sum of squares changes, while
        /// YMean and XtY(DoubleVector) ignore this setting.
        /// </summary>
        internal void CenterY(double mu)
        {
            meanY = mu;
            ssY = double.NaN;
            yCentered = true;
        }
        /// <summary>
        /// Keeps the caller's vector itself, whereas ScaleX stores a clone.
        /// </summary>
        internal void CenterX(DoubleVector dv)
        {
            xMeans = dv;
            xCentered = true;
        }
        internal void ScaleX(DoubleVector dv)
        {
            xScalings = dv.Clone() as DoubleVector;
            // Each scaling is raised to at least EPS, so a zero-norm column is divided by EPS in
            // Col and Row rather than by zero.
            for (int i = 0; i < xScalings.Length; i++)
                xScalings[i] = Math.Max(xScalings[i], Functions.EPS);
            xScaled = true;
        }
        /// <summary>
        /// Fills only the upper triangle (col &gt;= row) of the symmetric result and multiplies
        /// each transformed column element-wise by w before the dot products. Progress is reported
        /// per row in whole percent, so three columns report 33, 66 and 100.
        /// </summary>
        internal DoubleSymmetricMatrix XtWX(ILogger logger, DoubleVector w)
        {
            int p = Cols;
            DoubleSymmetricMatrix xtwx = new DoubleSymmetricMatrix(p);
            for (int row = 0; row < p; row++)
            {
                DoubleVector trow = Col(row);
                trow *= w;
                for (int col = row; col < p; col++)
                {
                    DoubleVector ccol = Col(col);
                    xtwx[row, col] = NMathFunctions.Dot(trow, ccol);
                }
                logger.SetProgress((row + 1) * 100 / p);
            }
            return xtwx;
        }
        internal double Dot(int col, DoubleVector y)
        {
            return NMathFunctions.Dot(y, Col(col));
        }
        /// <summary>
        /// Centers a copy of the response when CenterY was called, then dots it with each
        /// transformed column.
        /// </summary>
        internal DoubleVector XtY()
        {
            double[] x = new double[Cols];
            DoubleVector yVec = (DoubleVector)OutputCopy;
            if(yCentered)
                yVec -= meanY;
            for (int i = 0; i < x.Length; i++)
                x[i] = Dot(i, yVec);
            return new DoubleVector(x);
        }
        /// <summary>
        /// Uses y2 exactly as given and applies no response centering.
        /// </summary>
        internal DoubleVector XtY(DoubleVector y2)
        {
            double[] x = new double[Cols];
            for (int i = 0; i < x.Length; i++)
                x[i] = Dot(i, y2);
            return new DoubleVector(x);
        }
        /// <summary>
        /// Computes fitted values from the active columns only, so w needs one entry per member of
        /// active, in the same order.
        /// </summary>
        internal DoubleVector Xb(DoubleVector w, Subset active)
        {
            DoubleVector xi = new DoubleVector(Rows);
            for (int row = 0; row < xi.Length; row++)
            {
                DoubleVector trow = SubRow(row, active);
                xi[row] = NMathFunctions.Dot(trow, w);
            }
            return xi;
        }
        /// <summary>
        /// Returns X'v restricted to the active columns, with one entry per member of active.
        /// </summary>
        internal DoubleVector bX(DoubleVector v, Subset active)
        {
            DoubleVector yi = new DoubleVector(active.Length);
            for (int col = 0; col < yi.Length; col++)
            {
                DoubleVector ccol = Col(active[col]);
                yi[col] = NMathFunctions.Dot(v, ccol);
            }
            return yi;
        }
        /// <summary>
        /// Mean of the raw response, whatever the centering state.
        /// </summary>
        internal double YMean()
        {
            return NMathFunctions.Mean((DoubleVector)Output);
        }
        /// <summary>
        /// When the response is centered, this is the total sum of squares about the stored mean.
        /// </summary>
        internal double YSumOfSquares()
        {
            DoubleVector yVec = (DoubleVector)OutputCopy;
            if (yCentered)
                yVec -= meanY;
            return NMathFunctions.SumOfSquares(yVec);
        }
        internal DoubleVector XMeans()
        {
            // Once the columns are centered, Col returns mean-shifted columns, so recomputing
            // means here would yield zeros and a second CenterX would replace the real means with
            // them.
            if (xCentered)
                throw new Exception("Invalid operation: columns have already been centered.");
            double[] x = new double[Cols];
            for (int i = 0; i < x.Length;i++ )
                x[i] = NMathFunctions.Mean(Col(i));
            return new DoubleVector(x);
        }
        internal DoubleVector XScalings()
        {
            if (xScaled)
                throw new Exception("Invalid operation: columns have already been centered.");
            double[] x = new double[Cols];
            // Each entry is the Euclidean norm of the column as currently read, so after CenterX
            // it is the norm of the centered column.
            for (int i = 0; i < x.Length; i++)
                x[i] = Math.Sqrt(NMathFunctions.SumOfSquares(Col(i)));
            return new DoubleVector(x);
        }

        /// <summary>
        /// Uses RSS = y'y + b'X'Xb - 2 X'y·b, which avoids forming residuals. ssY is taken from the
        /// response, centered when YCentered is set, and cached until Reset.
        /// </summary>
        internal double RSS(DoubleVector b, DoubleSymmetricMatrix xtx, DoubleVector xty)
        {
            if (b.Length != Cols)
                throw new Exception("Size does not match.");
            if (double.IsNaN(ssY))
                ssY = YSumOfSquares();
            double rss = ssY + NMathFunctions.Dot(MatrixFunctions.Product(b, xtx), b) - 2.0 * NMathFunctions.Dot(xty, b);
            // Rounding in the subtraction can push a perfect fit slightly below zero, so the
            // result is floored at VirtualZero.
            return Math.Max(NStat.VirtualZero, rss);
        }
        #endregion

		#region constructors
        public LRContext(DoubleMatrix x, DoubleVector y, string[]xNames,string yName):this(new MatrixData(x,null,xNames),new VectorData(y,yName))
        {
        }
        public LRContext(DoubleMatrix x, DoubleVector y):this(new MatrixData(x), new VectorData(y, "Y"))
        { }
        public LRContext(VectorData[] input,VectorData output):this(new MatrixData(input),output)
        { }

        /// <summary>
        /// The response is column yIndex of md. The predictors come from md.C, which is given the
        /// negated, one-shifted index, so yIndex 0 passes -1.
        /// </summary>
        public LRContext(MatrixData md, int yIndex)
        {
            xd = md.C(new int[] { -(yIndex + 1) });
            yd = md.Col(yIndex);
        }
        public LRContext(IPredictor pred, VectorData vd)
        {
            xd = pred;
            yd = vd;
        }
		#endregion

        /// <summary>
        /// True for up to 2000 columns, or when rows outnumber columns. For example, 3000 columns
        /// over 100 rows gives false.
        /// </summary>
        internal virtual bool UseGram { get { return Cols <= 2000 || Rows > Cols; } }
        /// <summary>
        /// Copies the raw matrix and applies the same centering and scaling that Col uses before
        /// decomposing it.
        /// </summary>
        internal SVD GetSVD()
        {
            DoubleMatrix x = xd.DataCopy;
            if (xCentered)
                NMath.CenterColumns(x, xMeans);
            if (xScaled)
                NMath.ScaleColumns(x, xScalings);
            return new SVD(x);
        }
        /// <summary>
        /// Only the upper triangle is assigned, and each entry is a Dot of two transformed columns.
        /// </summary>
        internal DoubleSymmetricMatrix XtX(ILogger logger)
        {
            int p = Cols;
            DoubleSymmetricMatrix xtx = new DoubleSymmetricMatrix(p);
            for (int row = 0; row < p; row++)
            {
                for (int col = row; col < p; col++)
                    xtx[row, col] = Dot(row, col);
                logger.SetProgress((row + 1) * 100 / p);
            }
            return xtx;
        }
        internal DoubleVector Xb(DoubleVector b)
        {
            DoubleVector xi = new DoubleVector(Rows);
            for (int row = 0; row < xi.Length; row++)
                xi[row] = NMathFunctions.Dot(Row(row), b);
            return xi;
        }
        internal DoubleVector bX(DoubleVector b)
        {
            DoubleVector yi = new DoubleVector(Cols);
            for (int col = 0; col < yi.Length; col++)
            {
                yi[col] = NMathFunctions.Dot(b, Col(col));
            }
            return yi;
        }
        /// <summary>
        /// Centering comes before scaling. This matches XScalings, which measures norms after
        /// CenterX.
        /// </summary>
        internal DoubleVector Col(int col)
        {
            DoubleVector v = (DoubleVector)xd.Col(col);
            if (XCentered) v -= xMeans[col];
            if (XScaled) v /= xScalings[col];
            return v;
        }
        internal DoubleVector[] Col(Subset subset)
        {
            DoubleVector[] c = new DoubleVector[subset.Length];
            for (int i = 0; i < c.Length; i++)
                c[i] = Col(subset[i]);
            return c;
        }
        /// <summary>
        /// Builds a basis list over the current predictors, passing true for the flag that
        /// PolyExpansion exposes as addOriginal, adds an intercept, and shares the same response
        /// object.
        /// </summary>
        public LRContext AddIntecept()
        {
            BasisList bl=new BasisList(xd, true);
            bl.AddIntercept();
            return new LRContext(bl,yd);
        }
        public LRContext PolyExpansion(bool addOriginal)
        {
            BasisList bl = new BasisList(xd, addOriginal);
            bl.AddPolyBasis(2);
            return new LRContext(bl,yd);
        }
        /// <summary>
        /// Expands each predictor with NCSBasis. A column with a single distinct value is skipped,
        /// and a column with at most maxKnot distinct values uses all of them as knots. Otherwise
        /// the knots are taken from the sorted raw data at evenly spaced ranks.
        /// </summary>
        public LRContext NCSExpansion(int maxKnot)
        {
            BasisList bl = new BasisList(xd, false);
            for (int i = 0; i < xd.Cols; i++)
            {
                DoubleVector data = (DoubleVector)xd.Col(i);
                DoubleVector uData = NMath.Unique(data);
                if (uData.Length == 1)
                {
                    //cannot find knots;
                    continue;
                }
                if (uData.Length <= maxKnot)
                    bl.AddRange(NCSBasis.Expand(xd.GetBasis(i), uData.ToArray()));
                else
                {
                    double[] sData = data.ToArray();
                    Array.Sort(sData);

                    double[] knots = new double[maxKnot];
                    for (int j = 0; j < maxKnot; j++)
                    {
                        // The rank floor((j+1)·n/(maxKnot+1)) stays below n. With n = 10 and
                        // maxKnot = 3 the knots are sData[2], sData[5] and sData[7].
                        int index = (int)Math.Floor((double)(j + 1) * sData.Length / (maxKnot + 1));
                        knots[j] = sData[index];
                    }
                    bl.AddRange(NCSBasis.Expand(xd.GetBasis(i), knots));
                }
            }
            return new LRContext(bl,yd);
        }
        /// <summary>
        /// Uses the same knot selection as NCSExpansion but expands with CSBasis.
        /// </summary>
        public LRContext CSExpansion(int maxKnot)
        {
            BasisList bl = new BasisList(xd, false);
            for (int i = 0; i < xd.Cols; i++)
            {
                DoubleVector data = (DoubleVector)xd.Col(i);
                DoubleVector uData = NMath.Unique(data);
                if (uData.Length == 1)
                {
                    //cannot find knots;
                    continue;
                }
                if (uData.Length <= maxKnot)
                    bl.AddRange(CSBasis.Expand(xd.GetBasis(i), uData.ToArray()));
                else
                {
                    double[] sData = data.ToArray();
                    Array.Sort(sData);

                    double[] knots = new double[maxKnot];
                    for (int j = 0; j < maxKnot; j++)
                    {
                        int index = (int)Math.Floor((double)(j + 1) * sData.Length / (maxKnot + 1));
                        knots[j] = sData[index];
                    }
                    bl.AddRange(CSBasis.Expand(xd.GetBasis(i), knots));
                }
            }
            return new LRContext(bl,yd);
        }

        /// <summary>
        /// Subtracts the whole mean vector and divides by the whole scaling vector, so the row
        /// matches the transformed columns.
        /// </summary>
        internal DoubleVector Row(int row)
        {
            DoubleVector v = (DoubleVector)xd.Row(row);
            if (XCentered)v-=xMeans;
            if (XScaled)v/=xScalings;
            return v;
        }
        /// <summary>
        /// Means and scalings are cut to the same subset so that they line up with the selected
        /// entries.
        /// </summary>
        internal DoubleVector SubRow(int row,Subset subset)
        {
            DoubleVector v = (DoubleVector)xd.SubRow(row, subset);
            if (XCentered)v-=NMath.SubVector(xMeans,subset);
            if (XScaled) v/=NMath.SubVector(xScalings, subset);
            return v;
        }
        /// <summary>
        /// Selects the same rows from both predictors and response, and the new context starts
        /// untransformed.
        /// </summary>
        public LRContext this[Subset subset]
        {
            get
            {
                IPredictor sub1 = xd.GetSubset(SubTableType.SubRows, subset);
                VectorData sub2 = yd[subset];
                return new LRContext(sub1, sub2);
            }
        }
        public LRContext this[SubTableType type,Subset subset]
        {
            get
            {
                IPredictor sub1 = xd.GetSubset(type,subset);
                // A row subset cuts the response too, while any other subset type keeps the full
                // response.
                VectorData sub2 = (type == SubTableType.SubRows) ? yd[subset] : yd;
                return new LRContext(sub1, sub2);
            }
        }
        /// <summary>
        /// Writes the response first, then each raw predictor column, with no centering or scaling
        /// applied.
        /// </summary>
        public TableData ToTableData()
        {
            TableData td = new TableData();
            td.Name = xd.Name;
            td.AddColumn(new TDNumericColumn(yd.Name, (double[])yd));
            for (int j = 0; j < Cols; j++)
            {
                td.AddColumn(new TDNumericColumn(xd.GetColumnName(j), (double[])xd.Col(j)));
            }
            return td;
        }
        public void Save(string fileName)
        {
            ToTableData().Save(Logger.Empty, true, true, fileName);
        }
	}
}
