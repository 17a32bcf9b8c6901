using System;
using ZALTERO.Collections;

namespace ZALTERO.GUI
{
	public delegate void DataLoadedEventHandler(object sender, DataLoadedEventArgs e);
	public delegate void DataImportEventHandler(object sender, DataImportEventArgs e);
	public delegate void SolutionSelectionChangedEventHandler(object sender, SolutionSelectionChangedEventArgs e);

	/// <summary>
	/// An item of the SolutionExplorer was chosen for an action: the ID of the menu item (or of the
	/// default item on a double-click) and the item's data, loaded from its project.
	/// </summary>
	public class DataLoadedEventArgs : EventArgs
	{
		private string id;
		private Data data;

		public DataLoadedEventArgs(string id, Data data)
		{
			this.id = id;
			this.data = data;
		}

		public string ID
		{
			get { return id; }
		}

		public Data Data
		{
			get { return data; }
		}
	}

	/// <summary>
	/// Data of a type is to be imported; the handler sets Data to what it imported.
	/// </summary>
	public class DataImportEventArgs : EventArgs
	{
		private string type;
		private Data data = null;

		public DataImportEventArgs(string type)
		{
			this.type = type;
		}

		public string Type
		{
			get { return type; }
		}

		public Data Data
		{
			get { return data; }
			set { data = value; }
		}
	}

	/// <summary>
	/// The selection of the SolutionExplorer changed. Type is "Solution" when no project is selected,
	/// "Project" for a project, "Folder" for a result folder, or the item type of a type node.
	/// </summary>
	public class SolutionSelectionChangedEventArgs : EventArgs
	{
		private string type;

		public SolutionSelectionChangedEventArgs(string type)
		{
			this.type = type;
		}

		public string Type
		{
			get { return type; }
		}
	}
}
