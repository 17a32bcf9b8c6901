using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using ZALTERO;
using ZALTERO.Collections;

namespace LorriLio.Design.LineSelection
{
	/// <summary>
	/// An enumerator that allows the user to iterate though all CSBatchInfo instances in a batch file. 
	/// </summary>
	public class CSBatchParser : IEnumerable
	{		
		//////////////////
		//Internal Class//
		//////////////////

		#region Keyword Class

		/// <summary>
		/// Id information of CS batch. 
		/// </summary>
		public class CSBatchKeywords
		{
			///<summary>
			///Maximum number of criteria in a weighted multi-criterion.
			///</summary>
			public static int MAX_CRITERION_NO = 20;			
			///<summary>
			///Data keyword;
			///</summary>
			public static string DATA = "data";			
			///<summary>
			///Task keyword;
			///</summary>
			public static string TASK = "task";
			///<summary>
			///Method keyword;
			///</summary>
			public static string METHOD = "method";
			///<summary>
			///SampleSize keyword;
			///</summary>
			public static string SAMPLESIZE = "samplesize";
			///<summary>
			///Criterion keyword;
			///</summary>
			public static string CRITERION = "criterion";
			///<summary>
			///Report keyword;
			///</summary>
			public static string REPORT = "report";	

			public static ArrayList keyList = new ArrayList(new string[] {DATA, TASK, METHOD, SAMPLESIZE, CRITERION, REPORT});
			public static bool IsValidKeyword(string aKey)
			{
				return keyList.Contains(aKey);
			}

			public static string CheckRequiredKeys(ArrayList keys)
			{
				string missingKeys = "";
				foreach (string key in keyList)
				{
					if (!keys.Contains(key)) missingKeys += key + " ";
				}

				if (missingKeys != "")
				{
					string msg = "The following required fields are missing: " + missingKeys;
					return msg;
				}
				else return null;
			}
		}

		#endregion   

		#region Statement class

		/// <summary>
		/// Parse the statement of each job in the CS batch.
		/// </summary>
		public abstract class CSBatchStatement
		{
			private int statementLineNumber;
			private string statement;
			private StringPair keyValuePair;

			public abstract string CheckSyntaxError();
			public abstract string CheckLogicalError();
			public abstract StringPair ParseToken(string stmt);
			public abstract void UpdateJobInfo(Hashtable infoTable);

			/// <summary>
			/// Default constructor. 
			/// </summary>
			/// <param name="sln">The line number of the statement in the CS batch file. </param>
			/// <param name="stmt">The statement in string format.</param>
			public CSBatchStatement(int sln, string stmt)
			{
				statementLineNumber = sln;
				statement = stmt;
				// ParseToken is virtual and runs here before the derived constructor body does, so
				// overrides must use only the statement they are given.
				keyValuePair = ParseToken(statement);
			}

			/// <summary>
			/// Get the statement line number in the CS batch file. 
			/// </summary>
			public int StatementLineNumber
			{
				get{return statementLineNumber;}
			}

			/// <summary>
			/// Get the parse string pair.
			/// </summary>
			public StringPair KeyValuePair
			{
				get{return keyValuePair;}
			}

			/// <summary>
			/// Get the statement in string format. 
			/// </summary>
			public string Statement
			{
				get{return statement;}
			}

			#region static methods

			/// <summary>
			/// Test if the statement has any missing part. 
			/// </summary>
			/// <param name="str">The statement in string format.</param>
			/// <returns>Null if no error is found or the error information if error is found.</returns>
			public static string CheckStatementMissingPart(string str)
			{
				// A statement needs a "#" keyword, a value token and at least one more character
				// before ";".
				string missingSemiColon = "#\\w+\\s+\\S+\\s+\\S.*?;";
				string multipleStatement = "#\\w+\\s+.*?#[a-z]+\\s+.*?;";

				// This check runs first, so a statement with no ";" is reported as invalid rather
				// than as a missing semicolon.
				if (!Regex.IsMatch(str, missingSemiColon))
				{
					string errMsg = "Invalid statement: " + str;
					return errMsg;
				}				
				else if (Regex.IsMatch(str, multipleStatement))
				{
					string errMsg = "Multiple keywords found. The semicolon might be missing.";
					return errMsg;
				}
				else return null;
			}

			/// <summary>
			/// Check if there is any syntax error in the statement. This method calls methods CheckSyntaxError() and CheckLogicalError().
			/// </summary>
			/// <param name="stmtErrList">The list to add any error information.</param>
			/// <returns>True if error found, otherwise false.</returns>
			public bool CheckStatementError(ArrayList stmtErrList)
			{
				//if syntax error, log and return
				string erMsg;
				Pair erInfo;
				bool errFound = false;

				erMsg = CheckSyntaxError();
				if (erMsg != null)
				{
					// A logical check runs only if the syntax check passes, so each statement adds
					// at most one error.
					erInfo = new Pair(statementLineNumber, erMsg);
					stmtErrList.Add(erInfo);
					errFound = true;
				}
				else
				{
					erMsg = CheckLogicalError();
					if (erMsg != null)
					{
						erInfo = new Pair(statementLineNumber, erMsg);
						stmtErrList.Add(erInfo);
						errFound = true;
					}
				}

				return errFound;
			}

