/*
 * Defines three subprocess mapping types as fixed instances, each with a numeric Id, a name and a
 * SubProcMappingTypeDefinition value, mapped to the SubProcMappingType metadata table. The private
 * constructor keeps the set to these three fields. Constants lazily builds a dictionary keyed by
 * Id so a stored id resolves to the shared instance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("SubProcMappingType", TableContentType.Metadata)]
    public class SubProcMappingType
    {
        public static readonly SubProcMappingType None = new SubProcMappingType(1, "None", SubProcMappingTypeDefinition.None);
        public static readonly SubProcMappingType Map_All = new SubProcMappingType(2, "Map_All", SubProcMappingTypeDefinition.Map_All);
        public static readonly SubProcMappingType User_Defined_Mapping = new SubProcMappingType(3, "User_Defined_Mapping", SubProcMappingTypeDefinition.User_Defined_Mapping);

        /// <summary>
        /// Null until Constants is first read, then reused for every later read.
        /// </summary>
        private static CDictionary<int, SubProcMappingType> _constants;

        public static CDictionary<int, SubProcMappingType> Constants
        {
            get
            {
                // Key 1 maps to None, which is a real entry and not a missing value. The ids run 1
                // to 3.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, SubProcMappingType>();
                    _constants.Add(None.Id, None);
                    _constants.Add(Map_All.Id, Map_All);
                    _constants.Add(User_Defined_Mapping.Id, User_Defined_Mapping);
                }
                return _constants;
            }
        }
        private SubProcMappingType(int idSubProcMappingType, string spmtName, SubProcMappingTypeDefinition type)
        {
            this._id = idSubProcMappingType;
            this._spmtName = spmtName;
            this._type = type;
        }

        int _id;
        [Column("idSubProcMappingType", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _spmtName;
        [Column("spmtName", CanBeNull = false)]
        public string SpmtName
        {
            get { return _spmtName; }
        }

        SubProcMappingTypeDefinition _type;
        public SubProcMappingTypeDefinition Type
        {
            get { return _type; }
        }
    }
}
