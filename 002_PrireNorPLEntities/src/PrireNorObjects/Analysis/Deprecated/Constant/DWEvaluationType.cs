/*
 * Defines the closed set of four evaluation types as static readonly instances of a class with a
 * private constructor. Each instance pairs an integer Id, a display name and a
 * DWEvaluationTypeDefinition value. The class is tagged as constant table content. A Constants
 * dictionary built on first read maps each Id to its instance, and DWUserSemaphore refers to these
 * instances through its idEvaluationType property.
 */
using System;


using PrireNor.Commons;
using PrireNor.Commons.Collections;
using PrireNor.Commons.Exceptions;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Analysis.Deprecated.Constant
{
    /// <summary>
    /// Ids here start at 0 for Monolytic_Higher_is_Better and end at 3 for Bell_Farer_is_Better,
    /// unlike DateOffsetType, whose Ids start at 1. Each display name is spelled like its field.
    /// </summary>
    [Table("DWEvaluationType"
        , TableContentType.Constant)]
    public class DWEvaluationType
    {
        //Predefined evaluation type constants
        public static readonly DWEvaluationType Monolytic_Higher_is_Better = new DWEvaluationType(0, "Monolytic_Higher_is_Better"
                , DWEvaluationTypeDefinition.Monolytic_Higher_is_Better);
        public static readonly DWEvaluationType Monolytic_Lower_is_Better = new DWEvaluationType(1, "Monolytic_Lower_is_Better"
                , DWEvaluationTypeDefinition.Monolytic_Lower_is_Better);
        public static readonly DWEvaluationType Bell_Closer_is_Better = new DWEvaluationType(2, "Bell_Closer_is_Better"
                , DWEvaluationTypeDefinition.Bell_Closer_is_Better);
        public static readonly DWEvaluationType Bell_Farer_is_Better = new DWEvaluationType(3, "Bell_Farer_is_Better"
                , DWEvaluationTypeDefinition.Bell_Farer_is_Better);

        //Collection of predefined constants
        private static CDictionary<int, DWEvaluationType> _constants;
        /// <summary>
        /// On first read the getter fills _constants with the four instances keyed by Id, so the
        /// entry under key 2 is Bell_Closer_is_Better; later reads reuse the same dictionary. A new
        /// constant must be added both as a field and here to be found by Id.
        /// </summary>
        public static CDictionary<int, DWEvaluationType> Constants
        {
            get
            {
                // Reading this static field triggers the static initializers, so all four
                // instances exist before the Add calls run.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, DWEvaluationType>();

                    _constants.Add(DWEvaluationType.Monolytic_Higher_is_Better.Id, DWEvaluationType.Monolytic_Higher_is_Better);
                    _constants.Add(DWEvaluationType.Monolytic_Lower_is_Better.Id, DWEvaluationType.Monolytic_Lower_is_Better);
                    _constants.Add(DWEvaluationType.Bell_Closer_is_Better.Id, DWEvaluationType.Bell_Closer_is_Better);
                    _constants.Add(DWEvaluationType.Bell_Farer_is_Better.Id, DWEvaluationType.Bell_Farer_is_Better);
                }

                return _constants;
            }
        }


        private int _id;
        #region Column: idEvaluationType
        [Column("idEvaluationType", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }
        #endregion

        //---------------------------------------------------------------------
        private string _evTypeDisplayName;
        #region Column: evTypeDisplayName
        /// <summary>
        /// Unlike idEvaluationType, this column is not declared CanBeNull = false. The property has
        /// no setter, so its value comes only from the constructor.
        /// </summary>
        [Column("evTypeDisplayName")]
        public string EvTypeDisplayName
        {
            get
            {
                return _evTypeDisplayName;
            }
        }
        #endregion

        //---------------------------------------------------------------------
        private DWEvaluationTypeDefinition _type;
        /// <summary>
        /// No Column attribute, so Type is not tagged as a column; it returns the
        /// DWEvaluationTypeDefinition given to the constructor.
        /// </summary>
        public DWEvaluationTypeDefinition Type
        {
            get
            {
                return _type;
            }
        }

        //Private constructor
        private DWEvaluationType(int idEvaluationType, string evTypeDisplayName
                            , DWEvaluationTypeDefinition type)
        {
            // Stores the arguments unchanged; nothing else in the class writes these fields, so
            // each instance keeps its Id, name and definition for its lifetime.
            this._id = idEvaluationType;
            this._evTypeDisplayName = evTypeDisplayName;
            this._type = type;
        }

    }//end DWEvaluationType
}
