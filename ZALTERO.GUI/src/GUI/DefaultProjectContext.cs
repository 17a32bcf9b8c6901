using ZALTERO.Collections;
using ZALTERO.Projects;

namespace ZALTERO.GUI
{
	/// <summary>
	/// The context in which a dialog runs an analysis on items of a project: input i is the project
	/// item named inputList[i], its parameters are the analysis's options, and each Data of a result
	/// is added to the project and replaced by its item.
	/// </summary>
	public class DefaultProjectContext : IAnalysisContext
	{
		protected Project project;
		protected Options options;
		protected string analysis;
		protected string[] inputList;

		public DefaultProjectContext(Project project, Options options, string analysis, string[] inputList)
		{
			this.project = project;
			this.options = options;
			this.analysis = analysis;
			this.inputList = inputList;
		}

		public virtual int Count
		{
			get { return inputList.Length; }
		}

		public virtual object GetInput(int index)
		{
			return project[inputList[index]];
		}

		/// <summary>
		/// A new dictionary of the options under the analysis's name, for each run.
		/// </summary>
		public virtual Dictionary GetParameters(int index)
		{
			return options.GetDictionary(analysis);
		}

		public virtual void ProcessResult(AnalysisResult result, int index)
		{
			for(int i = 0; i < result.Count; i++)
				if(result[i] is Data)
					result[i] = project.Items.Add((Data)result[i]);
		}
	}
}
