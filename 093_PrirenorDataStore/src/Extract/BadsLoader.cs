/*
 * Two facades, one per database kind, each run a fixed, ordered list of extractors against a
 * source and a target configuration. Each list is built on first use and holds the date, process,
 * transition-history and closed-cases extractors in that order. Only the closed-cases extractor
 * receives the working-time schema helper given to the constructor. The parameterless ExtractData
 * runs the same list with the default configuration as both source and target. The PostProcess
 * lists start empty, and neither ExtractData overload reads them.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.DataStore.Extract
{
    public class ExtractFacadeOracle : IExtractFacade
    {
        /// <summary>
        /// Built lazily by Extractors and then reused, so every ExtractData call runs the same
        /// extractor instances. The order of the Add calls is the order in which they run.
        /// </summary>
        private List<IExtractData> _extractors;
        private List<IExtractData> _postProcess;
        /// <summary>
        /// Kept only to pass to the closed-cases extractor when the list is first built.
        /// </summary>
        private readonly WorkingTimeSchema.IWorkingTimeSchemaHelper _timeSchemaHelper;

        public ExtractFacadeOracle(WorkingTimeSchema.IWorkingTimeSchemaHelper timeSchemaHelper)
        {
            _timeSchemaHelper = timeSchemaHelper;
        }

        public List<IExtractData> Extractors
        {
            get
            {
                if (_extractors == null)
                {
                    _extractors = new List<IExtractData>();
                    _extractors.Add(new BaDsDateOracle());
                    _extractors.Add(new BaDsProcessOracle());
                    _extractors.Add(new BaDsTransitionHistoryOracle());
                    _extractors.Add(new BaDsClosedCasesOracle(_timeSchemaHelper));
                }
                return _extractors;
            }
        }

        public List<IExtractData> PostProcess 
        {
            get
            {
               
                 // Created empty on first read. Items that callers add are kept, but neither
                 // ExtractData overload runs them.
                 return _postProcess ?? (_postProcess = new List<IExtractData>());
            }
        }

       
       
        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            // An exception from any extractor ends the loop, so the later extractors are skipped
            // and the completion line is not printed.
            foreach (IExtractData extractData in Extractors)
            {
                extractData.ExtractData(source, target);
            }
            Console.WriteLine("Done Extractors");
        }

        public void ExtractData()
        {
            foreach (IExtractData extractData in Extractors)
            {
                // Source and target are the same default configuration here, so each extractor
                // reads and writes through one connection setting.
                extractData.ExtractData(Prirenor.DA.CConfiguration.DefaultConfiguration, Prirenor.DA.CConfiguration.DefaultConfiguration);
            }
            Console.WriteLine("Done Extractors");
        }
    }

    public class ExtractFacadeSqlServer : IExtractFacade
    {
        private List<IExtractData> _extractors;
        private List<IExtractData> _postProcess;
        private readonly WorkingTimeSchema.IWorkingTimeSchemaHelper _timeSchemaHelper;

        public ExtractFacadeSqlServer(WorkingTimeSchema.IWorkingTimeSchemaHelper timeSchemaHelper)
        {
            _timeSchemaHelper = timeSchemaHelper;
        }

        public List<IExtractData> Extractors 
        {
            get
            {
                if (_extractors == null)
                {
                    _extractors = new List<IExtractData>();
                    _extractors.Add(new BaDsDateSqlServer());
                    _extractors.Add(new BaDsProcessSqlServer());
                    _extractors.Add(new BaDsTransitionHistorySqlServer());
                    // Same order as the Oracle facade, using the SQL Server variant of each
                    // extractor.
                    _extractors.Add(new BaDsClosedCasesSqlServer(_timeSchemaHelper));
                }
                return _extractors;
            }
        }

        public List<IExtractData> PostProcess 
        {
            get
            {
                if (_postProcess == null)
                {
                    _postProcess = new List<IExtractData>();
                }
                return _postProcess;
            }
        }
       
        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            foreach (IExtractData extractData in Extractors)
            {
                extractData.ExtractData(source, target);
            }
            Console.WriteLine("Done Extractors");

             // Printed directly after the extractor line, with no other work in between and the
             // PostProcess list left unread.
             Console.WriteLine("Done DB Post Process");
        }

        public void ExtractData()
        {
            foreach (IExtractData extractData in Extractors)
            {
                extractData.ExtractData(Prirenor.DA.CConfiguration.DefaultConfiguration, Prirenor.DA.CConfiguration.DefaultConfiguration);
            }
            Console.WriteLine("Done Extractors");
        }
    }
}
