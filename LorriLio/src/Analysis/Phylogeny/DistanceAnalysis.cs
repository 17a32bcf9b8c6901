/*
 * Computes one distance matrix per selected method from a FrequencyData input by calling
 * PGDistance.GetDistance for each. The matrices are returned together, in the order the methods
 * were listed. SetContext stores the input and the chosen methods, so it must run before DoJob.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Phylogeny{
	public class DistanceAnalysis:IAnalysis{
		/// <summary>
		/// These are the method names offered to users, and each must be a name PGDistance
		/// recognizes. BootstrapAnalysis offers this same list for its distance option.
		/// </summary>
		public static readonly string[] Distances={"SharedAllele",
			"LogSharedAllele", "Euclidean", "Reynolds1983","Nei1972","Nei1973","Nei1983",
			"CSChord1967","CSChord1969","Goldstein1995","Slatkin1995","Shriver1995",
			"Latter1972","Latter1973","Bhattacharyya1987","Sanghvi1953","Rogers1972","Prevosti1975"};
		
		FrequencyData fd;
		Dictionary parameters;
		string[] methods;
		bool openInExcel;
		
		public static OptionItem[] GetOptionList(){
			return new OptionItem[]{
						new ListOption("Distance.Methods",Distances,new string[]{"SharedAllele"},"Specifies the distance methods, see documentation for details"),
										  new BoolOption("Distance.OpenInExcel",false,"Open result in Excel","Requests the computed distances be opened by Excel")
								   };
		}
		
		public void SetContext(object input,Dictionary parameters){
			if(!(input is FrequencyData)) throw new PGException("DistanceAnalysis","SetContext","Frequency data required for computing distances.");
			this.fd=input as FrequencyData;
			this.parameters=parameters;
			this.methods=parameters.GetStringArrayValue("Methods");
			this.openInExcel=parameters.GetBoolValue("OpenInExcel");
		}
		public string Type{
			get{return "Distance";}
		}
		public Dictionary Options{
			get{return parameters;}
		}
		
		public AnalysisResult DoJob(ILogger logger){
			// An empty method list yields an empty result array.
			DistanceData[] results=new DistanceData[methods.Length];
			for(int i=0;i<results.Length;i++){
				logger.WriteLine("Working on distance method:"+methods[i]+"...");
				results[i]=PGDistance.GetDistance(methods[i],fd);
				// Each matrix is opened as soon as it is computed, before the remaining methods
				// run.
				if(openInExcel) ExcelFile.Open(results[i].ToTableData());
			}
			return new AnalysisResult(results);
		}
	}
}
