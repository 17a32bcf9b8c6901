/*
 * Writes one data object to disk as a batch analysis step. SetContext must run first: it casts the
 * input to Data, keeps the parameter dictionary, and reads the save path and export flags from it.
 * DoJob then branches on the data's Type string. Dataset data goes to PGDataExporter once per
 * enabled format. Table, Frequency, Text, Distance and Tree data each go to a single file named
 * after the data under the save path. Every written file name is logged, followed by a success
 * line and an AnalysisResult that carries the data name.
 */
using System;
using System.Collections.Generic;
using LorriLio;
using LorriLio.Util.SNPSimulation;
using ZALTERO.Collections;
using ZALTERO.Projects;

namespace LorriLio.Util.Data
{
    public class BatchExport: IAnalysis
    {
        private ZALTERO.Collections.Data data;
        private Dictionary parameters;
        private string savePath;
        private bool exportRaw;
        private bool exportTable;
        private bool exportPritchard;
        private bool exportNexus;
        private bool exportArlequin;
        private bool exportHeader;
        private bool exportKey;

        public string Type { get { return "BatchExport"; } }
        /// <summary>
        /// Returns the dictionary given to SetContext, so it is null until SetContext has run.
        /// </summary>
        public Dictionary Options { get { return parameters; } }

        public void SetContext(object input, Dictionary parameters)
        {   
            // The cast throws if the input is not a ZALTERO Data object, and DoJob later casts
            // again to the concrete type matching data.Type.
            this.data = (ZALTERO.Collections.Data)input;
            this.parameters = parameters;

            this.savePath = parameters.GetStringValue("SavePath");
            this.exportRaw = parameters.GetBoolValue("ExportRaw");
            this.exportTable = parameters.GetBoolValue("ExportTable");
            this.exportPritchard = parameters.GetBoolValue("ExportPritchard");
            this.exportNexus = parameters.GetBoolValue("ExportNexus");
            this.exportArlequin = parameters.GetBoolValue("ExportArlequin");
            // ExportHeader and ExportKey only affect the Table branch of DoJob.
            this.exportHeader = parameters.GetBoolValue("ExportHeader");
            this.exportKey = parameters.GetBoolValue("ExportKey");

        }

        public AnalysisResult DoJob(ZALTERO.ILogger logger)
        {
            logger.WriteLine("Export data:" + data.Name);

            switch (data.Type)
            {
                case "Dataset": //Export Type
                    {
                        // A Type of Dataset must be a PGData instance or this cast throws. The
                        // five flags are independent, so any combination, including none, is
                        // written in this order.
                        PGDataExporter exporter = new PGDataExporter((PGData)this.data);

                        if (exportRaw)
                        {
                            string file = exporter.Export(this.savePath, "Raw");
                            logger.WriteLine("Export to file:" + file);
                        }
                        if (exportTable)
                        {
                            string file = exporter.Export(this.savePath, "Table");
                            logger.WriteLine("Export to file:" + file);
                        }
                        if (exportPritchard)
                        {
                            string file = exporter.Export(this.savePath, "Pritchard");
                            logger.WriteLine("Export to file:" + file);
                        }
                        if (exportNexus)
                        {
                            string file = exporter.Export(this.savePath, "Nexus");
                            logger.WriteLine("Export to file:" + file);
                        }
                        if (exportArlequin)
                        {
                            string file = exporter.Export(this.savePath, "Arlequin");
                            logger.WriteLine("Export to file:" + file);
                        }
                    }
                    break;

                case "Table": //Export Type
                    {
                        // The path is savePath, the library file separator, then the data name
                        // plus .txt. For savePath out and name ld that gives out, the separator,
                        // then ld.txt.
                        string file = savePath + ZALTERO.Constants.FileSep + data.Name + ".txt";
                        ((ZALTERO.Collections.TableData)this.data).Save(ZALTERO.Logger.Empty, exportHeader, exportKey, file);
                        logger.WriteLine("Export to file:" + file);
                    }
                    break;

                // Frequency and Distance data are first converted to a table and then saved
                // without the header and key flags.
                case "Frequency":
                    {
                        string file = savePath + ZALTERO.Constants.FileSep + data.Name + ".txt";
                        ((FrequencyData)this.data).ToTableData().Save(ZALTERO.Logger.Empty, file);
                        logger.WriteLine("Export to file:" + file);
                    }
                    break;

                case "Text":
                    {
                        string file = savePath + ZALTERO.Constants.FileSep + data.Name + ".txt";
                        ((TextData)this.data).Save(ZALTERO.Logger.Empty, file);
                        logger.WriteLine("Export to file:" + file);
                    }
                    break;

                case "Distance":
                    {
                        string file = savePath + ZALTERO.Constants.FileSep + data.Name + ".txt";
                        ((DistanceData)this.data).ToTableData().Save(ZALTERO.Logger.Empty, file);
                        logger.WriteLine("Export to file:" + file);
                    }
                    break;

                case "Tree":
                    {
                        // Tree data use the .tre extension instead of .txt.
                        string file = savePath + ZALTERO.Constants.FileSep + data.Name + ".tre";
                        ((TreeData)this.data).Save(file);
                        logger.WriteLine("Export to file:" + file);
                    }
                    break;
            }

            // A Type that matches no case writes nothing, yet still reaches this message and the
            // returned result.
            logger.WriteLine("Data succesfully exported.");
            return new AnalysisResult(data.Name);
        }
    }
}
