using System;
using System.Collections;
using System.IO;
using ZALTERO.Collections;

namespace ZALTERO.Projects
{
	/// <summary>
	/// The set of open projects. The paths of their .prj files are kept, one a line, in a text
	/// file under the user's application-data folder, saved on every change and read back by Load.
	/// </summary>
	public class Solution : IEnumerable
	{
		private ArrayList projects = new ArrayList();

		/// <summary>
		/// The file that lists the open projects
		/// </summary>
		public static string FileName
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZALTERO"), "Solution.txt"); }
		}

		/// <summary>
		/// The projects of the last session; those whose file is gone or unreadable are left out.
		/// </summary>
		public static Solution Load()
		{
			Solution solution = new Solution();
			if (File.Exists(FileName))
				foreach (string line in Functions.LoadText(FileName))
				{
					string fileName = line.Trim();
					if (fileName.Length == 0 || !File.Exists(fileName))
						continue;
					try
					{
						solution.projects.Add(Project.Load(fileName));
					}
					catch (Exception e)
					{
						Console.Error.WriteLine("Can not load the project " + fileName + ": " + e.Message);
					}
				}
			return solution;
		}

		/// <summary>
		/// Writes the list of open projects
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			string[] lines = new string[projects.Count];
			for (int i = 0; i < lines.Length; i++)
				lines[i] = this[i].FullName;
			File.WriteAllLines(FileName, lines);
		}

		public int Count
		{
			get { return projects.Count; }
		}

		public Project this[int index]
		{
			get { return (Project)projects[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return projects.GetEnumerator();
		}

		/// <summary>
		/// Opens a project in the solution (once) and saves the list
		/// </summary>
		public void Add(Project project)
		{
			if (IndexOf(project.FullName) < 0)
				projects.Add(project);
			Save();
		}

		/// <summary>
		/// Closes a project (its files stay) and saves the list
		/// </summary>
		public void Remove(Project project)
		{
			int index = IndexOf(project.FullName);
			if (index >= 0)
				projects.RemoveAt(index);
			Save();
		}

		private int IndexOf(string fullName)
		{
			for (int i = 0; i < projects.Count; i++)
				if (this[i].FullName == fullName)
					return i;
			return -1;
		}

		/// <summary>
		/// The open project of that name, in any case (a core-set script is read in lower case), null if none
		/// </summary>
		public Project GetProject(string name)
		{
			foreach (Project project in projects)
				if (string.Compare(project.Name, name, true) == 0)
					return project;
			return null;
		}

		/// <summary>
		/// Splits "Project.Item" into the project name and the item name. The project is the open
		/// one whose name the string starts with (item names may hold dots themselves); with none,
		/// the split is at the first dot.
		/// </summary>
		public StringPair ParseName(string fullName)
		{
			foreach (Project project in projects)
				if (fullName.StartsWith(project.Name + ".", StringComparison.OrdinalIgnoreCase))
					return new StringPair(project.Name, fullName.Substring(project.Name.Length + 1));
			int dot = fullName.IndexOf('.');
			return dot < 0 ? new StringPair(fullName, "") : new StringPair(fullName.Substring(0, dot), fullName.Substring(dot + 1));
		}

		/// <summary>
		/// The data item named "Project.Item", null if there is no such project or item
		/// </summary>
		public Data GetData(string fullName)
		{
			StringPair sp = ParseName(fullName);
			Project project = GetProject(sp.First);
			return project == null ? null : project.Items.GetData(sp.Second, true);
		}
	}
}
