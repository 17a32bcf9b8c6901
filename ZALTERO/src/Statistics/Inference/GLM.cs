namespace ZALTERO.Statistics.Inference
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Text;
	using ZALTERO.Collections;
	using CenterSpace.NMath.Core;
	using CenterSpace.NMath.Matrix;
	
	/// <summary>
	/// The class GLM implements the General Lease Square Estimation class.
	/// </summary>
	public class GLM
	{
		#region Constructors an Initializations
		
		/// <summary>
		/// Constructs a GLM class.
		/// </summary>
		/// <param name="data">The dataset for the model</param>
		/// <param name="classString">The indices of the classes variables in the
		/// dataset separated by white space.</param>
		/// <param name="model">The model similar to SAS GLM for invoking 
		/// browser.Model function.</param>
		public GLM(ITableData data, string classString, string model)
		{
			// Class names are resolved to column indices here. A name that is not a column stops
			// construction before any model work.
			string[] classStrings = Functions.Split(classString);
			int[] classes = new int[classStrings.Length];
			
			for (int i = 0; i < classStrings.Length; i++)
			{
				int index = data.IndexOfColumn(classStrings[i]);
				if (index < 0)
					throw new Exception("Class:" + classStrings[i] + " was not found.");
				classes[i] = index;
			}
			
			Assign(data, classes, model);
		}
			
		/// <summary>
		/// Constructs a GLM class. Constructor for internal use.
		/// </summary>
		/// <param name="data">The dataset for the model.</param>
		/// <param name="classes">The column indices of class variables.</param>
		/// <param name="model">The model string similar to SAS model statement.</param>
		/// <exception cref="Exception">An error occurred accessing data and model.</exception>
		public GLM(ITableData data, int[] classes, string model)
		{
			Assign(data, classes, model);
		}

		/// <summary>
		/// Constructs a GLM class from the GLMEasyInfo.
		/// </summary>
		/// <param name="data">The data table for the model.</param>
		/// <param name="glmInfo">The GLM easy information.</param>
		/// <exception cref="Exception">An error occurred accessing data and model.</exception>
		public GLM(ITableData data, GLMEasyInfo glmInfo)
		{
			// Steps run in a fixed order. Assign builds the model first, and the SS contrasts,
			// LS-means and estimates that follow all need its columns and basis.
			Assign(data, glmInfo.Classes, glmInfo.Model);
			
			// Compute original type of F tests regardless of F test check box.
			// Selection of sum of square type is the same as SAS GLM.
			if (glmInfo.FTest || glmInfo.FTestSS)
				AddSSContrast(glmInfo.SSType);

			// Add LS Means.
			if (glmInfo.LSMean != null)
			{
				string[] lsmeans = new String[glmInfo.LSMean.Length];
				for (int i = 0; i < lsmeans.Length; i++)
					lsmeans[i] = data.GetColumnName(glmInfo.LSMean[i]);
				
				// Note: LSMean always uses '*' as the separator.
				AddLSMean(Functions.ToString(lsmeans, "*"));
			}

			// Easy estimate comparison.
			if (glmInfo.EasyEstimateTerm != null && glmInfo.EasyEstimates.Length > 0)
				CompareLSMean(glmInfo.EasyEstimateTerm, glmInfo.EasyEstimates);
	
			// Add estimates
			if (glmInfo.CustomizedEstimates != null)
			{
				for (int i = 0; i < glmInfo.CustomizedEstimates.Cols; i++)
					AddCustomizedEstimate(glmInfo.CustomizedEstimates.Col(i));
			}
		}

#endregion
		
		#region Initialization Utility Functions
		
		/// <summary>
		/// Shared setup for every constructor. Class names are checked first, then the index maps
		/// are built, and ConstructModel runs last because it needs data, model, classOrder and
		/// classSet.
		/// </summary>
		private void Assign(ITableData data, int[] classes, string model)
		{
			// Make sure there is no * and space in the strings.
			for (int i = 0; i < classes.Length; i++)
			{
				string varName = data.GetColumnName(classes[i]);
				// '*' joins crossed terms and space separates model terms, so a class name holding
				// either could not be parsed back out of the model string.
				if (varName.IndexOfAny(new Char[]{'*', ' '}) >= 0)
					throw new Exception("Model term:" + varName + 
						" is not valid. Special chars (,;*) and space can not be used.");
			}
			
			this.data = data;
			this.model = model;

			// Maps a class column index to its position in the class list given by the caller.
			// OrderByClassOrder uses this so that A*B and B*A build the same factor, with levels
			// in the same order.
			classOrder = new Dictionary();
			for (int i = 0; i < classes.Length; i++)
			{
				int colIndex = classes[i];
				int value = i;
				classOrder.Add(colIndex, value);
			}
			
			classSet = new IndexSet(data.Cols);
			classPos = (int[])classes.Clone();

			foreach (int index in classes)
				classSet.Add(index);

			// The result collections are created after the model is built, so none exist yet if
			// ConstructModel throws.
			ConstructModel();

			customizedEstimates = new ArrayList();
			estimates = new ArrayList();
			lsmeans = new SortedList();
			contrasts = new ArrayList();
			ssContrasts = new SortedList();
		}

		/// <summary>
		/// Turns a term name into its index. An unknown name throws instead of returning -1, so
		/// callers never index terms with -1.
		/// </summary>
		private int CheckTerm(string term)
		{
			int index = IndexOfTerm(term);
			if (index < 0)
				throw new Exception("Term:" + term + " was not found.");
			return index;
		}

		/// <summary>
		/// Sets the random terms of the model.
		/// </summary>
		/// <param name="randomTerms">The names of the random terms.</param>
		public void SetRandom(string[] randomTerms)
		{
			// Replaces any earlier random terms. GetEMS reads randomIndices, so one of the
			// SetRandom overloads must run before EMS is requested.
			randomIndices = new int[randomTerms.Length];
			for (int i = 0; i < randomTerms.Length; i++)
				randomIndices[i] = CheckTerm(randomTerms[i]);
		}

		/// <summary>
		/// Sets the random terms of the model.
		/// </summary>
		/// <param name="randomString">The names of the random terms separated by white space.</param>
		public void SetRandom(string randomString)
		{
			SetRandom(Functions.Split(randomString));
		}

		#endregion

		#region Public Access Properties

		/// <summary>
		/// Gets the collection of lsmeans currently stored in this GLM object.
		/// </summary>
		public ICollection LSMeansKeys
		{
			get {return lsmeans.Keys;}
		}

		/// <summary>
		/// Gets the test results of estimates as a ReadOnlyCollection.
		/// </summary>
		public ArrayList Estimates
		{
			get {return ArrayList.ReadOnly(estimates);}
		}

		/// <summary>
		/// Gets the model terms.
		/// </summary>
		public IModelTerm[] Terms
		{
			get {return terms;}
		}

		/// <summary>
		/// Gets the number of terms (including intercept).
		/// </summary>
		public int TermNo
		{
			get {return terms.Length;}
		}
		
		/// <summary>
		/// Gets the number of X columns (including Intercept).
		/// </summary>
		public int Cols
		{
			get {return columns.Length;}
		}

		/// <summary>
		/// Gets the general form of estimates.
		/// </summary>
		/// <returns>TableData object that contains the estimability information.</returns>
		public TableData GetGeneralForm()
		{
			TableData td = new TableData();
			td.RowHeader = "Effect";
			td.AddColumn(new TDStringColumn("Coefficients"));

			// Basis columns are labelled L1..Lr in basis order. Each non-basis column is then
			// written as a combination of those labels, using its h column.
			for (int i = 0; i < gsIndices.Length; i++)
				td.AddRow(gsIndices[i], new string[]{"L" + (i + 1)});
			
			for (int j = 0; j < h.Cols; j++)
			{
				StringBuilder sb = new StringBuilder();
				DoubleVector hj = h.Col(j);
				for (int i = 0; i < hj.Length; i++)
				{
					double x = hj[i];
					// Coefficients within eps of 0 are dropped. Coefficients within eps of +1 or
					// -1 are written as a bare label. Others are written with 4 digits. A leading
					// '+' is left out only for the first term. Example: an h column (1, 0, -0.5)
					// becomes "L1-0.5*L3".
					if (Math.Abs(x) < eps)
						continue;

					if (Math.Abs(1.0 - x) < eps)
						if (sb.Length != 0)
							sb.Append("+L" + (i + 1));
						else
							sb.Append("L" + (i + 1));
					else if (Math.Abs(1.0 + x) < eps)
						sb.Append("-L" + (i + 1));
					else
					{
						string s = Functions.ToString(x, 4);
						
						if (x > 0)
							if (sb.Length != 0)
								sb.Append("+" + s + "*L" + (i + 1));
							else
								sb.Append(s + "*L" + (i + 1));
						else
							sb.Append(s + "*L" + (i + 1));
					}
				}
				
				td.AddRow(nonGSIndices[j], new String[]{sb.ToString()});
			}

			// Rows are added by column index in two groups (basis, then non-basis). Sorting by key
			// restores X column order before the keys are replaced by the column names.
			td.SortRowsByKeys(SortingType.Ascending);
			td.SetRowKeys(colNames);
			return td;
		}

#endregion

		#region Utility Functions

		/// <summary>
		/// The method orders the indices by class orders specified by the user.
		/// </summary>
		/// <param name="indices">The indices of the terms to be ordered.</param>
		/// <returns>the ordered indices.</returns>
		private int[] OrderByClassOrder(int[] indices)
		{
			// An empty list is returned as is, so the covariate-only branch of SplitTerm passes
			// through.
			if (indices.Length == 0)
				return indices;

			int[] orders = new int[indices.Length];

			for (int i = 0; i < orders.Length; i++)
				orders[i] = classOrder.GetIntValue(indices[i]);

			// Sorts the given class indices by their position in the class list. Example: class
			// list (B, A) and term A*B give order B, A.
			int[] sortKeys = Functions.Order(orders);

			for (int i = 0; i < orders.Length; i++)
				orders[i] = indices[sortKeys[i]];

			return orders;
		}

		
		/// <summary>
		/// Gets the product of the columns without encoding.
		/// </summary>
		/// <param name="covariateIndices">An array of numeric terms.</param>
		/// <returns>A product of the columns.</returns>
		/// <example>
		/// covariate = {&amp;x1 and &amp;x2}.
		/// GetCovariate() = &amp;x1 *&amp; &amp;x2.</example>
		private VectorData GetCovariate(int[] covariateIndices)
		{
			// The product runs over all listed covariates element by element. Example: x1 = 2 and
			// x2 = 3 in a row give 6. Every listed column must be numeric.
			VectorData[] terms = new VectorData[covariateIndices.Length];
			for (int i = 0; i < terms.Length; i++)
			{
				if (data.GetColumnType(covariateIndices[i]) != ColumnType.Numerical)
					throw new Exception("Term:" + data.GetColumnName(covariateIndices[i]) + " is not numeric.");
				terms[i] = (VectorData)data.GetSample(covariateIndices[i]);
			}
			return VectorData.Product(terms);
		}
		
		private Factor GetFactor(int[] classIndices)
		{
			Factor[] terms = new Factor[classIndices.Length];
			for (int i = 0; i < terms.Length; i++)
				terms[i] = data.GetFactor(classIndices[i]);
			return Factor.Combine(terms);
		}
		#endregion
	
		#region Model Construction Functions

		// Main function for constructing model terms.
		// 1. A term without * and () is the intercept, a main effect or a covariate.
		//    It is recognized as a class or covariate automatically.
		// 2. A term with * is a crossed term of classes and/or covariates.
		// 3. A term with () is a nested term, e.g. "A(B C)".
		// Terms with both * and () are not supported.
		private IModelTerm SplitTerm(string term, out IntList termIndicesList)
		{
			termIndicesList = new IntList();

			// Check for * and ().
			bool hasTimes = term.IndexOf("*") > 0;
			bool hasParentheses = term.IndexOf("(") > 0;
			
			// Parsing a term is too complicated - disallow * and ().
			if (hasTimes)
				if (hasParentheses)
					throw new Exception("Model can not be parsed in this version.");
			
			// Plain names resolve either to a class, which is encoded as a factor, or to a numeric
			// column, which is used as a covariate. Class membership comes only from classSet, so
			// a numeric column listed as a class is treated as a factor.
			if (!hasTimes && !hasParentheses)		// Intercept, main effect, and covariate.
			{
				int index = data.IndexOfColumn(term);
				termIndicesList.Add(index);
				if (index < 0)
					throw new Exception("Term:" + term + " was not recognized.");

				if (classSet.Contains(index))
					return new ClassTerm(data.GetFactor(index));
				else
				{
					if (data.GetColumnType(index) != ColumnType.Numerical)
						throw new Exception("Term:" + term + " is not numeric.");
					
					return new CovariateTerm((VectorData)data.GetSample(index));
				}
			}

			if (hasTimes)
			{
				// Get terms from the model.
				string[] terms = Functions.Split(term, "*");
				IntList covList = new IntList();
				IntList classList = new IntList();

				for (int i = 0; i < terms.Length; i++)
				{
					int index = data.IndexOfColumn(terms[i]);
					if (index < 0)
						throw new Exception("Term:" + terms[i] + " was not recognized.");
					
					if (!classSet.Contains(index))
						covList.Add(index);
					else
						classList.Add(index);
				}

				int[] covIndices = covList.ToArray();
				int[] classIndices = classList.ToArray();
				
				// Class parts are put in class-list order, and termIndicesList holds covariates
				// first and then classes. The containment logic relies on these index sets, not on
				// the written order.
				classIndices = OrderByClassOrder(classIndices);

				foreach (int covIndex in covIndices)
					termIndicesList.Add(covIndex);
				foreach (int classIndex in classIndices)
					termIndicesList.Add(classIndex);
				
				// Mixed covariate and class parts give a covariate slope for each combined class
				// level. All-covariate parts give one product covariate. All-class parts give a
				// crossed factor.
				if (covIndices.Length > 0 && classIndices.Length > 0)
				{
					VectorData covariate = GetCovariate(covIndices);
					Factor factor = GetFactor(classIndices);
					return new CovariateByClassTerm(covariate, factor);
				}
				else if (covIndices.Length > 0 && classIndices.Length == 0)
				{
					VectorData covariate = GetCovariate(covIndices);
					return new CovariateTerm(covariate);
				}
				else if (covIndices.Length == 0 && classIndices.Length > 0)
				{
					Factor factor = GetFactor(classIndices);
					return new ClassTerm(factor);
				}
				else
				{
					throw new Exception("Invalid model statement.");
				}
			}

			// Invoke Nested Model.
			if (hasParentheses)
			{
				int lp = term.IndexOf('(');
				int rp = term.IndexOf(')');
				
				// Exactly one '(' and one ')' are allowed, with '(' first. Example: "x(A B)" gives
				// main term "x" nested in classes A and B.
				if (Functions.Count(term, '(') != 1 ||
					Functions.Count(term, ')') != 1 ||
					lp >= rp)
					throw new Exception("Invalid model statement");
				
				string nestedTerm = term.Substring(lp + 1, rp - lp - 1);
				string mainTerm = term.Substring(0, lp);
				// where c can be :    mainTerm(A|B|C)
				string[] classTerms = Functions.Split(nestedTerm, " ,;|");

				if (classTerms.Length == 0)
					throw new Exception("Invalid model statement");

				int[] classIndices = new int[classTerms.Length];

				for (int i = 0; i < classTerms.Length; i++)
				{
					int index = data.IndexOfColumn(classTerms[i]);
					if (index < 0)
						throw new Exception("Term:" + classTerms[i] + " was not recognized.");
					if (!classSet.Contains(index))
						throw new Exception("Term:" + classTerms[i] + " was not a class.");
					classIndices[i] = index;
				}

				classIndices = OrderByClassOrder(classIndices);
				
				Factor f = GetFactor(classIndices);

				int mainIndex = data.IndexOfColumn(mainTerm);
				if (mainIndex < 0)
					throw new Exception("Term:" + mainTerm + " was not recognized.");
				
				// Nesting classes are listed before the main term, the same order used for
				// Factor.Nest below.
				foreach (int classIndex in classIndices)
					termIndicesList.Add(classIndex);

				termIndicesList.Add(mainIndex);

				// A class main term gives a nested factor (for example B within A). A numeric main
				// term gives a covariate slope for each level of the nesting factor.
				if (classSet.Contains(mainIndex))
				{
					Factor[] factors = new Factor[classIndices.Length + 1];
					for (int i = 0; i < factors.Length - 1; i++)
						factors[i] = data.GetFactor(classIndices[i]);
					factors[factors.Length - 1] = data.GetFactor(mainIndex);
					return new ClassTerm(Factor.Nest(factors));
				}
				else
				{
					if (data.GetColumnType(mainIndex) != ColumnType.Numerical)
						throw new Exception("Term:" + mainTerm + " is not numeric.");
					VectorData cov = (VectorData)data.GetSample(mainIndex);
					return new CovariateInClassTerm(cov, f);
				}
			}

			return null;
		}

		// Main entry for term parsing.
		private void ParseTerm(int index, string term)
		{
			IntList list = new IntList();
			// Entry index and parsed term stay aligned. terms[index] and termIndices[index] always
			// describe the same model term.
			terms[index] = SplitTerm(term, out list);
			termIndices[index] = new Subset(list.ToArray());
		}
		#endregion
		
		#region Matrices and Vectors

		// Indices of the column where the contribution of a term
		private int[] startIndices;
		// The model terms.
		private IModelTerm[] terms;
		// Random indices
		private int[] randomIndices;
		
		// Class variables and the corresponding positions.
		// classOrder[classsInt] = position.
		// position is the position of classInt when SplitTerm was called.
		private Dictionary classOrder;
		
		// The order of classes when GLM was called
		// classPos[0] = 4 means the 1st class in the GLM statement came 4th
		// in the class variable list.
		private int[] classPos;

		// A indexset of class indices for quick check later.
		private IndexSet classSet;
		
		// The dataset.
		private ITableData data;
		// The model string supported by this class
		// interecept, main effects, nesting, and x*class.
		private string model;
		
		// Results
		
		// Lists of lsmeans, estimates, and test results.
		private SortedList lsmeans;
		private ArrayList customizedEstimates;
		private ArrayList estimates;
		private ArrayList contrasts;
		
		private SortedList ssContrasts;
		
		// Rank of X.
		private int rank = -1;
		// Error degrees of freedom.
		private int df;
		// For numerical purposes
		private double eps = 1e-4;

		private string[] colNames = null;
		// Columns of X.
		private DoubleVector[] columns = null;
		
		// X transpose * X.
		private DoubleMatrix xtx = null;
		// X transpose * X generalized inverse.
		private DoubleMatrix xtxg = null;
		// Helper matrix.
		private DoubleMatrix h = null;
		
		// Contained by relationship for sorting indices.
		private IndexSet[] containedBy;
		
		// For each column c, which columns of X depend on c.
		private IndexSet[] colContainedBy;
		
		// For each term column, which columns it corresponds to in the X.
		private Subset[] termIndices = null;

		// gsIndices[i] is the index of the ith basis vector in X. 
		// nonGSIndices[i] is i of the non-basic vectors in X.
		// nonGSIndices[i] is defined in terms of what a basis vector
		//		it either is depending on or is a linear combination of.
		private Subset gsIndices = null;
		private Subset nonGSIndices = null;
		#endregion

		#region Building Model!

		/// <summary>
		/// Computes one entry of X'X. b1 and b2 say whether each column holds only 0 and 1, and
		/// then indices1 and indices2 list the rows holding 1 in ascending order, as IsBinaryColumn
		/// builds them. When both columns are binary, the product is the number of rows they share.
		/// Example: ones at {1,3,4} and {3,4,7} give 2. When only one is binary, the product is the
		/// sum of the other column over that one's rows.
		/// </summary>
		private double DotX(DoubleVector dv1, DoubleVector dv2, bool b1, bool b2, int[] indices1, int[] indices2)
		{
			if (b1 && b2)
			{
				int index1 = 0;
				int index2 = 0;
				int length1 = indices1.Length;
				int length2 = indices2.Length;
				
				// Compute the dot product of zero-one vector
				// by getting the indices of ones for each vector.
				// This is much faster than the naive way which
				// checks zeroness for each column.
				int count = 0;
				// Merge walk over two sorted index lists. It advances the side with the smaller
				// row index and counts equal pairs. It stops when either list runs out, so an
				// empty list gives 0.
				for (;;)
				{
					// End of computation.
					if (index1 >= length1 || index2 >= length2)
						break;

					int i1 = indices1[index1];
					int i2 = indices2[index2];
					
					if (i1 == i2)
					{
						index1++;
						index2++;
						count++;
					}
					else if (i1 > i2)
						index2++;
					else
						index1++;
				}
				
				return count;
			}
			else if (b1)
			{
				double sum = 0.0;
				int len = indices1.Length;

				for (int j = 0; j < len; j++)
					sum += dv2[indices1[j]];

				return sum;
			}
			else if (b2)
			{
				double sum = 0.0;
				int len = indices2.Length;

				for (int j = 0; j < len; j++)
					sum += dv1[indices2[j]];
				
				return sum;
			}
			else
				return NMathFunctions.Dot(dv1, dv2);
		}
		
		/// <summary>
		/// Returns true only when every entry is exactly 0 or exactly 1, with no tolerance. An
		/// all-zero column counts as binary and gets an empty index list. oneIndices stays null
		/// whenever the result is false, and DotX then never reads it.
		/// </summary>
		private bool IsBinaryColumn(DoubleVector dv, out int[] oneIndices)
		{
			oneIndices = null;
			IntList one = new IntList(dv.Length);
			
			for (int i = 0; i < dv.Length; i++)
			{
				double x = dv[i];
				if (x == 0)
					continue;
				if (x == 1)
					one.Add(i);
				else
					return false;
			}
			oneIndices = one.ToArray();
			return true;	
		}

		/// <summary>
		/// X'X is symmetric, so only the upper triangle (j &gt;= i) is computed and each value is
		/// mirrored. Binary detection runs once per column, not once per pair.
		/// </summary>
		private void SetXtX()
		{
			int cols = columns.Length;
			// Every column has data.Rows entries, so the row count is taken from the first column.
			int rows = columns[0].Length;
			bool[] isBinary = new bool[columns.Length];
			int[][] oneIndices = new int[cols][];
			
			// For computing dot product a lot faster.
			for (int i = 0; i < cols; i++)
				isBinary[i] = IsBinaryColumn(columns[i], out oneIndices[i]);
			
			DoubleMatrix xtx = new DoubleMatrix(cols, cols);
			for (int i = 0; i < cols; i++)
			{
				for (int j = i; j < cols; j++)
				{
					xtx[i, j] = DotX(columns[i], columns[j], isBinary[i], isBinary[j], 
						oneIndices[i], oneIndices[j]);
					xtx[j, i] = xtx[i, j];
				}
			}
			this.xtx = xtx;
		}

		// Parses the model, builds X, X'X, its generalized inverse and
		// the containment relationships of terms and columns.
		private void ConstructModel()
		{
			string[] modelTerms = Functions.Split(model, " ,;|");
			// One extra slot because index 0 is always the intercept. Parsed model terms occupy
			// indices 1 to termCount-1.
			int termCount = modelTerms.Length + 1;
			terms = new IModelTerm[termCount];
			termIndices = new Subset[termCount];
			terms[0] = new InterceptTerm(data.Rows);
			// The intercept owns no data columns, so its term index set is empty. Under the
			// containment test further down, this makes the intercept contained by every term that
			// has no covariates.
			termIndices[0] = (Subset)new IndexSet(termCount);
			startIndices = new int[termCount];
			startIndices[0] = 0;

			for (int i = 0; i < modelTerms.Length; i++)
			{
				ParseTerm(i + 1, modelTerms[i]);
				startIndices[i + 1] = startIndices[i] + terms[i].Cols;
			}

			SetX();
			// Checked after X is built but before X'X, which holds Cols*Cols entries (5000 columns
			// would already be 25 million).
			if (columns.Length > 5000)
				throw new Exception("This version of GLM does not support more than 5000 x columns.");
			SetXtX();

			// Find the basis columns of X'X.
			QR qr = new QR(xtx);
			gsIndices = new Subset(qr.Basis);
			nonGSIndices = new Subset(Cols) - gsIndices;
			rank = gsIndices.Length;
			// Error degrees of freedom = observations minus rank. Example: 20 rows with rank 5
			// give df 15.
			df = columns[0].Length - rank;
			// Requires at least two more rows than the rank. Otherwise the error mean square and
			// every F and t test would lack degrees of freedom.
			if (rank >= data.Rows - 1)
				throw new Exception("Modeling is not successful - no error degree of freedom.");

			// X'X restricted to the basis rows and columns has full rank, so an ordinary inverse
			// exists. xtxg holds that inverse in basis coordinates only. The Product helpers below
			// place it back at gsIndices positions and leave non-basis positions at zero, which
			// yields a generalized inverse of X'X.
			DoubleSymmetricMatrix basis = new DoubleSymmetricMatrix(rank);
			for (int i = 0; i < basis.Order; i++)
			{
				for (int j = i; j < basis.Order; j++)
				{
					basis[i, j] = xtx[gsIndices[i], gsIndices[j]];
					basis[j, i] = basis[i, j];
				}
			}
			xtxg = CenterSpace.NMath.Matrix.MatrixFunctions.ToGeneralMatrix(
				CenterSpace.NMath.Matrix.MatrixFunctions.Inverse(basis));

			// Express the non-basis columns by the basis columns.
			h = new DoubleMatrix(rank, Cols - rank);
			for (int i = 0; i < nonGSIndices.Length; i++)
			{
				DoubleVector col = xtx.Col(nonGSIndices[i]);
				h.Col(i)[Slice.All] = NMath.SubVector(col, new Subset((int[])gsIndices));
			}
			// With full rank, h has no columns and the product is skipped.
			if (h.Cols > 0)
				h = NMathFunctions.Product(xtxg, h);

			// colContainedBy[c] collects the X columns of other class terms whose levels contain
			// the level of column c, for instance the A*B columns that carry level a1 of A. Type
			// IV contrasts and LS-means read it.
			colContainedBy = new IndexSet[Cols];
			for (int i = 0; i < colContainedBy.Length; i++)
				colContainedBy[i] = new IndexSet(Cols);

			containedBy = new IndexSet[terms.Length];
			for (int i = 0; i < terms.Length; i++)
				containedBy[i] = new IndexSet(terms.Length);

			// Pairwise pass over distinct terms. It fills column containment (class terms only)
			// and term containment (containedBy[m] holds n when term m is contained in term n).
			for (int m = 0; m < terms.Length; m++)
			{
				for (int n = 0; n < terms.Length; n++)
				{
					if (n == m)
						continue;

					Subset indicesM = termIndices[m];
					Subset indicesN = termIndices[n];
					IntList covListM = new IntList();
					IntList covListN = new IntList();

					foreach (int index in indicesM)
						if (!classSet[index])
							covListM.Add(index);
					foreach (int index in indicesN)
						if (!classSet[index])
							covListN.Add(index);

					int[] covM = covListM.ToArray();
					Array.Sort(covM);
					int[] covN = covListN.ToArray();
					Array.Sort(covN);

					// Only terms with the same covariates can contain each other.
					if (!Functions.Equals(covM, covN))
						continue;

					if (terms[m] is ClassTerm && terms[n] is ClassTerm)
					{
						ClassTerm termM = (ClassTerm)terms[m];
						ClassTerm termN = (ClassTerm)terms[n];
						int[] classesM = (int[])termIndices[m];
						int[] classesN = (int[])termIndices[n];
						int startM = startIndices[m];
						int startN = startIndices[n];
						int colsM = terms[m].Cols;

						int[] shared = (int[])(new Subset(classesM) & new Subset(classesN));
						int[] posN = Functions.IndicesOf(classesN, shared);
						int[] posM = Functions.IndicesOf(classesM, shared);

						// Column containment only applies when the two class terms share at least
						// one class variable.
						if (posM.Length > 0 && posN.Length > 0)
						{
							for (int k = 0; k < colsM; k++)
							{
								// For column k of term m, this finds the columns of term n whose
								// levels agree with that level on the shared class positions.
								// These are shifted by startN to become X column indices.
								int[] containing = (int[])termN.GetContainingSubset(posN, termM.GetLevel(k), posM);
								foreach (int c in containing)
									colContainedBy[startM + k].Add(c + startN);
							}
						}
					}

					// Term m is contained by term n if the classes of m are all in n.
					int[] classM = (int[])(new Subset((ICollection)indicesM.ToArray()) - new Subset(covM));
					int[] classN = (int[])(new Subset((ICollection)indicesN.ToArray()) - new Subset(covN));
					Subset sharedClasses = new Subset(classM) & new Subset(classN);
					if (Functions.Equals(classM, (int[])sharedClasses))
						containedBy[m].Add(n);
				}
			}
		}

		// Builds the columns of X and their names from the encoded terms.
		private void SetX()
		{
			DoubleVectorList list = new DoubleVectorList();
			StringList names = new StringList();

			for (int i = 0; i < TermNo; i++)
			{
				VectorData[] encoded = terms[i].Encode();
				for (int j = 0; j < encoded.Length; j++)
				{
					names.Add(encoded[j].Name);
					list.Add(encoded[j].Data);
				}
			}

			columns = list.ToArray();
			colNames = names.ToArray();
		}

		// Gets the columns of X that belong to a term.
		private VectorData[] GetTermColumns(int termIndex)
		{
			// Returns copies wrapped with names for the columns of one term, located by its start
			// index and column count.
			VectorData[] result = new VectorData[terms[termIndex].Cols];
			for (int i = 0; i < result.Length; i++)
				result[i] = new VectorData(columns[startIndices[termIndex] + i], 
					colNames[startIndices[termIndex] + i]);
			return result;
		}
		#endregion

		#region Least Square Mean and Estimates methods

		/// <summary>
		/// Gets the index of a level of a model term.
		/// </summary>
		/// <param name="termIndex">The index of a model term.</param>
		/// <param name="level">A term level</param>
		/// <returns>The index of the level in the term or -1.</returns>
		public int GetLevelIndex(int termIndex, object level)
		{
			// Levels are matched by comparing the level's string form with the X column names of
			// the term. -1 means no column matched.
			int startIndex = startIndices[termIndex];
			int count = terms[termIndex].Cols;
			for (int i = 0; i < count; i++)
				if (colNames[startIndex + i] == level.ToString())
					return i;
			return -1;
		}

		/// <summary>
		/// Gets the index of a level of a model term.
		/// </summary>
		/// <param name="termName">Name of a model term.</param>
		/// <param name="level">A level in the model term.</param>
		/// <returns>The index of the level in the term.</returns>
		public int GetLevelIndex(string termName, string level)
		{
			int termIndex = CheckTerm(termName);
			return GetLevelIndex(termIndex, level);
		}

		/// <summary>
		/// Gets a level name in a model term.
		/// </summary>
		/// <param name="termIndex">The index of the term.</param>
		/// <param name="levelIndex">The index of the level in the term.</param>
		/// <returns>The level name.</returns>
		public string GetLevelName(int termIndex, int levelIndex)
		{
			return colNames[startIndices[termIndex] + levelIndex];
		}
		#endregion
			
		#region Row, Column and Term Indices

		/// <summary>
		/// Gets the index of a model term.
		/// </summary>
		/// <param name="termName">the term name.</param>
		/// <returns>The term index.</returns>
		public int IndexOfTerm(string termName)
		{
			// The first term with an exactly equal name wins, and -1 means none.
			for (int i = 0; i < terms.Length; i++)
				if (terms[i].Name == termName)
					return i;
			return -1;
		}

		// Determines if the row vector l is a linear combination of reduced row vectors.
		// if l is not linear combination of the reduced row vectors (0, 0 ,1, 0, .....0)
		// then it's contrast vector is not estimable.

		// L * H == L?
		// if not, then do not compute F, SS, t for estimate.
		private bool CheckEstimablity(DoubleVector l)
		{
			DoubleVector lh = VectorProductH(l);
			for (int i = 0; i < lh.Length; i++)
				if (Math.Abs(l[i] - lh[i]) > eps)
					return false;
			return true;
		}
		#endregion

		#region Geneal Vectors
		/// <summary>
		/// Computes v' times the generalized inverse. Only basis positions of v are used, and
		/// non-basis entries of the result stay 0.
		/// </summary>
		private DoubleVector VectorProductXTXG(DoubleVector v)
		{
			DoubleVector subv = NMath.SubVector(v, gsIndices);
			DoubleVector result = new DoubleVector(Cols);
			for (int i = 0; i < gsIndices.Length; i++)
				result[gsIndices[i]] = NMathFunctions.Dot(subv, xtxg.Col(i));
			return result;
		}

		// So far this function is only for computing contrast SS.
		// So it is OK to compute only GS part for the matrix product.
		// If the matrix is e[cont]' * e[cont], then the entire matrix
		// can't be determined by entries of GS.
		private DoubleMatrix MatrixProductXTXG(DoubleMatrix dm)
		{
			DoubleMatrix result = new DoubleMatrix(dm.Rows, Cols);
			for (int row = 0; row < result.Rows; row++)
				result.Row(row)[Slice.All] = VectorProductXTXG(dm.Row(row));
			return result;
		}

		/// <summary>
		/// Generalized inverse times v, used for b = (X'X)^- X'y. Non-basis parameters come out as
		/// 0.
		/// </summary>
		private DoubleVector XTXGProductVector(DoubleVector v)
		{
			DoubleVector subv = NMath.SubVector(v, gsIndices);
			DoubleVector result = new DoubleVector(Cols);
			for (int i = 0; i < gsIndices.Length; i++)
				result[gsIndices[i]] = NMathFunctions.Dot(xtxg.Col(i), subv);
			return result;
		}

		/// <summary>
		/// Maps v to v*H. Basis entries are copied, and each non-basis entry becomes the dot
		/// product of the basis part of v with that column's h coefficients.
		/// </summary>
		private DoubleVector VectorProductH(DoubleVector v)
		{
			DoubleVector subv = NMath.SubVector(v, gsIndices);
			DoubleVector result = new DoubleVector(Cols);
			for (int i = 0; i < gsIndices.Length; i++)
				result[gsIndices[i]] = subv[i];
			for (int i = 0; i < nonGSIndices.Length; i++)
				result[nonGSIndices[i]] = NMathFunctions.Dot(subv, h.Col(i));
			return result;
		}
		#endregion

		#region Sum of Square type contrast

		/// <summary>
		/// Compute contrasts based on SASType.
		/// </summary>
		/// <param name="ssType">The type of contrast to compute.</param>
		/// <returns>The contrast entries of the terms.</returns>
		private ContrastEntry[] ConstructSSContrast(SSType ssType)
		{
			// Only types 1, 3 and 4 are built here. Any other type returns null.
			switch (ssType)
			{
				case SSType.Type1:
					return ConstructType1Contrast();
				case SSType.Type3:
					return ConstructType3Contrast();
				case SSType.Type4:
					return ConstructType4Contrast();
				default:
					return null;
			}
		}

		// The Type I contrasts are computed by sequential reduction.

		// 0. Construct X.
		// 1. Partition X matrix into column sub-matrices X1, X2 ... , i.e X = [X1 X2 X3...].
		//    X1 is the Bs for Intercept; X2 Bs for A .. etc.
		// 2. From left to right, reduce X1, X2 one by one until Xn.
		//    Xn are the Bs for the last term.

		// Xm = Xm mod(X1, X2, ...).
		// The Xm for Type I is the Bs.
		private ContrastEntry[] ConstructType1Contrast()
		{
			ContrastEntry[] entries = new ContrastEntry[TermNo];

			// b1, b2, b3, b4 is the Bs of each term.
			DoubleMatrix[] reducedMatrices = new DoubleMatrix[TermNo];
			DoubleMatrix[] xi = new DoubleMatrix[TermNo];
			
			// Assign Xms.
			for (int i = 0; i < reducedMatrices.Length; i++)
			{
				Subset cols = new Subset(startIndices[i], terms[i].Cols);
				DoubleVector[] dvs = new DoubleVector[cols.Length];
				for (int k = 0; k < dvs.Length; k++)
					dvs[k] = columns[cols[k]];
				xi[i] = NMath.StackColumns(dvs);
				reducedMatrices[i] = xi[i];
			}

			// Compute type 1 ss contribution.
			for (int i = 0; i < entries.Length; i++)
			{
				// One contrast row per column of term i. Entries for earlier terms stay 0, because
				// only term i and the terms after it contribute.
				DoubleMatrix res = new DoubleMatrix(xi[i].Cols, Cols);
				// Start the computation from i since
				// only the earlier terms have effects on the later terms.
				for (int j = i; j < entries.Length; j++)
				{
					// E = bk' * Xi. 
					DoubleMatrix E = NMathFunctions.TransposeProduct(xi[i], reducedMatrices[j]);
					
					// Select Xi transpose columns bk. This is a Term by Xi transpose product.
					for (int k = 0; k < xi[j].Cols; k++)
						res.Col(startIndices[j] + k)[Slice.All] = E.Col(k);
				}
				MatrixData mdata = new MatrixData(res);
				mdata.Name = terms[i].Name;
				entries[i] = GetContrastEntry(mdata, true, false);

				// Earlier reductions are applied to later terms before they are used. The last
				// term has nothing after it, so its projection is skipped.
				if (i != entries.Length - 1)
				{
					// bk = Xi(Xi'Xi)- Xi' Bk.
					DoubleMatrix xitxiginv = NMathFunctions.TransposeProduct(xi[i], reducedMatrices[i]);
					// A generalized inverse is used because the columns of a term can be collinear
					// with each other or with earlier terms.
					xitxiginv = NMath.GInverse(xitxiginv);
					xitxiginv = NMathFunctions.Product(reducedMatrices[i], xitxiginv);
					for (int j = i + 1; j < entries.Length; j++)
						reducedMatrices[j] -= NMathFunctions.Product(xitxiginv, 
							NMathFunctions.TransposeProduct(reducedMatrices[i], xi[j]));
				}
			}
			return entries;
		}
		
		/// <summary>
		/// A term is ready once every term that contains it already has a contrast, because its
		/// contrast is built orthogonal to theirs.
		/// </summary>
		private bool IsType34Ready(DoubleMatrix[] n, int termIndex)
		{
			int[] gsTermIndices = GetContainedIndices(termIndex, false, true, false);
			
			for (int i = 0; i < gsTermIndices.Length; i++)
				if (n[gsTermIndices[i]] == null)
					return false;
			return true;
		}
		
		// Get the indices of terms that contain term specified by termIndex.
		private int[] GetContainedIndices(int termIndex, bool includesThis, bool reportTermIndices, bool gsIndicesOnly)
		{
			IntList list = new IntList();
			int len = TermNo;

			for (int j = 0; j < len; j++)
			{
				if (containedBy[termIndex].Contains(j))
					if (reportTermIndices)
						list.Add(j);
					else
						list.AddRange((int[])new Subset(startIndices[j], terms[j].Cols));
			}
			
			if (includesThis)
				if (reportTermIndices)
					list.Add(termIndex);
				else
					list.AddRange((int[])new Subset(startIndices[termIndex], terms[termIndex].Cols));

			int[] indices = list.ToArray();

			if (gsIndicesOnly && reportTermIndices == false)
				return (int[])(gsIndices & new Subset(indices));
			return indices;
		}

		// Get the sub-H matrix that corresponds to the term F.
		// entries[different from j] = H[different from j]
		// entries[j] = ca_j_ * I
		private DoubleMatrix GetPartialH(int[] gsTermIndices)
		{
			DoubleMatrix f = new DoubleMatrix(Cols, gsTermIndices.Length);

			for (int j = 0; j < gsTermIndices.Length; j++)
			{
				int index = gsTermIndices[j];

				// Only pick up the rows that are actually in gsIndices.
				index = Functions.IndexOf((int[])gsIndices, index);
				f[gsIndices[index], j] = 1.0;
				for (int k = 0; k < nonGSIndices.Length; k++)
					f[nonGSIndices[k], j] = h[index, k];
			}
			return f;
		}

		// Zero out partial locations of irrelevant parameters.
		private void ZeroOutPartialH(DoubleMatrix f, int[] zeroOutIndices)
		{
			for (int j = 0; j < f.Cols; j++)
				for (int k = 0; k < zeroOutIndices.Length; k++)
					f[zeroOutIndices[k], j] = 0;
		}

		// Combine n usually is to combine the previous to-be-eliminated parameters together.
		private DoubleMatrix GetCombinedN(DoubleMatrix[] n, int[] indices)
		{
			// Get the number of columns in N.
			int len = 0;
			for (int j = 0; j < indices.Length; j++)
				len += n[indices[j]].Cols;

			DoubleMatrix m = new DoubleMatrix(Cols, len);
			
			// Combine non-null N.
			int count = 0;
			for (int j = 0; j < indices.Length; j++)
			{
				DoubleMatrix element = n[indices[j]];
				for (int k = 0; k < element.Cols; k++)
					m.Col(count++)[Slice.All] = element.Col(k);
			}
			return m;
		}

		// Simplify fa by eliminating the rows outside commonRows that are nonzero.
		private void SimplifyF(ref DoubleMatrix fa, int[] commonRows)
		{
			// Compute the rows that are not in commonRows but nonzero in fa.
			Subset subset = new Subset(Cols) - new Subset(commonRows);
			IntList remove = new IntList();
			
			for (int i = 0; i < subset.Length; i++)
			{
				if (NStat.IsVirtualZero(NMath.Norm2(fa.Row(subset[i]))))
					continue;
				remove.Add(subset[i]);
			}

			if (remove.Count > 0)
			{
				DoubleMatrix removeRows = NMath.SubRows(fa, new Subset(remove.ToArray()));
				removeRows = removeRows.Transpose();
				
				QR qr = new QR(removeRows);
				Subset sub1 = new Subset(Functions.Index(qr.Q.Cols)) & new Subset(removeRows.Rows) - new Subset(qr.Basis);
				DoubleMatrix qSub = NMath.SubColumns(qr.Q, sub1);

				if (qSub.Cols > 0)
					fa = NMathFunctions.Product(fa, qSub);
			}
		}

		// SS for factor fa given fb.
		private ContrastEntry[] ConstructType3Contrast()
		{
			ContrastEntry[] entries = new ContrastEntry[TermNo];
			DoubleMatrix[] fs = new DoubleMatrix[TermNo];

			// if loop2 is false, this construction is done.
			bool loop2 = true;
			while (loop2)
			{
				loop2 = false;
				
				// from the second term to the last.
				for (int i = 1; i < fs.Length; i++)
				{
					bool terminate = IsType34Ready(fs, i);
					if (!terminate || fs[i] != null)
						continue;

					loop2 = true;

					// Get the indices of gs columns for the term.
					int[] gsTermIndices = (int[])(new Subset(startIndices[i], terms[i].Cols) & gsIndices);
					
					// A term with no basis column is fully confounded with other terms, so no
					// hypothesis can be formed for it.
					if (gsTermIndices.Length == 0)
						throw new InvalidOperationException("Check your model: some factors are completely confounded with others");
					
					DoubleMatrix f = GetPartialH(gsTermIndices);
					
					// The indices for simplifying F.
					int[] commonRows = GetContainedIndices(i, true, false, false);

					if (f.Cols > 0)
						SimplifyF(ref f, commonRows);
					
					// Everything that contains this term has been computed already.
					// Combine the results.
					int[] containedIndices = GetContainedIndices(i, false, true, true);
					DoubleMatrix n = GetCombinedN(fs, containedIndices);

					fs[i] = f;

					// Compute SS(this|others)
					if (n.Cols > 0)
					{
						f = NMath.SubRows(f, new Subset(commonRows));
						n = NMath.SubRows(n, new Subset(commonRows));
						
						DoubleMatrix result = NMath.GetOrthogonalProjection(f, n);

						fs[i] = new DoubleMatrix(Cols, result.Cols);
						for (int m = 0; m < commonRows.Length; m++)
							fs[i].Row(commonRows[m])[Slice.All] = result.Row(m);
					}

					MatrixData md = new MatrixData(fs[i].Transpose());
					md.Name = terms[i].Name;
					entries[i] = GetContrastEntry(md, true, false);
				}
			}
			return entries;
		}

		/// <summary>
		/// Type IV follows the same order as Type III, but no projection is used. Each nonzero
		/// coefficient at a level of the term is spread evenly over the cells of containing terms
		/// that hold that level.
		/// </summary>
		private ContrastEntry[] ConstructType4Contrast()
		{
			ContrastEntry[] entries = new ContrastEntry[TermNo];
			DoubleMatrix[] fs = new DoubleMatrix[TermNo];

			// if loop2 is false, this construction is done.
			bool loop2 = true;
			while (loop2)
			{
				loop2 = false;
				
				// from the second term to the last.
				for (int q = 1; q < fs.Length; q++)
				{
					bool terminate = IsType34Ready(fs, q);
					if (!terminate || fs[q] != null)
						continue;
					
					loop2 = true;

					// Get the indices of gs columns for the term.
					Subset s = new Subset(startIndices[q], terms[q].Cols);
					int[] gsTermIndices = (int[])(s & gsIndices);
					DoubleMatrix f = GetPartialH(gsTermIndices);

					// The indices for simplifying F.
					int[] commonRows = GetContainedIndices(q, true, false, false);
					SimplifyF(ref f, commonRows);

					// Everything that contains this term has been computed already.
					// Combine the results.
					int[] containedIndices = GetContainedIndices(q, false, false, false);
					int[] termIndices = GetContainedIndices(q, false, true, false);
					DoubleMatrix n = GetCombinedN(fs, termIndices);
					
					// Compute the t( L ) for only one column of f (even though it's done to all columns).
					// Note that the l is multi-level factor, so the l value may be assigned by
					// a single t.
					
					// Select one column.
					for (int i = 0; i < f.Cols; i++)
					{
						// A copy of column i, so the values written into l do not change f while
						// it is still being read.
						DoubleVector l = f.Col(i).Clone() as DoubleVector;
						bool[] flags = new bool[Cols];

						// Positions of the term itself are kept. Positions of containing terms are
						// kept only when they receive a share below, and every other position is
						// zeroed at the end.
						for (int m = 0; m < s.Length; m++)
							flags[s[m]] = true;

						// Select one row from the same column (with terms that have multiple-levels.)
						for (int j = 0; j < s.Length; j++)
						{
							int lIndex = s[j];
							double lv = f[s[j], i];

							if (lv == 0)
								continue;

							// Compute the result based on the associated pattern of X.
							foreach (int containedIndex in termIndices)
							{
								// Count how many "1" in the GS part of the X column
								int count = 0;
								Subset subs = new Subset(startIndices[containedIndex], terms[containedIndex].Cols);
								bool[] flags2 = new bool[subs.Length];
								for (int k = 0; k < subs.Length; k++)
								{
									if (colContainedBy[lIndex].Contains(subs[k]))
									{
										flags2[k] = true;
										count++;
									}
								}

								// Set the lv/count for every "1".
								for (int p = 0; p < subs.Length; p++)
								{
									if (flags2[p])
									{
										// Equal split. Example: a coefficient of 1 on level a1,
										// with a1 present in 4 cells of A*B, gives 0.25 to each of
										// those cells.
										l[subs[p]] = lv / count;
										flags[subs[p]] = true;
									}
								}
							}
						}

						for (int p = 0; p < flags.Length; p++)
							if (flags[p])
								f[p, i] = l[p];
							else
								f[p, i] = 0; 
					}

					fs[q] = f;

					MatrixData md = new MatrixData(f.Transpose());
					md.Name = terms[q].Name;
					entries[q] = GetContrastEntry(md, true, false);
				}
				
			}
			return entries;
		}
		#endregion

		#region Called by Fit()

		// Convert a contrast matrix to a ContrastEntry.
		private ContrastEntry GetContrastEntry(MatrixData contrast, bool check, bool isOrthogonal)
		{
			if (check)
			{
				for (int i = 0; i < contrast.Rows; i++)
					if (!CheckEstimablity((DoubleVector)contrast.Row(i)))
						return new ContrastEntry(contrast.Name);
			}

			// The orthogonal path keeps l G l' for each row separately. The other path keeps L G
			// L', its generalized inverse and its rank for the quadratic-form SS.
			if (isOrthogonal)
			{
				DoubleVector seBase = new DoubleVector(contrast.Rows);
				for (int i = 0; i < seBase.Length; i++)
				{
					DoubleVector row = (DoubleVector)contrast.Row(i);
					seBase[i] = NMathFunctions.Dot(VectorProductXTXG(row), row);
				}
				return new ContrastEntry(contrast, seBase);
			}
			else
			{
				// L(X'X)-L'
				DoubleMatrix lxxl = MatrixProductXTXG(contrast.Data);
				lxxl = NMathFunctions.Product(lxxl, contrast.Data.Transpose());
				int contrastRank;
				DoubleMatrix helper = NMath.GInverse(lxxl, out contrastRank);
				return new ContrastEntry(contrast, lxxl, helper, contrastRank);
			}
		}

		// Convert an estimate to EstimateTable.
		private EstimateTable.Entry GetEstimateTableEntry(EstimateEntry ee, DoubleVector b, double mse)
		{
			if (ee.IsNaN)
				return new EstimateTable.Entry(ee.Name, Double.NaN, Double.NaN, Double.NaN, Double.NaN);
			
			DoubleVector e = (DoubleVector)ee.Vector;
			
			// Get est(L * Beta)
			double val = NMathFunctions.Dot(e, b);
			
			// Get sqrt(Var(L * Beta))
			double se = ee.SEBase * mse;

			se = NMathFunctions.Sqrt(se);
			
			double fp = val / se;
			// Get pr > t
			double p = Distributions.T.PValue(fp, df, AlternativeType.TwoSided);
			return new EstimateTable.Entry(ee.Vector.Name, val, se, fp, p);
		}

		// Added for table beta display.
		private EstimateTable.Entry GetEstimateTableEntry(int i, DoubleVector b, double mse)
		{
			int index = Functions.IndexOf((int[])gsIndices, i);
			if (index < 0)
				return new EstimateTable.Entry(colNames[i], 0, double.NaN, 
					double.NaN, double.NaN);

			// Get est(L * Beta)
			double val = b[index];
			
			// Get sqrt(Var(L * Beta))
			double se = NMathFunctions.Sqrt(xtxg[index, index] * mse);
			
			double fp = val / se;
			// Get pr > t
			double p = Distributions.T.PValue(fp, df, AlternativeType.TwoSided);
			return new EstimateTable.Entry(colNames[i], val, se, fp, p);
		}

		private EstimateEntry GetEstimateEntry(VectorData estimate, bool check)
		{
			// Non-estimable L gives a NaN entry, and its table row is reported as missing.
			if (check && !CheckEstimablity(estimate.Data))
				return new EstimateEntry(estimate.Name);

			double val = NMathFunctions.Dot(VectorProductXTXG((DoubleVector)estimate), (DoubleVector)estimate);
			return new EstimateEntry(estimate, val);
		}

		/// <summary>
		/// Expected mean square coefficient for each random term. It is the trace of C_j'C_j
		/// divided by the contrast rank, where C = inverse(R') L and R comes from the Cholesky of L
		/// G L'. Rank 0 returns all zeros. The Cholesky needs L G L' to be positive definite.
		/// </summary>
		private DoubleVector GetEMS(DoubleMatrix L, DoubleMatrix lxxl, int rank)
		{
			if (rank == 0)
				return new DoubleVector(randomIndices.Length);
			
			DoubleSymmetricMatrix lxxl1 = new DoubleSymmetricMatrix(lxxl.Cols);
			for (int i = 0; i < lxxl.Rows; i++)
				for (int j = i; j < lxxl.Cols; j++)
					lxxl1[i, j] = lxxl[i, j];
			Cholesky chol = new Cholesky(lxxl1);
			DoubleLowerTriMatrix chd = chol.CholeskyFactor.Transpose();
			chd = CenterSpace.NMath.Matrix.MatrixFunctions.Inverse(chd);
			DoubleMatrix h = NMathFunctions.Product(CenterSpace.NMath.Matrix.MatrixFunctions.ToGeneralMatrix(chd), L);

			// Compute sum_of_wi_j * Cj * D(u_j) * Cj' for each i.
			DoubleVector d = new DoubleVector(randomIndices.Length);

			for (int i = 0; i < randomIndices.Length; i++)
			{
				int term = randomIndices[i];

				Subset sub = new Subset(startIndices[term], terms[term].Cols);
				DoubleMatrix s = NMath.SubColumns(h, sub);

				DoubleSymmetricMatrix ss = NMatrix.XtX(s);

				double sum = 0;
				for (int j = 0; j < ss.Order; j++)
					sum += ss[j, j];
				d[i] = sum / rank;
			}

			return d;
		}
		#endregion
		#region Public WriteOnly Properties

		/// <summary>
		/// Gets the vector of EMS for a term.
		/// </summary>
		/// <param name="ssType">The type of contrast that the term is in.</param>
		/// <param name="termIndex">The index of the term.</param>
		/// <returns>A vector of expected mean squares.</returns>
		public DoubleVector GetEMS(SSType ssType, int termIndex)
		{
			// AddSSContrast for this type must run first.
			if (!ssContrasts.Contains(ssType))
				throw new Exception("Sum of square was not constructed.");
			ContrastEntry[] ces = (ContrastEntry[])ssContrasts[ssType];
			
			ContrastEntry ce = ces[termIndex];
			// Index 0 (intercept) is never built by the Type III and IV builders, so its entry is
			// null.
			if (ce == null)
				throw new InvalidOperationException("Term:" + terms[termIndex] + " is not valid for computing EMS");

			return GetEMS((DoubleMatrix)ce.Matrix, ce.LXXL, ce.Rank);
		}
		#endregion
		
		#region Public Method

		/// <summary>
		/// Constructs the sum of square contrasts of a given type.
		/// </summary>
		/// <param name="ssType">The type of sum of square.</param>
		public void AddSSContrast(SSType ssType)
		{
			// SortedList.Add throws on a duplicate key, so each SS type can be added only once.
			ssContrasts.Add(ssType, ConstructSSContrast(ssType));
		}

		/// <summary>
		/// Gets the contrast estimates.
		/// </summary>
		/// <param name="contrast">a customized contrast vector.</param>
		public void AddContrast(VectorData contrast)
		{
			DoubleMatrix dm = new DoubleMatrix(1, contrast.Length);
			dm.Row(0)[Slice.All] = contrast.Data;
			MatrixData md = new MatrixData(dm);
			md.Name = contrast.Name;
			AddContrast(md);
		}

		/// <summary>
		/// Gets the contrast estimates.
		/// </summary>
		/// <param name="contrast">a customized contrast in matrix form.</param>
		public void AddContrast(MatrixData contrast)
		{
			ContrastEntry ce = GetContrastEntry(contrast, true, false);
			contrasts.Add(ce);
		}

		/// <summary>
		/// Gets the contrast estimates and error information for SS and F.
		/// </summary>
		/// <param name="contrast">a customized contrast in matrix form.</param>
		/// <param name="errorIndex">The error index in the term list.</param>
		/// <param name="ssType">The type of ss being used.</param>
		public void AddContrast(MatrixData contrast, int errorIndex, SSType ssType)
		{

		}
		
		/// <summary>
		/// Gets the customized contrast estimates.
		/// </summary>
		/// <param name="contrastName">the name of a customized contrast.</param>
		/// <param name="contrast">a customized contrast.</param>
		public void AddContrast(string contrastName, string contrast)
		{
			AddContrast(new VectorData(ParseEstimate(contrast), contrastName));
		}
		
		/// <summary>
		/// Gets the customized contrast estimates.
		/// </summary>
		/// <param name="contrastName">the name of a customized contrast.</param>
		/// <param name="contrasts">a multi-row customized contrast.</param>
		public void AddContrast(string contrastName, string[] contrasts)
		{
			// Each string becomes one row of L with Cols entries, parsed the same way as
			// estimates.
			DoubleMatrix dm = new DoubleMatrix(contrasts.Length, Cols);

			for (int i = 0; i < contrasts.Length; i++)
				dm.Row(i)[Slice.All] = ParseEstimate(contrasts[i]);

			MatrixData md = new MatrixData(dm);
			md.Name = contrastName;
			AddContrast(md);
		}

		/// <summary>
		/// Constructs an ANOVA table entry from a contrast and F test.
		/// </summary>
		/// <param name="ce">The contrast entry.</param>
		/// <param name="b">The parameter estimates.</param>
		/// <param name="mse">The mean square error.</param>
		/// <returns>The ANOVA table entry.</returns>
		private AOVTable.Entry GetContrastAOVTableEntry(ContrastEntry ce, DoubleVector b, double mse)
		{
			if (ce.IsNaN)
				return new AOVTable.Entry(ce.Name, Double.NaN, Double.NaN, 0, Double.NaN, Double.NaN);
			
			// *** Basic Contrast ***
			// If it is TypeI of TypeIII contrast, or other basic kind,
			// the LXXL matrix is guaranteed to be orthogonal to the Beta_hat.
			// Thus the projection will be I, and Beta_hat will disappear.

			if (ce.IsOrthogonal)
			{
				double ssT = 0;
				double foo;
				DoubleVector vc;
				double ss;

				// Loop through each vector to compute SS.
				for (int i = 0; i < ce.Matrix.Rows; i++)
				{
					foo = 0.0;
					vc = (DoubleVector)ce.Matrix.Row(i);

					// iW_i is ce.
					for (int j = 0; j < vc.Length; j++)
						foo += vc[j] * b[j];

					ss = foo;
					double se = ce.SEBase[i];

					se = NMathFunctions.Sqrt(se);
					double fp = ss / se;

					// Accumulate the squared ratio of each row.
					ssT += fp * fp;
				}

				int rank = ce.Matrix.Rows;
				double mss = ssT / rank;
				double fpT = mss / mse;
				double p = Distributions.F.PValue(fpT, rank, df);
				return new AOVTable.Entry(ce.Matrix.Name, ssT, mss, rank, fpT, p);
			}
			else
			{
				// Type2, Type3, Type4 Contrast.
				// L'b
				DoubleVector Lb = NMathFunctions.Product((DoubleMatrix)ce.Matrix, b);
				
				// Q(b) = b'L(X'X)-L'b
				double ssContribution = NMathFunctions.Dot(NMathFunctions.Product(ce.Helper, Lb), Lb);
				int rank = ce.Rank;
				double mss = ssContribution / rank;
				double fp = mss / mse;
				double p = Distributions.F.PValue(fp, rank, df);
				
				return new AOVTable.Entry(ce.Matrix.Name, ssContribution, 
					mss, rank, fp, p);
			}
		}

		/// <summary>
		/// Gets a customized estimates.
		/// </summary>
		/// <param name="estimate">a vector representation of the estimate.</param>
		public void AddCustomizedEstimate(VectorData estimate)
		{
			// The vector must have one entry per X column, so its positions align with
			// startIndices.
			if (estimate.Length != Cols)
				throw new Exception("Customized estimate is not correct. " + Cols + " rows were expected.");
			customizedEstimates.Add(GetEstimateEntry(estimate, true));
		}

		/// <summary>
		/// Gets a L estimates.
		/// </summary>
		/// <param name="estimate">a vector representation of the estimate.</param>
		public void AddEstimate(VectorData estimate)
		{
			estimates.Add(GetEstimateEntry(estimate, true));
		}

		/// <summary>
		/// Parses a String to a double array.
		/// </summary>
		/// <param name="estimate">L to be parsed.</param>
		/// <returns>A double array representation of the String.</returns>
		private DoubleVector ParseEstimate(string estimate)
		{
			DoubleVector l = new DoubleVector(Cols);
			
			string[] contents = Functions.Split(estimate);
			int pivot = 0;
			for (int i = 0; i < contents.Length; i++)
			{
				string s = contents[i];
				double value;
				if (Double.TryParse(s, NumberStyles.Number, null, out value))
					l[pivot++] = value;
				else
					pivot = startIndices[CheckTerm(s)];
			}
			return l;
		}

		/// <summary>
		/// Gets a custom estimates.
		/// </summary>
		/// <param name="estimateName">the name of the estimate.</param>
		/// <param name="estimate">a string representation of the estimate.</param>
		/// <example> L = {0 1 1 0.5 0.5}. 
		/// AddEstimate("Intercept + A + .5 * B[1]");
		/// </example>
		public void AddEstimate(string estimateName, string estimate)
		{
			AddEstimate(new VectorData(ParseEstimate(estimate), estimateName));
		}

		/// <summary>
		/// Adds an estimate that can not be computed.
		/// </summary>
		/// <param name="estimateName">the name of the estimate.</param>
		public void AddNaNEstimate(string estimateName)
		{
			estimates.Add(new EstimateEntry(estimateName));
		}
		#endregion

		#region LSMean related

		// Returns a simple LSMean order corresponding to the X matrix.
		// This vector indicates the encoding of a model.
		// For example, the X matrix of a class variable A with levels {1, 2, 3} (shown below) 
		// contributes {1, 2, 3} as the result of this method.
		// This is because X = [1 0 0; 0 1 0; 0 0 1] - 3 columns whose contributions are 
		// 1-st, 2-nd and 3-rd respectively.
		// -----------------------------------------
		// |    x          vector corresponding
		// |   [ 1 0 0]     [ 1     1  
		// |   [ 1 0 0]     [ 1     1
		// |   [ 1 0 0]     [ 1     1
		// |   [ 1 0 0]     [ 1     1
		// |   [ 1 0 0]     [ 1     1
		// |   [ 1 0 0]     [ 1     1
		// |   [ 0 1 0]     [ 2     2
		// |   [ 0 1 0]     [ 2  =  2 * 1
		// |   [ 0 1 0]     [ 2     2
		// |   [ 0 0 1]     [ 3     3
		// |   [ 0 0 1]     [ 3     3
		// |   [ 0 0 1]     [ 3     3

		// And a covariate time X t with levels {3, 6, 9, 15} contributes {3, 6, 9, 15}.

		// Simple L shows what value should the column take in other terms.
		// For example:
		// if we set lsmean to tA, then
		// tA X levels = {1, 2, 3},
		// t X levels, assume {3, 7, 9}.
		// 
		//     tA                     X t(for term t, the colum is fixed to 1). Effect of A on t (after normalization)
		// 1 0 0 . 5 . 5 0 0 ....       3 0 0 . 3 . 3 0 0 .... 
		// 0 1 0 . 0 . 0 5 0                0 7 0 . 0 . 0 7 0
		// 0 0 1 . 0 . 0 0 3                0 0 9 . 0 . 0 0 9
		// row is observation; col is the level of each main effect.
		// For continuous variable (t), its levels (t) is dependent on A.

		private EstimateEntry GetLSMeanEntry(int termIndex, int levelIndex, bool check)
		{
			// Negative indices give a NaN entry named "(error)" instead of throwing.
			if (termIndex < 0 || levelIndex < 0)
				return new EstimateEntry("(error)");
			
			IModelTerm term = terms[termIndex];
			int termCols = term.Cols;
			DoubleVector simpleL = new DoubleVector(Cols);
			
			int termLevelIndex = startIndices[termIndex] + levelIndex;
			int pivot = 0;

			// For each term (equal time and sumA)
			for (int i = 0; i < terms.Length; i++)
			{
				bool currentIsContinuous = terms[i].IsContinous;
				bool hasT = containedBy[i].Contains(termIndex);
				bool sameCol = termIndex == i;
				int boundary = terms[i].Cols;
				VectorData[] vds = GetTermColumns(i);

				// For each column in design matrix of a given term.
				int count = -1;
				// pivot runs over every X column in order, so it always equals startIndices[i] +
				// j.
				for (int j = 0; j < boundary; j++)
				{
					if (currentIsContinuous)
						// t = {3, 6, 9}, then t is column is [3 0 0]';
						simpleL[pivot] = NMathFunctions.Mean((DoubleVector)vds[j]);
					// fixed to 1.
					else if (sameCol)
						simpleL[pivot] = (j == levelIndex ? 1 : 0);

					// First, this case only dealt with the t effects.
					// Second, the structure is different from SAS.
					else if (hasT)
					{
						if (colContainedBy[pivot].Contains(termLevelIndex))
							// if terms[i]'s x column, which corresponds to sex effect, contains tA[0 0 0]', then it is 1 other than 0.
							simpleL[pivot] = 1.0;	// Equal.
					}
					else
					{
						//Count for non-zero t for model terms other than t itself.
						if (count < 0)
							// count how many non-zeroes is influenced by A
						{
							count = 0;
							for (int p = 0; p < boundary; p++)
								if (colContainedBy[termLevelIndex].Contains(startIndices[i] + p))
									// count the non-zero t after A effect is counted.
									count++;
						}
						if (colContainedBy[termLevelIndex].Contains(pivot))
							simpleL[pivot] = 1.0 / count;
						else if (count == 0)
							simpleL[pivot] = 1.0 / boundary;
					}
					pivot++;
				}
			}
			return GetEstimateEntry(new VectorData(simpleL, 
				"LSM(" + colNames[startIndices[termIndex] + levelIndex] + ")"), check);
		}

		/// <summary>
		/// Gets the lsmeans for a term.
		/// </summary>
		/// <param name="termName">name of the LSMean term.</param>
		/// <remarks>
		/// The termName must be a class term and has no nested terms.
		/// The termName can be a * separated identifier.
		/// if the term is A*B, then the lsmeans will be A*B levels.</remarks>
		public void AddLSMean(string termName)
		{
			AddLSMean(CheckTerm(termName));
		}

		/// <summary>
		/// Gets the lsmeans for a class term.
		/// </summary>
		/// <param name="termName">The name of class term.</param>
		/// <param name="levelIndex">The level index of the term.</param>
		public void AddLSMean(string termName, int levelIndex)
		{
			AddLSMean(CheckTerm(termName), levelIndex);
		}

		/// <summary>
		/// Gets a specific level of LSMean.
		/// </summary>
		/// <param name="termIndex">The index of the class term.</param>
		/// <param name="levelIndex">the level index of the term.</param>
		public void AddLSMean(int termIndex, int levelIndex)
		{
			IModelTerm term = terms[termIndex];
			if (!(term is ClassTerm))
				throw new Exception("LSMean only applies to class terms.");

			int len = term.Cols;
			EstimateEntry[] es = new EstimateEntry[1];
			es[0] = GetLSMeanEntry(termIndex, levelIndex, true);
			// The term index is the key, so requesting LS-means for the same term twice throws.
			lsmeans.Add(termIndex, es);
		}

		/// <summary>
		/// Gets the lsmeans for a class term index.
		/// </summary>
		/// <param name="termIndex">the term index for an LSMean.</param>
		public void AddLSMean(int termIndex)
		{
			IModelTerm term = terms[termIndex];
			if (!(term is ClassTerm))
				throw new Exception("LSMean only applies to class terms.");

			int len = term.Cols;
			EstimateEntry[] es = new EstimateEntry[len];
			for (int i = 0; i < es.Length; i++)
				es[i] = GetLSMeanEntry(termIndex, i, true);
			lsmeans.Add(termIndex, es);
		}

		/// <summary>
		/// Gets the comparison of an LSMean term with a set of coefficients.
		/// </summary>
		/// <param name="termIndex">the term index of LSMean.</param>
		/// <param name="levels">the level indices of LSMean.</param>
		/// <param name="coefs">the coefficients for the levels.</param>
		/// <param name="name">the name of the comparison.</param>
		/// <example>If the LSMean is {0 0 1 0 0 0} and the coefs is {1, -1}, then
		/// the lsmean difference is {0 0 0 1 -1 0}.
		/// </example>
		public void CompareLSMean(int termIndex, int[] levels, DoubleVector coefs, string name)
		{
			// levels and coefs must be non-empty and of equal length.
			if (levels.Length != coefs.Length || levels.Length == 0)
				throw new ArgumentException("Invalid input");
			
			VectorData[] lsmeans = new VectorData[levels.Length];

			for (int i = 0; i < lsmeans.Length; i++)
			{
				EstimateEntry ee = GetLSMeanEntry(termIndex, levels[i], false);
				// A NaN level gives one NaN estimate under this name and stops the comparison.
				if (ee.IsNaN)
				{
					AddNaNEstimate(name);
					return;
				}
				lsmeans[i] = ee.Vector;
			}

			// The result is the weighted sum of the level L vectors. Example: coefs {1, -1} give
			// the first level minus the second.
			DoubleVector result = new DoubleVector(lsmeans[0].Length);
			for (int i = 0; i < lsmeans.Length; i++)
				result += coefs[i] * lsmeans[i].Data;

			AddEstimate(new VectorData(result, name));
		}

		/// <summary>
		/// Gets the comparison of two given levels of a given term.
		/// </summary>
		/// <param name="termIndex">the term index of an LSMean.</param>
		/// <param name="levelIndex1">the index of the first level of the term.</param>
		/// <param name="levelIndex2">the index of the second level of the term.</param>
		public void CompareLSMean(int termIndex, int levelIndex1, int levelIndex2)
		{
			VectorData vh = GetLSMeanEntry(termIndex, levelIndex1, false).Vector;
			VectorData vs = GetLSMeanEntry(termIndex, levelIndex2, false).Vector;
			string l1 = colNames[startIndices[termIndex] + levelIndex1];
			string l2 = colNames[startIndices[termIndex] + levelIndex2];
			// The estimate is named "level1-level2" from the X column names.
			AddEstimate(new VectorData(vh.Data - vs.Data, l1 + "-" + l2));
		}

		/// <summary>
		/// Gets the comparison of two given levels of a given term.
		/// </summary>
		/// <param name="term">the term name of a term.</param>
		/// <param name="levelIndex1">the index of the first level of the term.</param>
		/// <param name="levelIndex2">the index of the second level of the term.</param>
		public void CompareLSMean(string term, int levelIndex1, int levelIndex2)
		{
			int versusTerm = CheckTerm(term);
			CompareLSMean(versusTerm, levelIndex1, levelIndex2);
		}

		/// <summary>
		/// Gets the comparison of two arbitrary levels of a given term.
		/// </summary>
		/// <param name="term">the term name of a term.</param>
		/// <param name="level1">the the first level of the term.</param>
		/// <param name="level2">the second level of the term.</param>
		public void CompareLSMean(string term, string level1, string level2)
		{
			int versusTerm = CheckTerm(term);

			int levelIndex1 = GetLevelIndex(versusTerm, level1);
			int levelIndex2 = GetLevelIndex(versusTerm, level2);		
			// Unknown level names are recorded as NaN estimates, so the output keeps one row per
			// requested pair.
			if (levelIndex1 < 0 || levelIndex2 < 0)
				AddNaNEstimate(level1 + "-" + level2);
			else
				CompareLSMean(versusTerm, levelIndex1, levelIndex2);
		}
		
		/// <summary>
		/// Gets multiple comparisons of LSMean for a given term.
		/// </summary>
		/// <param name="term">the name of an LSMean term.</param>
		/// <param name="comps">the comparisons pairs.</param>
		public void CompareLSMean(string term, Pair[] comps)
		{
			int versusTerm = CheckTerm(term);

			for (int i = 0; i < comps.Length; i++)
			{
				int levelIndex1 = GetLevelIndex(versusTerm, comps[i].First);
				int levelIndex2 = GetLevelIndex(versusTerm, comps[i].Second);			
				if (levelIndex1 < 0 || levelIndex2 < 0)
					AddNaNEstimate(comps[i].First + "-" + comps[i].Second);
				else
					CompareLSMean(versusTerm, levelIndex1, levelIndex2);
			}
		}
		
		/// <summary>
		/// Gets multiple comparisons of LSMean for a given term.
		/// </summary>
		/// <param name="term">the name of an LSMean term.</param>
		/// <param name="comps">the comparisons pairs.</param>
		public void CompareLSMean(string term, IntPair[] comps)
		{
			int versusTerm = CheckTerm(term);
			
			for (int i = 0; i < comps.Length; i++)
			{
				int levelIndex1 = comps[i].First;
				int levelIndex2 = comps[i].Second;			
				// Pairs with a negative index are skipped without adding a row.
				if (levelIndex1 < 0 || levelIndex2 < 0)
					continue;
				else
					CompareLSMean(versusTerm, levelIndex1, levelIndex2);
			}
		}
		#endregion
			
		#region GLM Fit

		/// <summary>
		/// Process all the infomation (models, estimates, LSMean.. etc) and
		/// do GLM Fit now. Before fit, one should add model terms with appropriate 
		/// constructors or methods - AddEstimate, AddSSContrast, AddLSMean, etc.
		/// </summary>
		/// <param name="y">The response vector.</param>
		/// <returns>The results of the fit.</returns>
		public GLMFit Fit(VectorData y)
		{
			// if y does not match the data
			if (y.Length != data.Rows)
				throw new Exception("Invalid response vector.");

			// if y have missing
			if (NMath.HasMissing((DoubleVector)y))
				throw new Exception("Response vector can not have missing data.");

			// X'y is computed from the stored columns, and b = G X'y. Non-basis parameters are 0.
			DoubleVector yData = NMath.Product((DoubleVector)y, NMath.AsVectorList(this.columns));
			DoubleVector b = XTXGProductVector(yData);
			Dictionary nominal = new Dictionary();

			DoubleVector yHat = NMath.Product(NMath.AsVectorList(this.columns), b);
			DoubleVector yResidual = (DoubleVector)y - yHat;
			
			double ssTotal = NMathFunctions.SumOfSquares((DoubleVector)y);
			double ssError = NMath.Norm2(yResidual);
			double rsquare = 1 - ssError / ssTotal;
			double mse = ssError / df;

			double yMean = NMathFunctions.Mean((DoubleVector)y);
			// Adjusted R-square = 1 - (1 - R^2)(n - 1)/(n - rank). Example: R^2 0.8, n 20, rank 5
			// gives 1 - 0.2*19/15, about 0.747.
			double adjRSq = 1 - (1 - rsquare) * (y.Length - 1) / (y.Length - rank);
			nominal.Add("R-Square", rsquare);
			nominal.Add("Root MSE", Math.Sqrt(mse));
			nominal.Add("YMean", yMean);
			nominal.Add("Adj R-sq", adjRSq);
			nominal.Add("Coeff Var", Math.Sqrt(mse) * 100 / yMean);

			// If X columns are linearly independent, report the parameter estimates.
			EstimateTable beta = null;
			// Individual parameters are only reported when X has full column rank. Otherwise they
			// are not unique.
			if (rank == this.Cols)
			{
				beta = new EstimateTable();
				for (int i = 0; i < rank; i++)
				{
					EstimateTable.Entry entry = 
						GetEstimateTableEntry(i, b, mse);
					beta.Add(entry);
				}
			}

			// Model F Ratio calc.
			double modelF = (ssTotal - ssError) / (rank - 1) / (ssError / df);
			AOVTable model = new AOVTable();
			model.Add(new AOVTable.Entry("Model", 
				ssTotal - ssError, (ssTotal - ssError) / (rank - 1), 
				rank - 1, modelF, 
				Distributions.F.PValue(modelF, rank - 1, df)));
			model.Add(new AOVTable.Entry("Error", 
				ssError, ssError / df, df, Double.NaN, Double.NaN));
			model.Add(new AOVTable.Entry("Corrected Total", 
				ssTotal, Double.NaN, df + rank - 1, Double.NaN, Double.NaN));

			AOVTable type1 = null;
			AOVTable type2 = null;
			AOVTable type3 = null;
			AOVTable type4 = null;

			foreach (DictionaryEntry de in ssContrasts)
			{
				AOVTable aovTable = new AOVTable();
				
				SSType ssType = (SSType)de.Key;
				ContrastEntry[] ces = (ContrastEntry[])de.Value;
				// Types without a contrast builder store null and have no table.
				if (ces == null)
					continue;
				
				// From 1 - we don't need matrix for model.
				for (int i = 1; i < ces.Length; i++)
				{
					AOVTable.Entry entry = 
						GetContrastAOVTableEntry(ces[i], b, mse);
					aovTable.Add(entry);
				}

				switch (ssType)
				{
					case SSType.Type1:
						type1 = aovTable;
						break;
					case SSType.Type2:
						type2 = aovTable;
						break;
					case SSType.Type3:
						type3 = aovTable;
						break;
					case SSType.Type4:
						type4 = aovTable;
						break;
				}
			}

			// Customized Estimate Result
			EstimateTable customized = new EstimateTable();
			foreach (EstimateEntry ee in customizedEstimates)
			{
				EstimateTable.Entry entry =
					GetEstimateTableEntry(ee, b, mse);
				customized.Add(entry);
			}

			// Estimate L * beta result
			EstimateTable estimate = new EstimateTable(); 
			foreach (EstimateEntry ee in estimates)
			{
				EstimateTable.Entry entry =
					GetEstimateTableEntry(ee, b, mse);
				estimate.Add(entry);
			}

			// Contrast result
			AOVTable contrast = new AOVTable();
			foreach (ContrastEntry entry in contrasts)
			{
				AOVTable.Entry e = GetContrastAOVTableEntry(entry, b, mse);
				contrast.Add(e);
			}

			// LSMean result
			EstimateTable lsmean = new EstimateTable();
			// Get each entry in one of the means.
			foreach (EstimateEntry[] ees in lsmeans.Values)
				// Get one estimate in the list of estimates.
				for (int j = 0; j < ees.Length; j++)
				{
					EstimateTable.Entry entry =
						GetEstimateTableEntry(ees[j], b, mse);
					lsmean.Add(entry);
				}

			return new GLMFit(nominal, y, yHat, model, type1, type2, type3, type4,
								beta, contrast, customized, estimate, lsmean);
		}
		#endregion

		#region SAS Code Generator

		/// <summary>
		/// Appends a PROC GLM style estimate to a StringBuilder instance.
		/// </summary>
		/// <param name="sb">StringBuilder.</param>
		/// <param name="vd">L model defined in GLM class.</param>
		public void SASCodeAppendEstimate(StringBuilder sb, VectorData vd)
		{
			sb.Append("	estimate '" + vd.Name + "' ");
			DoubleVector v = vd.Data;
			for (int i = 0; i < terms.Length; i++)
			{
				// Takes the slice of L for each term. Terms whose slice is all zero are left out
				// of the estimate statement.
				DoubleVector subVector = v[new Slice(startIndices[i], terms[i].Cols)];
				if (NMath.Norm2(subVector) > 0.0)
				{
					sb.Append(terms[i].Name + " ");
					for (int j = 0; j < subVector.Length; j++)
						sb.Append(subVector[j] + " ");
				}
			}
		}

		/// <summary>
		/// Gets SAS codes for the current GLM class.
		/// </summary>
		/// <param name="yName">The name of "Y" variable appearing in the PROC GLM statement.</param>
		/// <returns>The SAS codes separated by new lines.</returns>
		public string GetSASCode(string yName)
		{
			StringBuilder sb = new StringBuilder("");
			
			// The class variables and their levels in SAS order.
			sb.Append("/*------------------------------------------------------\r\n");
			sb.Append("SAS code generated by PowerArray\r\n");
			sb.Append("Warning: you may need to specify your data name and response variable name\r\n");
			sb.Append("Warning: class levels may not be the same as SAS!\r\n");
			// Classes are written in the order given to the constructor. Levels are listed in this
			// library's order, which the class statement does not control.
			for (int i = 0; i < classPos.Length; i++)
			{
				sb.Append("	" + data.GetColumnName(classPos[i]) + ": ");

				// Use PowerArray ordering of the levels.
				sb.Append(Functions.ToString(data.GetFactor(classPos[i]).GetStringLevels(), " "));
				sb.Append("\r\n");
			}
			sb.Append("-------------------------------------------------------*/\r\n");

			sb.Append("proc glm data = untitled;");
			sb.Append("\r\n	");
			sb.Append("class ");
			string[] c = new string[classPos.Length];
			for (int i = 0; i < c.Length; i++)
				c[i] = data.GetColumnName(classPos[i]);
			sb.Append(Functions.ToString(c, " "));
			
			sb.Append(";\r\n	model " + yName + " = ");
			// Index 0 is the intercept, which the model statement leaves implicit.
			string[] m = new string[terms.Length - 1];
			for (int i = 0; i < m.Length; i++)
				m[i] = terms[i + 1].Name;
			sb.Append(Functions.ToString(m, " "));

			sb.Append(";\r\n");
			
			foreach (EstimateEntry ee in estimates)
			{
				if (ee.IsNaN)	// Easy LSMeans generation always generates NaN statements.
					continue;
				VectorData vd = ee.Vector;
				SASCodeAppendEstimate(sb, vd);
				sb.Append(";\r\n");
			}

			foreach (EstimateEntry ee in customizedEstimates)
			{
				if (ee.IsNaN)
					continue;
				VectorData vd = ee.Vector;
				SASCodeAppendEstimate(sb, vd);
				sb.Append(";\r\n");
			}
			
			foreach (int i in lsmeans.Keys)
				sb.Append("	lsmean " + terms[i].Name + " /STDERR;\r\n");

			sb.Append("run;");

			return sb.ToString();
		}
		#endregion

		#region Private Nested class representing the estimates and contrast
		/// <summary>
		/// An estimate and the l G l' value that, times MSE, gives its variance. IsNaN entries have
		/// no vector.
		/// </summary>
		public class EstimateEntry
		{
			public readonly string Name;
			public readonly VectorData Vector;
			public readonly double SEBase;
			public readonly bool IsNaN;

			public EstimateEntry(VectorData vd, double seBase)
			{
				Vector = vd;
				Name = vd.Name;
				SEBase = seBase;
				IsNaN = false;
			}
			public EstimateEntry(string name)
			{
				Name = name;
				Vector = null;
				SEBase = Double.NaN;
				IsNaN = true;
			}
		}

		/// <summary>
		/// A contrast matrix plus what its F test needs. Orthogonal entries carry per-row SEBase.
		/// The others carry L G L', its generalized inverse and its rank. IsNaN entries carry only
		/// a name.
		/// </summary>
		public class ContrastEntry
		{
			public readonly string Name;
			public readonly MatrixData Matrix;
			public readonly DoubleVector SEBase;
			public readonly DoubleMatrix LXXL;
			public readonly DoubleMatrix Helper;
			public readonly int Rank;
			public readonly bool IsNaN;
			public readonly bool IsOrthogonal;

			public ContrastEntry(MatrixData md, DoubleVector SEBase)
			{
				Matrix = md;
				Name = md.Name;
				LXXL = null;
				Helper = null;
				Rank = md.Rows;
				IsNaN = false;
				IsOrthogonal = true;
				this.SEBase = SEBase;
			}

			public ContrastEntry(MatrixData md, DoubleMatrix dm1, DoubleMatrix dm2, int rank)
			{
				Matrix = md;
				Name = md.Name;
				LXXL = dm1;
				Helper = dm2;
				Rank = rank;
				IsNaN = false;
				IsOrthogonal = false;
				SEBase = null; 
			}


			public ContrastEntry(string name)
			{
				Matrix = null;
				Name = name;
				LXXL = null;
				Helper = null;
				Rank = 0;
				IsNaN = true;
				IsOrthogonal = false;
				SEBase = null;
			}
		}
		#endregion
	}
}
