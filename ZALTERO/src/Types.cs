using System;

namespace ZALTERO
{
	/// <summary>
	/// Size of a data object: a count, or rows by columns
	/// </summary>
	[Serializable]
	public class DataSize : IComparable
	{
		private int rows;
		private int cols = -1;

		public DataSize(int n) { rows = n; }

		public DataSize(int rows, int cols)
		{
			this.rows = rows;
			this.cols = cols;
		}

		public int CompareTo(object obj)
		{
			DataSize ds = (DataSize)obj;
			return rows != ds.rows ? rows.CompareTo(ds.rows) : cols.CompareTo(ds.cols);
		}

		public override string ToString() { return cols < 0 ? rows.ToString() : rows + "x" + cols; }
	}

	/// <summary>
	/// Length of a file in bytes, shown in KB or MB
	/// </summary>
	[Serializable]
	public class FileLength : IComparable
	{
		private long length;

		public FileLength(long length) { this.length = length; }

		public long LongValue { get { return length; } }

		public int IntValue { get { return (int)length; } }

		public int CompareTo(object obj) { return length.CompareTo(((FileLength)obj).length); }

		public override string ToString()
		{
			if (length < 1024)
				return length + " B";
			if (length < 1024 * 1024)
				return (length / 1024.0).ToString("0.#") + " KB";
			return (length / 1048576.0).ToString("0.#") + " MB";
		}
	}

	/// <summary>
	/// A mutable integer (a counter kept as a value of a collection)
	/// </summary>
	[Serializable]
	public class Integer : ICloneable, IComparable
	{
		private int value;

		public Integer(int value) { this.value = value; }

		public int IntValue { get { return value; } }

		public void SetValue(int value) { this.value = value; }

		public void Increment() { value++; }

		public void Increment(int n) { value += n; }

		public void Decrement(int n) { value -= n; }

		public object Clone() { return new Integer(value); }

		public int CompareTo(object obj) { return value.CompareTo(((Integer)obj).value); }

		public override string ToString() { return value.ToString(); }
	}

	/// <summary>
	/// An object shown as a link; the generator gives its url
	/// </summary>
	[Serializable]
	public class HyperLink
	{
		private object obj;
		private IUrlGenerator generator;

		public HyperLink(object obj, IUrlGenerator generator)
		{
			this.obj = obj;
			this.generator = generator;
		}

		public object Obj { get { return obj; } }

		public IUrlGenerator Generator
		{
			get { return generator; }
			set { generator = value; }
		}

		public string Url { get { return generator == null ? null : generator.GetUrl(obj); } }

		public override string ToString() { return obj == null ? "" : obj.ToString(); }
	}

	/// <summary>
	/// Url made of a prefix and the object
	/// </summary>
	[Serializable]
	public class UrlGenerator : IUrlGenerator
	{
		private string prefix;

		public UrlGenerator(string prefix) { this.prefix = prefix; }

		public string GetUrl(object obj) { return prefix + obj; }
	}

	/// <summary>
	/// The programs the library hands data to
	/// </summary>
	public static class Env
	{
		/// <summary>
		/// Folder of JMP, null when it is not installed (JMP runs on Windows only, so never here)
		/// </summary>
		public static string GetJMPFolder()
		{
			return null;
		}
	}
}
