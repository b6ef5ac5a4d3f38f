/*
 * Lets callers use generic collections with CGraphicAnalysisManager, which works with ArrayList,
 * NameValueCollection and Hashtable. Each method creates its own manager instance, so no state is
 * kept between calls. AddGraphicAnalysis copies the selected dimensions, the measure-to-aggregate
 * map and the dimension filters, then returns the id of the stored cube. The isFrankensteinQuery
 * flag chooses whether idStoredQuery is stored as the cube's IdStoredQuery or IdStoredQueryForm.
 * GetCubes turns the manager's ArrayList into a typed list.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using PrireNor.Defs;
using PrireNor.Authentication;
using PrireNor.WFES.Query.GraphicAnalysis;

namespace PrireNor.WFES.Query.Facade
{
    public class QueryManagementFacade
    {
        public void DeleteCube(int idCube)
        {
            CGraphicAnalysisManager graphicAnalysisManager = new CGraphicAnalysisManager();
            graphicAnalysisManager.DeleteCube(idCube);
        }
        /// <summary>
        /// A dictionary holds one value per key, so each measure arrives with at most one aggregate
        /// function name. Examples are sum or avg, which CreateCube maps to an AggregationFunction
        /// or rejects. Dimension filter values are '$'-separated lists, such as "a$b" for two
        /// filters.
        /// </summary>
        public int AddGraphicAnalysis(int idStoredQuery,
                                   string sCubeName,
                                   string sCubeDescription,
                                   List<string> selectedDimensions,
                                   Dictionary<string, string> selectedMeasures,
                                   Dictionary<string, string> dimensionFilters,
                                   bool isFrankensteinQuery)
        {
            CGraphicAnalysisManager graphicAnalysisManager = new CGraphicAnalysisManager();

            // The ArrayList constructor throws ArgumentNullException when selectedDimensions is
            // null.
            ArrayList alSelectedDimensions = new ArrayList(selectedDimensions);
            NameValueCollection nvSelectedMeasures = GetNameValueCollection(selectedMeasures);
            Hashtable htDimensionFilters = GetDimensionFilters(dimensionFilters);

            return graphicAnalysisManager.AddGraphicAnalysis(sCubeName,
                                                             sCubeDescription,
                                                             alSelectedDimensions,
                                                             nvSelectedMeasures,
                                                             htDimensionFilters,
                                                             idStoredQuery,
                                                             isFrankensteinQuery);
        }

        /// <summary>
        /// The dictionary keys are already unique, so Hashtable.Add cannot meet a duplicate here.
        /// </summary>
        private Hashtable GetDimensionFilters(Dictionary<string, string> dimensionFilters)
        {
            Hashtable resp = new Hashtable();

            foreach (string key in dimensionFilters.Keys)
            {
                resp.Add(key, dimensionFilters[key]);
            }

            return resp;
        }

        /// <summary>
        /// Builds a one-value-per-name collection, which CreateCube reads with GetValues for each
        /// measure.
        /// </summary>
        private NameValueCollection GetNameValueCollection(Dictionary<string, string> selectedMeasures)
        {
            NameValueCollection resp = new NameValueCollection();

            foreach (string key in selectedMeasures.Keys)
            {
                resp.Add(key, selectedMeasures[key]);
            }

            return resp;
        }

        public List<CCube> GetCubes(int idStoredQuery, bool isFrankensteinQuery)
        {
            CGraphicAnalysisManager graphicAnalysisManager = new CGraphicAnalysisManager();

            //Gets the cubes
            List<CCube> resp = new List<CCube>((CCube[])graphicAnalysisManager.GetCubes(idStoredQuery, isFrankensteinQuery).ToArray(typeof(CCube)));
            return resp;
        }
    }
}
