/*
 * Turns element id strings into GUIDs. Ids that pass the IsGuid check are parsed directly. Any
 * other id gets a generated GUID that is remembered per adapter instance.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.Commons;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    public class ElementIdAdapter
    {
        private Dictionary<string, System.Guid> _relationId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementIdAdapter"/> class.
        /// </summary>
        public ElementIdAdapter()
        {
            _relationId = new Dictionary<string, System.Guid>();
        }

        /// <summary>
        /// Retrive a GUID from element ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Guid GetId(string id)
        {
            // A null or empty id never raises an error; each such call yields a fresh, unrelated
            // GUID.
            if (string.IsNullOrEmpty(id))
                id = System.Guid.NewGuid().ToString();

            if (id.IsGuid())
            {
                return new System.Guid(id);
            }

            if (_relationId == null)
                _relationId = new Dictionary<string, System.Guid>();

            System.Guid val;
            // Example: the first "Task_1" gets a new GUID and later "Task_1" calls return that
            // same GUID; lookup is case-sensitive, so "task_1" gets a different one.
            if (!_relationId.TryGetValue(id, out val))
            {
                val = System.Guid.NewGuid();
                _relationId.Add(id, val);
            }

            return val;
        }
    }
}
