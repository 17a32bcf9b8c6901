/*
 * Builds up to two trees from one DistanceData input, UPGMA first and then NJ, each chosen by its
 * own flag. The trees are returned together as one TreeData. SetContext stores the input and the
 * flags, so it must run before DoJob.
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.FO;
using ZALTERO.Projects;
using ZALTERO.GUI;
using ZALTERO.Microsoft;

namespace LorriLio.Analysis.Phylogeny{
	public class TreeAnalysis:IAnalysis{
		DistanceData dd;
		Dictionary parameters;

		bool upgma;
		bool nj;
		bool openInTreeView;
		
		public static OptionItem[] GetOptionList(){
			return new OptionItem[]{
										  new BoolOption("Tree.UPGMA",false,"UPGMA tree","Requests UPGMA method be used for computing trees"),
										  new BoolOption("Tree.NJ",true,"Neighbor-Joining tree","Requests Neighbor-Joining method be used for computing trees"),
										  new BoolOption("Tree.OpenInTreeView",false,"Open tree in TreeView","Requests computed trees be opened by TreeView")
									  };
		}
		
		public void SetContext(object input,Dictionary parameters){
			if(!(input is DistanceData)) throw new PGException("TreeAnalysis","SetContext","Distance required for computing trees.");
			this.dd=input as DistanceData;
			this.parameters=parameters;
			this.upgma=parameters.GetBoolValue("UPGMA");
			this.nj=parameters.GetBoolValue("NJ");
			this.openInTreeView=parameters.GetBoolValue("OpenInTreeView");
		}
		
		public string Type{
			get{return "Tree";}
		}
		public Dictionary Options{
			get{return parameters;}
		}
		
		public AnalysisResult DoJob(ILogger logger){
			TreeList list=new TreeList();
			string dataName=((Data)dd).Name+".Tree";
			if(upgma){
				logger.WriteLine("Working on UPGMA tree...");
				UPGMA upgmaClustering=new  UPGMA();
				list.Add(upgmaClustering.Cluster(dd));
			}
			if(nj){
				logger.WriteLine("Working on NJ tree...");
				NJ njClustering=new  NJ();
				list.Add(njClustering.Cluster(dd));
			}
			// The name shows the method only when exactly one ran. With both or neither it keeps
			// the ".Tree" suffix, as in "pop.UPGMA" versus "pop.Tree".
			if(upgma&&!nj) dataName=((Data)dd).Name+".UPGMA";
			else if(nj&&!upgma) dataName=((Data)dd).Name+".NJ";

			TreeData td=new TreeData(dataName ,list);
			// Skipped when no method was selected, since the list is then empty.
			if(openInTreeView&&td.Count>0) td.OpenInTreeView();
			return new AnalysisResult(td);
		}
	}
}