			/// <summary>
			/// Parse pond string to integer. The statement lines are counted from 1, therefore "decrement" by 1 is required to match the index counted from 0. 
			/// </summary>
			/// <param name="str">The string to parse.</param>
			/// <returns>Index of the index by substracting 1 from the statement line number.</returns>
			public int ParsePond(string str)
			{
				//remove leading letter
				int tmp = int.Parse(str.Remove(0,1));
				// Takes off the leading character and turns the one-based number into an index:
				// "#3" gives 2.
				return tmp-1;
			}
			
			#endregion   
		}

		/// <summary>
		/// Describe the constrain that applies to a subset. 
		/// </summary>
		public class CSBatchConstrain : CSBatchStatement
		{
			public CSBatchConstrain(int index, string stmt) : base(index, stmt){}

			public override string CheckSyntaxError()
			{
				//valide constain is either +, -, >val, <val, or a-b
				string subsetConstrain = KeyValuePair.First;
				// Accepts "+", "-", ">n", "<n", "=n" or "a-b"; the anchors make sure the whole
				// token matches.
				string validConstrain = "(^\\+$)|(^\\-$)|(^(\\>|\\<|\\=)\\d+$)|(^\\d+\\-\\d+$)";
				if (!Regex.IsMatch(subsetConstrain, validConstrain))
				{
					string errMsg = "Unrecognized constraints " + subsetConstrain + ".";
					return errMsg;
				}
				else return null;
			}

			public override string CheckLogicalError()
			{
				string	sampleConstrain = KeyValuePair.First;

				//parse the elements of the subset
				Regex elsPattern = new Regex("\\w+\\s*\\((?<el>.*?)\\)");
				string elString = elsPattern.Match(KeyValuePair.Second).Result("${el}");
				string[] sampleList = Functions.Split(elString, " \t,");

				//if elements overlap, err
				Set testSet = new Set(sampleList, SetType.SortedSet);
				if (testSet.Count != sampleList.Length)
				{
					string errMsg = "The elements in the subset are not unique.";
					return errMsg;
				}

				//if specified number is not less than number of samples, err
				if ( sampleConstrain.StartsWith(">")|sampleConstrain.StartsWith("=") )
				{
					int minNoSamples = int.Parse(sampleConstrain.Remove(0,1));
					// ">n" keeps more than n elements, so n must be below the subset size; "=n" is
					// checked the same way, so n equal to the size is rejected.
					if (minNoSamples>=testSet.Count)
					{
						string errMsg = "Invalid constraint, specified number is greater than the number of elements in the subset.";
						return errMsg;
					}
				}

				//if specified number is greater than number of samples or is zero, err
				if (sampleConstrain.StartsWith("<"))
				{
					int maxNoSamples = int.Parse(sampleConstrain.Remove(0,1));
					// The upper bound for "<n" is n-1, so n may be as large as the subset size but
					// must be at least 1.
					if (maxNoSamples>testSet.Count)
					{
						string errMsg = "Invalid constraint, specified number is greater than the number of elements in the subset.";
						return errMsg;
					}
					if (maxNoSamples<=0)
					{
						string errMsg = "Invalid constraint, specified number can not be zero or less.";
						return errMsg;
					}
				}

				//check range boundary
				Regex rangePattern = new Regex("(?<start>\\d+)\\-(?<end>\\d+)");
				Match m = rangePattern.Match(sampleConstrain);
				if (m.Success)
				{
					//make sure range is increasing
					int start = int.Parse(m.Result("${start}") );
					int end = int.Parse(m.Result("${end}") );
					if (start>end)
					{
						string errMsg = "Incorrect sample size range " + sampleConstrain + ".";
						return errMsg;
					}
			
					//if specified start or end is greater than number of samples, err
					if (start>testSet.Count || end>testSet.Count)
					{
						string errMsg = "Invalid constraint, range specified is out of the boundary of the number of elements in the subset.";
						return errMsg;
					}
				}

				return null;
			}

			public override StringPair ParseToken(string stmt)
			{
				Regex statementPattern = new Regex("#constrain\\s+(?<key>\\S+)\\s*(?<val>\\w+\\s*\\(.*?\\));");
				Match m = statementPattern.Match(stmt);
				string key = m.Result("${key}");
				string val = m.Result("${val}");

				return new StringPair(key, val);
			}

