/*
 * Holds the three workflow access kinds, with ids 1 to 3, as fixed instances mapped to the
 * constant table WfAccessType, each tying an id and a name to a WokflowAccessTypeDefinition value.
 * Constants lazily builds a map of the three keyed by id, so a stored idwfAccessType value can be
 * turned back into its shared instance.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.Data.Common;

using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant {
    /// <summary>
    /// The table name given here, WfAccessType, differs from the class name.
    /// </summary>
    [TableAttribute("WfAccessType", TableContentType.Constant)]
    public class WokflowAccessType {
        public static readonly WokflowAccessType Process = new WokflowAccessType(1, "Process", WokflowAccessTypeDefinition.Process);
        public static readonly WokflowAccessType Module = new WokflowAccessType(2, "Module", WokflowAccessTypeDefinition.Module);
        public static readonly WokflowAccessType Only_SubProcess = new WokflowAccessType(3, "Only_SubProcess", WokflowAccessTypeDefinition.Only_SubProcess);

        private static CDictionary<int, WokflowAccessType> _constants;

		public static CDictionary<int, WokflowAccessType> Constants {
			get {
				// Filled once, on the first read, with exactly the three fields above; a new
				// access kind must be added here as well, or it cannot be found by id.
				if (_constants == null) {
					_constants = new CDictionary<int, WokflowAccessType>();
                    _constants.Add(WokflowAccessType.Process.Id, WokflowAccessType.Process);
                    _constants.Add(WokflowAccessType.Module.Id, WokflowAccessType.Module);
                    _constants.Add(WokflowAccessType.Only_SubProcess.Id, WokflowAccessType.Only_SubProcess);
				}
				return _constants;
			}
		}
		private int _id;
		private string _wfAccessTypeName;
		private WokflowAccessTypeDefinition _type;

		private WokflowAccessType(int idwfAccessType, string wfAccessTypeName, WokflowAccessTypeDefinition type) {
			_id = idwfAccessType;
            _wfAccessTypeName = wfAccessTypeName;
			_type = type;
		}

        #region Properties

        [ColumnAttribute("idwfAccessType", CanBeNull = false)]
        public int Id { get { return _id; } }

        [ColumnAttribute("wfAccessTypeName", CanBeNull = false)]
        public string WfAccessTypeName { get { return _wfAccessTypeName; } }

        public WokflowAccessTypeDefinition Type { get { return _type; } }

		#endregion
	}
}
