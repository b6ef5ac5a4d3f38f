/*
 * Defines three subprocess types as fixed instances, each with an Id, a name and a
 * SubProcTypeDefinition value, mapped to the SubProcType metadata table. The private constructor
 * limits the set to these fields, and Constants builds an id-keyed dictionary of them on first
 * access.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("SubProcType", TableContentType.Metadata)]
    public class SubProcType
    {
        public static readonly SubProcType Integrated = new SubProcType(1, "Integrated", SubProcTypeDefinition.Integrated);
        public static readonly SubProcType StandAlone = new SubProcType(2, "StandAlone", SubProcTypeDefinition.StandAlone);
        public static readonly SubProcType None = new SubProcType(3, "None", SubProcTypeDefinition.None);

        private static CDictionary<int, SubProcType> _constants;

        public static CDictionary<int, SubProcType> Constants
        {
            get
            {
                // Here None takes id 3, the last key, while in SubProcMappingType None is 1. Ids
                // from the two tables therefore cannot be swapped.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, SubProcType>();
                    _constants.Add(Integrated.Id, Integrated);
                    _constants.Add(StandAlone.Id, StandAlone);
                    _constants.Add(None.Id, None);
                }
                return _constants;
            }
        }
        private SubProcType(int idSubProcType, string sptName, SubProcTypeDefinition type)
        {
            this._id = idSubProcType;
            this._sptName = sptName;
            this._type = type;
        }

        int _id;
        [Column("idSubProcType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _sptName;
        [Column("sptName", CanBeNull = false)]
        public string SptName
        {
            get { return _sptName; }
        }

        SubProcTypeDefinition _type;
        public SubProcTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