			public override void UpdateJobInfo(Hashtable infoTable)
			{
				CSBatchInfo.ConstrainInfo sInfo = new CSBatchInfo.ConstrainInfo();
				string sampleConstrain = KeyValuePair.First;

				//add name of the subset
				Regex elsPattern = new Regex("(?<sn>\\w+)\\s*\\((?<el>.*?)\\)");
				string subsetName = elsPattern.Match(KeyValuePair.Second).Result("${sn}");
				sInfo.Name = subsetName;

				//add element of the subset
				string elString = elsPattern.Match(KeyValuePair.Second).Result("${el}");
				string[] samples = Functions.Split(elString, " \t,");
				sInfo.List = samples;

				if (sampleConstrain=="+")
				{
					sInfo.IsConserved = true;
					// Keys are subset names, and Hashtable.Add throws when a name is constrained
					// twice in one job.
					infoTable.Add(subsetName, sInfo);
				}
				if (sampleConstrain=="-")
				{
					sInfo.IsExcluded = true;
					infoTable.Add(subsetName, sInfo);
				}
				if ( sampleConstrain.StartsWith(">") )
				{
					int minNoSamples = int.Parse(sampleConstrain.Remove(0,1));
					// ">n" is strict: ">2" on five elements gives Min 3 and Max 5.
					sInfo.Min = minNoSamples+1;
					sInfo.Max = samples.Length;
					infoTable.Add(subsetName, sInfo);
				}
				if (sampleConstrain.StartsWith("<"))
				{
					int maxNoSamples = int.Parse(sampleConstrain.Remove(0,1));
					sInfo.Min = 0;
					// "<n" is strict: "<3" gives Min 0 and Max 2.
					sInfo.Max = maxNoSamples-1;
					infoTable.Add(subsetName, sInfo);
				}
				if ( sampleConstrain.StartsWith("=") )
				{
					int exactSample = int.Parse(sampleConstrain.Remove(0,1));
					sInfo.Min = exactSample;
					sInfo.Max = exactSample;
					infoTable.Add(subsetName, sInfo);
				}

				Regex rangePattern = new Regex("(?<start>\\d+)\\-(?<end>\\d+)");
				Match m = rangePattern.Match(sampleConstrain);
				// Only the "a-b" form holds digits, a dash and digits; "+" and "-" do not match.
				if (m.Success)
				{					
					int start = int.Parse(m.Result("${start}") );
					int end = int.Parse(m.Result("${end}") );
					sInfo.Min = start;
					sInfo.Max = end;
					infoTable.Add(subsetName, sInfo);
				}
			}
		}

		/// <summary>
		/// Parse users specified subsets from the CS batch statements. 
		/// </summary>
		public class CSBatchSubset : CSBatchStatement
		{
			public CSBatchSubset(int index, string stmt) : base(index, stmt){}

			public override string CheckSyntaxError()
			{
				return null;
			}

			public override string CheckLogicalError()
			{
				string elString = KeyValuePair.Second;

				//parse the elements of the subset
				string[] sampleList = Functions.Split(elString, " \t,");

				//if elements overlap, err
				Set testSet = new Set(sampleList, SetType.SortedSet);
				if (testSet.Count != sampleList.Length)
				{
					string errMsg = "The elements in the subset are not unique.";
					return errMsg;
				}

				return null;
			}

			public override StringPair ParseToken(string stmt)
			{
				// The subset name must end in a digit, since "\w+\d+" needs one.
				Regex statementPattern = new Regex("#subset\\s+(?<key>\\w+\\d+)\\s*\\((?<val>.*?)\\);");
				Match m = statementPattern.Match(stmt);
				string key = m.Result("${key}");
				string val = m.Result("${val}");

				return new StringPair(key, val);
			}

			public override void UpdateJobInfo(Hashtable infoTable)
			{
				string elString = KeyValuePair.Second;
				string[] samples = Functions.Split(elString, " \t,");
				// Checked here so a repeated name is reported with its own message rather than the
				// one Hashtable.Add gives.
				if (infoTable.ContainsKey(KeyValuePair.First)) throw new CSBatchParseException("Fatal-error: subset name:" + KeyValuePair.First + " already defined.");
				infoTable.Add(KeyValuePair.First, samples);
			}
		}

		/// <summary>
		/// Parse required fields for a CS batch job. This includes data, task, method, sample, criterion and report. 
		/// </summary>
		public class CSBatchRequired : CSBatchStatement
		{
			public CSBatchRequired(int index, string stmt) : base(index, stmt){}

			public override string CheckSyntaxError()
			{
				string keyWord = KeyValuePair.First;
				if (!CSBatchKeywords.IsValidKeyword(keyWord))
				{
					string errMsg = "Unrecognized key word " + keyWord + ".";
					return errMsg;
				}
				else return null;
			}

