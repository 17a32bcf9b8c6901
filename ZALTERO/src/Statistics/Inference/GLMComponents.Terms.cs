/*
 * Wraps model inputs as IModelTerm objects that supply columns to a linear model design: a class
 * term from a factor, a plain covariate, a covariate crossed with a factor, and a covariate nested
 * in a factor's levels. Each constructor rejects factors with NaN levels and covariates with
 * missing values, and the two-input terms also require equal lengths, so any term that exists has
 * passed these checks. The row-subset indexer builds a new term through the constructor, so the
 * same checks run again on the subset. Encode turns a term into the VectorData columns it adds to
 * the design.
 */
using System;
using CenterSpace.NMath.Core;
using ZALTERO.Collections;
namespace ZALTERO.Statistics.Inference
{
#region Class Term
	public class ClassTerm:IModelTerm
	{
		private Factor factor;
		public ClassTerm(Factor factor)
		{
			if(factor.HasNaNLevel)
				throw new Exception("Class term can not have factors with NaN levels.");
			this.factor=factor;
		}
		public object GetLevel(int code) {return factor.GetLevel(code);}
		public int GetCode(object level) {return factor.GetCode(level);}
		/// <summary>
		/// Builds a mask over the factor's levels. A level is kept only when it is itself an
		/// IObjects and Functions.IsSubset accepts its objects against the target levels at the
		/// given indices. A plain level is treated as a one-element target, and a compound level is
		/// first narrowed to the positions in indices2.
		/// </summary>
		public Subset GetContainingSubset(int[] indices, object level, int[] indices2)
		{
			object[] levels=new object[]{level};
			if(level is IObjects)
			{
				levels=((IObjects)level).Objects;
				levels=(object[])Functions.SubArray(levels, new Subset(indices2), typeof(object));
			}
			 
			bool[] keep=new bool[factor.LevelNo];
			for(int i=0; i<keep.Length; i++)
			{
				object obj=factor.GetLevel(i);
				// Plain, non-compound factor levels are never kept.
				if(!(obj is IObjects)) continue;
				object[] level2=((IObjects)obj).Objects;
				if(Functions.IsSubset(level2, levels, indices))
					keep[i]=true;
			}
			return new Subset(keep);
		}
		public IModelTerm this[Subset subset]
		{
			get
			{
				return new ClassTerm(factor[subset]);
			}
		}

		public string Name
		{
			get{return factor.Name;}
		}

		public int Cols
		{
			get{return factor.LevelNo;}
		}

		public int Rows
		{
			get{return factor.Length;}
		}

		public VectorData[] Encode()
		{
			return factor.Encode(true, TriState.Never);
		}

		public bool IsIntercept
		{
			get{return false;}
		}

		public bool IsContinous
		{
			get{return false;}
		}
	}
	#endregion

	#region Covariate Term
	public class CovariateTerm:IModelTerm
	{
		private VectorData data;
		public CovariateTerm(VectorData data)
		{
			if(NMath.HasMissing((DoubleVector)data))
				throw new Exception("Covariate term can not have missing data.");
			this.data=data;
		}
		public IModelTerm this[Subset subset]
		{
			get
			{
				return new CovariateTerm(data[subset]);
			}
		}

		public string Name
		{
			get{return data.Name;}
		}

		public int Cols
		{
			get{return 1;}
		}

		public int Rows
		{
			get{return data.Length;}
		}

		public VectorData[] Encode()
		{
			return new VectorData[]{data};
		}

		public bool IsIntercept
		{
			get{return false;}
		}

		public bool IsContinous
		{
			get{return true;}
		}
	}
	#endregion

	#region Covariate by Class Term
	public class CovariateByClassTerm:IModelTerm
	{
		private VectorData data;
		private Factor factor;
		public CovariateByClassTerm(VectorData data, Factor factor)
		{
			if(NMath.HasMissing((DoubleVector)data))
				throw new Exception("Covariate term can not have missing data.");
			if(factor.Length!=data.Length)
				throw new Exception("Invalid input - size does not match.");
			if( factor.HasNaNLevel)
				throw new Exception("Class term can not have factors with NaN levels.");
			this.factor=factor;
			this.data=data;
		}
		public IModelTerm this[Subset subset]
		{
			get
			{
				return new CovariateByClassTerm(data[subset], factor[subset]);
			}
		}

		public string Name
		{
			get{return data.Name+"*"+factor.Name;}
		}

		public int Cols
		{
			get{return factor.LevelNo;}
		}

		public int Rows
		{
			get{return data.Length;}
		}

		public VectorData[] Encode()
		{
			// Each column is multiplied elementwise by the covariate and written back in place;
			// for example, column [1,0,1] with data [2,5,3] becomes [2,0,3].
			VectorData[] cols=factor.EncodeFull();
			for(int i=0; i<cols.Length; i++)
				cols[i].Data[Slice.All]=(DoubleVector)cols[i]*(DoubleVector)data;
			return cols;
		}
		public bool IsIntercept
		{
			get{return false;}
		}

		public bool IsContinous
		{
			get{return true;}
		}
	}
	#endregion

	#region Covariate in Class Term
	public class CovariateInClassTerm:IModelTerm
	{
		private VectorData data;
		private Factor factor;
		public CovariateInClassTerm(VectorData data, Factor factor)
		{
			if(NMath.HasMissing((DoubleVector)data))
				throw new Exception("Covariate term can not have missing data.");
			if(factor.Length!=data.Length)
				throw new Exception("Invalid input - size does not match.");
			if(factor.HasNaNLevel)
				throw new Exception("Class term can not have factors with NaN levels.");
			this.factor=factor;
			this.data=data;
		}
		public IModelTerm this[Subset subset]
		{
			get
			{
				return new CovariateInClassTerm(data[subset], factor[subset]);
			}
		}
		
		public string Name
		{
			get{return data.Name+"("+factor.Name+")";}
		}

		public int Cols
		{
			get{return factor.LevelNo;}
		}

		public int Rows
		{
			get{return data.Length;}
		}

		public VectorData[] Encode()
		{
			VectorData[] cols=factor.EncodeFull();
			// grouping[i] is used as the rows that belong to column i, so the two arrays must line
			// up index by index. Only those rows are scaled by the covariate, and every other row
			// of the column keeps its encoded value.
			Subset[] grouping=factor.GetGrouping();
			for(int i=0; i<cols.Length; i++)
			{
				DoubleVector v=(DoubleVector)cols[i][grouping[i]];
				NMath.Set((DoubleVector)cols[i],grouping[i],v*(DoubleVector)data[grouping[i]]);
				// The column name is wrapped as data(level name), following the same pattern as
				// the term's Name.
				cols[i].Name=data.Name+"("+cols[i].Name+")";
			}
			return cols;
		}
		public bool IsIntercept
		{
			get{return false;}
		}

		public bool IsContinous
		{
			get{return true;}
		}
	}
	#endregion
}
