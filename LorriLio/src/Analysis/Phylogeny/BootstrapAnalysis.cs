/*
 * Builds a forest of trees from one frequency dataset: first a tree from the data as given, then
 * one tree per bootstrap round. Each tree comes from a distance matrix made by PGDistance, then
 * clustered with UPGMA or NJ. SetContext must run before DoJob, since it stores the data and reads
 * every setting DoJob uses. DoJob seeds NStat before anything else. It switches bootstrap mode on
 * the shared FrequencyData only around the resampling loop.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Microsoft;
using ZALTERO.Statistics;

namespace LorriLio.Analysis.Phylogeny{
	public class BootstrapAnalysis:IAnalysis{
		FrequencyData fd;
		Dictionary parameters;

		string distanceMethod;
		string treeMethod;
		int bootstrapNo;
		bool openInTreeView;
		int rgSeed;
		
		public static OptionItem[] GetOptionList(){
			return new OptionItem[]{new TypeOption("Bootstrap.TreeMethod","NJ",new string[]{"UPGMA","NJ"},"Specifies the method for computing trees"),
										  new TypeOption("Bootstrap.DistanceMethod","SharedAllele",DistanceAnalysis.Distances,"Specifies the method for computing distances"),
										  new NumericOption("Bootstrap.BootstrapNo",0,100,1,65535,"Specifies the number of random samples for bootstrap procedure"),
										  new NumericOption("Bootstrap.RGSeed",0,System.Math.Abs((int)System.DateTime.Now.Ticks),0,int.MaxValue,"Specifies the initial seed for the random number generator"),
										  new BoolOption("Bootstrap.OpenInTreeView",false,"Open tree in TreeView","Requests computed trees be opened by TreeView")
									  };
		}
		
		public void SetContext(object input,Dictionary parameters){
			if(!(input is FrequencyData)) throw new PGException("BootstrapAnalysis","SetContext","Frequency required for bootstrap analysis.");
			this.fd=input as FrequencyData;
			this.parameters=parameters;
			this.distanceMethod=parameters.GetStringValue("DistanceMethod");
			this.treeMethod=parameters.GetStringValue("TreeMethod");
			this.bootstrapNo=parameters.GetIntValue("BootstrapNo");
			this.openInTreeView=parameters.GetBoolValue("OpenInTreeView");
			this.rgSeed=parameters.GetIntValue("RGSeed");
		}
		
		public Dictionary Options{
			get{return parameters;}
		}
		
		public string Type{
			get{return "Bootstrap";}
		}
		
		public AnalysisResult DoJob(ILogger logger){
			NStat.Init(rgSeed);
			TreeList forest=new TreeList();
			
			logger.WriteLine("Compute original tree...");
			DistanceData dd=PGDistance.GetDistance(distanceMethod,fd);
			// Any tree method other than "UPGMA" falls through to NJ. The original tree always
			// goes in first, so the forest ends up with bootstrapNo+1 trees.
			if(treeMethod=="UPGMA")
				forest.Add((new UPGMA()).Cluster(dd));
			else
				forest.Add((new NJ()).Cluster(dd));

			logger.WriteLine("Bootstrap across loci...");

			fd.BootstrapEnabled=true;
			for(int i=0;i<bootstrapNo;i++){
				// Each round advances the data to its next bootstrap sample before distances are
				// recomputed from it.
				fd.MoveNextBootstrap();
				dd=PGDistance.GetDistance(distanceMethod,fd);
				
				if(treeMethod=="UPGMA")
					forest.Add((new UPGMA()).Cluster(dd));
				else
					forest.Add((new NJ()).Cluster(dd));
				// Progress is an integer percent: with 3 rounds this reports 33, 66 and 100. With
				// 0 rounds the loop never runs, so the division is never reached.
				logger.SetProgress(((i+1)*100/bootstrapNo));
			}
			// Switched off again so the same FrequencyData is not left in bootstrap mode for later
			// analyses.
			fd.BootstrapEnabled=false;

			TreeData td=new TreeData(fd.Name+".BootstrapTrees",forest);
			if(openInTreeView) td.OpenInTreeView();
			return new AnalysisResult(td);
		}
		
	}
}