			public override string CheckLogicalError()
			{
				//check key specific error
				if (KeyValuePair.First=="samplesize")
				{
					string rangePattern = "\\d+\\.\\.\\d+$";
					string stepPattern = "\\d+\\:\\d+\\:\\d+$";
					string intPattern = "\\d+$";

					//if is range, check is start:end
					if (Regex.IsMatch(KeyValuePair.Second, rangePattern))
					{
						IntPair sampleSizeRange = ParseRange(KeyValuePair.Second);
						// A range needs start below end, so "5..5" is rejected.
						if (sampleSizeRange.First >= sampleSizeRange.Second)
						{
							string errMsg = "Invalid sample size range " + KeyValuePair.Second + ".";
							return errMsg;
						}
					}
						//if is steps, check start:step:end
					else if (Regex.IsMatch(KeyValuePair.Second, stepPattern))
					{
						int[] sampleSizeSteps = ParseStep(KeyValuePair.Second);
						if (sampleSizeSteps == null)
						{
							string errMsg = "Invalid sample size range " + KeyValuePair.Second + ".";
							return errMsg;
						}
					}
						//if is list, no check has been implemented yet
					else if (!Regex.IsMatch(KeyValuePair.Second, intPattern))
					{
						string errMsg = "Invalid sample size specification " + KeyValuePair.Second + ".";
						return errMsg;
					}
				}

				//check criterion pattern
				if (KeyValuePair.First=="criterion")
				{
					string str = KeyValuePair.Second;
					return ValidateCriterion(str);
				}

				//check report criterionlist pattern
				if (KeyValuePair.First=="report")
				{
					string[] strList = Functions.Split(KeyValuePair.Second, " \t,");
					for (int i=0; i<strList.Length; i++)
					{
						if (ValidateCriterion(strList[i]) != null)
							return ValidateCriterion(strList[i]);
					}

					return null;
				}


				//no error
				return null;
			}

			public override StringPair ParseToken(string stmt)
			{
				Regex statementPattern = new Regex("#define\\s+(?<key>\\w+)\\s+(?<val>.*?);");
				Match m = statementPattern.Match(stmt);
				string key = m.Result("${key}");
				string val = m.Result("${val}");

				return new StringPair(key, val);
			}

			public override void UpdateJobInfo(Hashtable infoTable)
			{
				switch(KeyValuePair.First)
				{
					case "data":
						infoTable.Add(CSBatchKeywords.DATA, KeyValuePair.Second);
						break;

					case "task":
						int tk = ParsePond(KeyValuePair.Second);
						infoTable.Add(CSBatchKeywords.TASK, tk);
						break;

					case "method":
						int mtd = ParsePond(KeyValuePair.Second);
						infoTable.Add(CSBatchKeywords.METHOD, mtd);
						break;

					case "samplesize":
						int[] list;
						string rangePattern = "\\d+\\.\\.\\d+";
						string stepPattern = "\\d+\\:\\d+\\:\\d+";

						// These patterns have no "$" as the checks do, but a value only reaches
						// this point after passing the checks.
						if (Regex.IsMatch(KeyValuePair.Second, rangePattern))
						{
							IntPair range = ParseRange(KeyValuePair.Second);
							// "3..6" expands to 3, 4, 5 and 6.
							list = new int[range.Second-range.First+1];
							for (int i=0; i<=range.Second-range.First; i++) list[i] = range.First + i;
						}
						else if (Regex.IsMatch(KeyValuePair.Second, stepPattern))
						{
							list = ParseStep(KeyValuePair.Second);
						}
						else
						{
							string[] tmpSampleArray = Functions.Split(KeyValuePair.Second, " \t,");
							list = new int[tmpSampleArray.Length];
							for (int i=0;i<tmpSampleArray.Length; i++)
								list[i] = int.Parse(tmpSampleArray[i]);
						}

						infoTable.Add(CSBatchKeywords.SAMPLESIZE, list);
						break;

					case "criterion":
						CSBatchInfo.CriterionInfo aCriterion = ParseCriterion(KeyValuePair.Second);
						infoTable.Add(CSBatchKeywords.CRITERION, aCriterion);
						break;

					case "report":
						string[] criterionList = Functions.Split(KeyValuePair.Second, " \t,");
						CSBatchInfo.CriterionInfo[] reportList = new CSBatchInfo.CriterionInfo[criterionList.Length];
						for (int i=0; i<criterionList.Length;i++)
							reportList[i] = ParseCriterion(criterionList[i]);

						infoTable.Add(CSBatchKeywords.REPORT, reportList);
						break;
				}
			}

