/*
 * Defines the two phase types, Radication and Flow, as fixed instances with an Id, a name and a
 * PhaseTypeDefinition value, mapped to the PhaseType metadata table. Constants builds an id-keyed
 * dictionary of them on first access and returns the same one afterward.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("PhaseType", TableContentType.Metadata)]
    public class PhaseType
    {
        public static readonly PhaseType Radication = new PhaseType(1, "Radication", PhaseTypeDefinition.Radication);
        public static readonly PhaseType Flow = new PhaseType(2, "Flow", PhaseTypeDefinition.Flow);

        private static CDictionary<int, PhaseType> _constants;

        public static CDictionary<int, PhaseType> Constants
        {
            get
            {
                // After the first read, the dictionary holds exactly two keys: 1 for Radication
                // and 2 for Flow.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, PhaseType>();
                    _constants.Add(Radication.Id, Radication);
                    _constants.Add(Flow.Id, Flow);
                }
                return _constants;
            }
        }
        private PhaseType(int idPhaseType, string phaseTypeName, PhaseTypeDefinition type)
        {
            this._id = idPhaseType;
            this._phaseTypeName = phaseTypeName;
            this._type = type;
        }

        int _id;
        [Column("idPhaseType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _phaseTypeName;
        [Column("phaseTypeName", CanBeNull = false)]
        public string PhaseTypeName
        {
            get { return _phaseTypeName; }
        }

        /// <summary>
        /// Type has no Column attribute, unlike Id and PhaseTypeName.
        /// </summary>
        PhaseTypeDefinition _type;
        public PhaseTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