			internal IntPair ParseRange(string str)
			{
				//local private method of parsing range start:end
				Regex stepPattern = new Regex("(?<start>\\d+)\\.\\.(?<end>\\d+)");
				Match m = stepPattern.Match(str);
				int start = int.Parse(m.Result("${start}"));
				int end = int.Parse(m.Result("${end}"));
				IntPair range = new IntPair(start, end);
				return range;
			}

			internal int[] ParseStep(string str)
			{
				//local private method of parsing steps start:step:end
				Regex stepPattern = new Regex("(?<start>\\d+)\\:(?<step>\\d+)\\:(?<end>\\d+)");
				Match m = stepPattern.Match(str);
				int start = int.Parse(m.Result("${start}"));
				int step = int.Parse(m.Result("${step}"));
				int end = int.Parse(m.Result("${end}"));
				
				//invalid range, return null
				if (start>end) return null;

				// The count rounds down, so the end value is left out when it is not on a step:
				// "10:5:22" gives 10, 15, 20. A step of zero throws DivideByZeroException.
				int len = (end-start)/step + 1;
				int[] list = new int[len];
				for (int i=0; i<len; i++) list[i] = start + i*step;
				return list;
			}

			internal CSBatchInfo.CriterionInfo ParseCriterion(string str)
			{
				//multi-criterion
				Regex combined = new Regex("\\s?\\+\\s?");
				string[] split = combined.Split(str);
				CSBatchInfo.CriterionInfo c = new CSBatchInfo.CriterionInfo();
				if (split.Length == 1)
				{
					c.Combined = false;
					// A single criterion is written as "#n", and ParsePond turns it into an index
					// from zero.
					c.CriterionIndex = ParsePond(split[0]);
				}
				else
				{
					c.Combined = true;
					// Weights are stored by criterion index, so "#n" for a weighted criterion must
					// lie between 1 and MAX_CRITERION_NO.
					c.Weight = new double[CSBatchKeywords.MAX_CRITERION_NO];
					Regex weighted = new Regex("(?<wt>0?\\.\\d+)\\*#(?<idx>\\d+)");
					for (int i=0; i<split.Length; i++)
					{
						Match m = weighted.Match(split[i]);
						double wt = double.Parse(m.Result("${wt}"));
						int idx = int.Parse(m.Result("${idx}"));
						// A criterion given twice keeps its last weight, and that can change the
						// sum checked in ValidateCriterion.
						c.Weight[idx-1] = wt;
					}
				}

				return c;
			}

			internal string ValidateCriterion(string str)
			{
				string wPattern = "(0?\\.\\d+\\*#\\d+)+";
				if (Regex.IsMatch(str, wPattern))
				{
					Regex combined = new Regex("\\s?\\+\\s?");
					string[] split = combined.Split(str);
					string wt = "0?\\.\\d+\\*#\\d+";
					for (int i=0; i<split.Length; i++)
					{
						if (!Regex.IsMatch(split[i], wt))
						{
							string erMsg = "Unreocgnized criterion " + str + ".";
							return erMsg;
						}
					}

					double total = 0;
					CSBatchInfo.CriterionInfo c = ParseCriterion(str);
					for (int j=0; j<c.Weight.Length; j++)
						total += c.Weight[j];
					// The weights are parsed as doubles, so the sum is compared with a tolerance:
					// ".3*#1 + .7*#2" passes.
					if (Math.Abs(total-1) > 1e-9)
					{
						string erMsg = "The weights of criteria do not sum to 1.";
						return erMsg;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Parse optional fields for a CS batch job. These fields include PARAM0, PARAM1, PARAM2, PARAM3, IWLS, DVB, VCF. 
		/// </summary>
		public class CSBatchOptional : CSBatchStatement
		{
			public CSBatchOptional(int index, string stmt) : base(index, stmt){}

			public override string CheckSyntaxError()
			{
				//check the option
				string intPattern = "(^\\d+$)|(true|false)|(^#\\d+$)|(^0?\\.\\d+$)";
				// The value must be an integer, a fraction below one, "true", "false" or "#n".
				if (!Regex.IsMatch(KeyValuePair.Second, intPattern))
				{
					string erMsg = "Unrecognized option: " + KeyValuePair.Second + ".";
					return erMsg;
				}
				else return null;
			}

			public override string CheckLogicalError()
			{
				return null;
			}

			public override StringPair ParseToken(string stmt)
			{
				Regex statementPattern = new Regex("#option\\s+(?<key>\\w+)\\s+(?<val>.*?);");
				Match m = statementPattern.Match(stmt);
				string key = m.Result("${key}");
				string val = m.Result("${val}");

				return new StringPair(key, val);
			}

			public override void UpdateJobInfo(Hashtable infoTable)
			{
				string intPattern = "^\\d+$|^0?\\.\\d+$";
				string booPattern = "true|false";
				string atPattern = "^#\\d+$";

				if (Regex.IsMatch(KeyValuePair.Second, intPattern))
				{
					// A plain integer is also stored as a double.
					double param = double.Parse(KeyValuePair.Second);
					infoTable.Add(KeyValuePair.First, param);
				}

				if (Regex.IsMatch(KeyValuePair.Second, booPattern))
				{
					bool param = ((KeyValuePair.Second=="true")?true:false);
					infoTable.Add(KeyValuePair.First, param);
				}			
			
				if (Regex.IsMatch(KeyValuePair.Second, atPattern))
				{
					PondInt param = PondInt.Parse(KeyValuePair.Second);
					infoTable.Add(KeyValuePair.First, param);
				}
			}
		}

		/// <summary>
		/// Organize statements of a CS batch job.
		/// </summary>
		public class CSBatchBlock
		{
			private int blockLineNumber;
			private string batchBlockString;
			private string jobName = null;
			private CSBatchStatement[] stmts = null;

			private CSBatchInfo aJob = new CSBatchInfo();

			private Hashtable requiredInfo;
			private Hashtable constraintInfo;
			private Hashtable subsetInfo;
			private Hashtable optionInfo;

			public CSBatchBlock(int bln, string bbs)
			{
				blockLineNumber = bln;
				batchBlockString = bbs;
				requiredInfo = new Hashtable();
				constraintInfo = new Hashtable();
				subsetInfo = new Hashtable();
				optionInfo = new Hashtable();
			}

			public ArrayList ParseAndCheckErrors()
			{
				ArrayList errorList = new ArrayList();
				string erMsg;
				Pair erInfo;

				//get job name					
				Regex jnPattern = new Regex("(%beginjob)\\s+(?<jn>(.*?))#");		
				Match jnMatch = jnPattern.Match(batchBlockString);
				// The name is the text between "%beginjob" and the first "#", with line markers
				// taken out; a name spread over lines is joined without spaces.
				jobName = Regex.Replace(jnMatch.Result("${jn}"), "%pop", "").Trim();
					
				//error, missing job name
				if (jobName.Equals(""))
				{
					erMsg = "Job name must be specified.";
					erInfo = new Pair(blockLineNumber, erMsg);
					errorList.Add(erInfo);
				}

				//get all statements														
				Regex stmtPattern = new Regex("#.*?;");
				MatchCollection stmtMatch = stmtPattern.Matches(batchBlockString);
					
				//error, no valid statement
				if (stmtMatch.Count == 0)
				{
					erMsg = "No valid statement found in the job " + jobName + ".";
					erInfo = new Pair(blockLineNumber, erMsg);
					errorList.Add(erInfo);
				}

				stmts = new CSBatchStatement[stmtMatch.Count];
				Regex spPattern = new Regex("%pop");
				Regex categoryPattern = new Regex("#(?<cat>\\w+)\\s");
				for (int i=0; i<stmtMatch.Count; i++)
				{
					int totalWrapLine = 0;
					//count all instances of "%pop"
					MatchCollection m1 = spPattern.Matches(batchBlockString.Substring(0, stmtMatch[i].Index));
					totalWrapLine += m1.Count;
					int aLineNumber = blockLineNumber + totalWrapLine;
					string s = Regex.Replace(stmtMatch[i].Value, "%pop", "");
	
												
					//error, no valid category					
					Match ctm = categoryPattern.Match(s);
					if (!ctm.Success)
					{
						erMsg = "Invalid statement.";
						erInfo = new Pair(aLineNumber, erMsg);
						errorList.Add(erInfo);
					}
						//error, statement missing part
					else if (CSBatchStatement.CheckStatementMissingPart(s)!=null)
					{
						erInfo = new Pair(aLineNumber, CSBatchStatement.CheckStatementMissingPart(s));
						errorList.Add(erInfo);
					}
						//valid statement, check and parse key word
					else
					{
						string category = ctm.Result("${cat}");
						if (ctm.Length != 0)
							switch (category)
						{
							case "define":
								//add required statement
								stmts[i] = new CSBatchRequired(aLineNumber, s);
								bool err = stmts[i].CheckStatementError(errorList);
								// Job info is only filled from statements with no error, so
								// CreateJob may run only when the error list is empty.
								if (!err) stmts[i].UpdateJobInfo(requiredInfo);
								break;
							case "constrain":
								stmts[i] = new CSBatchConstrain(aLineNumber, s);
								err = stmts[i].CheckStatementError(errorList);
								if (!err) stmts[i].UpdateJobInfo(constraintInfo);
								break;
							case "subset":
								stmts[i] = new CSBatchSubset(aLineNumber, s);
								err = stmts[i].CheckStatementError(errorList);
								if (!err) stmts[i].UpdateJobInfo(subsetInfo);
								break;
							case "option":
								stmts[i] = new CSBatchOptional(aLineNumber, s);
								err = stmts[i].CheckStatementError(errorList);
								if (!err) stmts[i].UpdateJobInfo(optionInfo);
								break;
							default:
								//undefined category
								erMsg = "Invalid statemnent, must be in one of the following categories: define, constrain, subset, option.";
								erInfo = new Pair(aLineNumber, erMsg);
								errorList.Add(erInfo);
								break;
						}
						else 
						{
							//no category
							erMsg = "Invalid statemnent, must be in the following categories: define, constrain, subset, option.";
							erInfo = new Pair(aLineNumber, erMsg);
							errorList.Add(erInfo);
						}
					}		
				}

				//check global logical error
				errorList.AddRange(CheckGlobalLogicalError());

				//return error list
				return errorList;
			}

			internal ArrayList CheckGlobalLogicalError()
			{
				ArrayList errList = new ArrayList();
				string erMsg;
				Pair erInfo;
				
				//check required keys
				ArrayList missingKeys = new ArrayList();
				missingKeys.AddRange(requiredInfo.Keys);
				erMsg = CSBatchKeywords.CheckRequiredKeys(missingKeys);
				if (erMsg != null)
				{
					erInfo = new Pair(blockLineNumber, erMsg);
					errList.Add(erInfo);
				}

				//check if the constrained sets overlap
				Set testOverlap = new Set(SetType.SortedSet);
				int testCapacity = 0;
				foreach (CSBatchInfo.ConstrainInfo info in constraintInfo.Values)
				{
					string[] constrainSet = (string[])info.List;
					testCapacity += constrainSet.Length;
					testOverlap.AddRange(constrainSet);

					//error, overlap detected					
					if (testCapacity>testOverlap.Count)
					{
						string subsetName = info.Name;

						//log error
						erMsg = "Set:" + subsetName + " overlaps with other constrained sets.";
						erInfo = new Pair(blockLineNumber, erMsg);
						errList.Add(erInfo);

						//reset evaluation
						testCapacity = testOverlap.Count;
					}
				}

				return errList;
			}

			public CSBatchInfo CreateJob()
			{
				aJob.General.JobName = jobName;
				aJob.General.DataName = (string)requiredInfo[CSBatchKeywords.DATA];
				aJob.General.TaskType = (int)requiredInfo[CSBatchKeywords.TASK];
				aJob.General.Method = (int)requiredInfo[CSBatchKeywords.METHOD];
				aJob.General.CoreSetSizeList = (int[])requiredInfo[CSBatchKeywords.SAMPLESIZE];
				aJob.Major = (CSBatchInfo.CriterionInfo)requiredInfo[CSBatchKeywords.CRITERION];
				aJob.Reports = (CSBatchInfo.CriterionInfo[])requiredInfo[CSBatchKeywords.REPORT];

				// Subset and constraint order follows the Hashtable and not the order in the file.
				aJob.Subsets = new CSBatchInfo.SubsetInfo[subsetInfo.Count];
			
				int pointer = 0;
				foreach(DictionaryEntry entry in subsetInfo)
				{
					aJob.Subsets[pointer].Name = (string)entry.Key;
					aJob.Subsets[pointer].List = (string[])entry.Value;
					pointer++;
				}
			
				aJob.Constrains = new CSBatchInfo.ConstrainInfo[constraintInfo.Count];

				pointer = 0;
				foreach(CSBatchInfo.ConstrainInfo aSubsetConstrain in constraintInfo.Values)
				{
					aJob.Constrains[pointer] = aSubsetConstrain;
					pointer ++;
				}

				aJob.Parameters = new Dictionary();
				foreach (DictionaryEntry pair in optionInfo)
					aJob.Parameters[pair.Key] = pair.Value;

				return aJob;
			}
		}

		#endregion   

		////////////////////////////////
		//Fields and Public Properties//
		////////////////////////////////

		private string batchFileRawString;
		private CSBatchParserEnumerator en;
		private int numJobs;

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected CSBatchParser(){}

		/// <summary>
		/// Number of defined jobs in the CS batch file. 
		/// </summary>
		public int Count
		{
			get{return numJobs;}
		}

		/// <summary>
		/// Parse the content of a CS batch file. 
		/// </summary>
		/// <param name="fileName">The file to parse.</param>
		/// <returns>CSBatch instance.</returns>
		public static CSBatchParser FromFile(string fileName)
		{
			CSBatchParser aParser = new CSBatchParser();

			//read from file, throw error if failed
			if (!File.Exists(fileName)) throw new IOException("The specified file " + fileName + " does not exitst!");
			
			//correct the case of the string
			aParser.batchFileRawString = new ZALTERO.IO.FilePath(fileName).Content().ToLower();

			//construct enumerator
			aParser.en = new CSBatchParserEnumerator(aParser);

			return aParser;
		}

		/// <summary>
		/// Parse the content of a CS batch string.
		/// </summary>
		/// <param name="batchString">The string to parse.</param>
		/// <returns>CSBatch instance.</returns>
		public static CSBatchParser FromString(string batchString)
		{
			CSBatchParser aParser = new CSBatchParser();
			aParser.batchFileRawString = batchString.ToLower();

			//construct enumerator
			aParser.en = new CSBatchParserEnumerator(aParser);
			return aParser;
		}		

		/// <summary>
		/// Get the enumerator of this CS batch, which allows iterations among all jobs.
		/// </summary>
		/// <returns>An instance of IEnumerator interface.</returns>
		public IEnumerator GetEnumerator()
		{
			en.Reset();
			return en;
		}

		/////////////////////
		///Support classes///
		/////////////////////

		#region enumerator

		private class CSBatchParserEnumerator : IEnumerator
		{
			//fields
			CSBatchParser jobParser;
			private string rawString;
			private CSBatchBlock[] jobBlocks;
			private CSBatchInfo jobInfo;
			private ArrayList errorList;
			private int jobIndex;
			
			public CSBatchParserEnumerator(CSBatchParser parser)
			{
				//initialize
				jobParser = parser;
				rawString = jobParser.batchFileRawString;

				//convert \n to %pop for line tracking
				rawString = Regex.Replace(rawString, "\n", "%pop");
				rawString = Regex.Replace(rawString, "\r", "");

				//check if job is properly defined. exception
				Regex cmtPattern = new Regex(@"/\*.*?\*/");
				string cmtString = "/\\*.*?\\*/";
				// Each comment is replaced by as many "%pop" markers as the lines it spans, so the
				// comment text drops out but the lines after it keep their numbers.
				rawString = Regex.Replace(rawString, cmtString, delegate(Match cmt) { return CountLineNumber(cmt.Value); });
				// The input was lowered to lower case when it was read, so the keywords are
				// matched in lower case only.
				Regex jblockPattern = new Regex("(#beginjob).*?(#endjob)");
				MatchCollection jblockMatch = jblockPattern.Matches(rawString);
				parser.numJobs = jblockMatch.Count;
				errorList = new ArrayList();

				//exception top record problems
				if (parser.numJobs == 0)
					throw new CSBatchParseException("Job blocks are not correctly defined.");

				//record all job blocks				
				jobBlocks = new CSBatchBlock[parser.numJobs];
				
				//matching
				Regex spMatchPattern = new Regex("%pop");
				for (int i=0; i<jblockMatch.Count;i++)
				{
					// Starts at 1 because file lines are counted from 1; a job whose "#beginjob"
					// sits after two newlines gets line 3.
					int totalWrapLine = 1;
					//count all instances of "%pop"
					MatchCollection m1 = spMatchPattern.Matches(rawString.Substring(0, jblockMatch[i].Index));
					totalWrapLine += m1.Count;

					//assign lines of a job to its parser
					string tmpStr = Regex.Replace(jblockMatch[i].Value, "#beginjob", "%beginjob");
					
					//construct shell for each job in the batch
					jobBlocks[i] = new CSBatchBlock(totalWrapLine, tmpStr);

					//look for error
					errorList.AddRange(jobBlocks[i].ParseAndCheckErrors());
				}

				//if error found, throw exception
				if (errorList.Count != 0) ThrowJobParseException();
				
				//initialize enumerator				
				jobIndex = -1;
			}

			#region IEnumerator Members

			public bool MoveNext()
			{
				jobIndex++;
				if (jobIndex >= jobBlocks.Length)
					return false;
				else
				{
					// The job is built on demand; calling it again on the same block fills and
					// returns the same CSBatchInfo instance.
					jobInfo = jobBlocks[jobIndex].CreateJob();
					return true;
				}
			}

			public void Reset()
			{
				jobIndex = -1;
			}

			public object Current
			{
				get{return jobInfo;}
			}

			#endregion

			//local private methods

			internal string CountLineNumber(string str)
			{
				//get number of wraps
				Regex wp = new Regex("%pop");
				MatchCollection m = wp.Matches(str);
				string tmpLeft = "";

				//substitude comments with "%pop"
				for (int i=0; i<m.Count; i++) tmpLeft += "%pop";
				return tmpLeft;
			}

			internal void ThrowJobParseException()
			{
				int[] lineNumbers = new int[errorList.Count];
				string[] errMsgs = new string[errorList.Count];
				int index = 0;
				foreach (Pair errInfo in errorList)
				{
					lineNumbers[index] = (int)errInfo.First;
					errMsgs[index] = (string)errInfo.Second;
					index++;
				}

				CSBatchParseException ex = new CSBatchParseException(lineNumbers, errMsgs);
				throw ex;

			}
		}

		#endregion
	}  
}
