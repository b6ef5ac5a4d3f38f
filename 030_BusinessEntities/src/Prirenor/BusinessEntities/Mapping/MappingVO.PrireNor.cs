/*
 * Plain holder that groups MappingResourceVO items under a parent Guid with its own JSON and Guid;
 * it is not mapped to a table.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.BusinessEntities.Mapping
{
    public class MappingVO
    {
        public MappingVO()
        {
            // Starts as an empty list, so items can be added right away.
            Resources = new List<MappingResourceVO>();
        }

        public List<MappingResourceVO> Resources { set; get; }
        public Guid ParentGuid { set; get; }
        public string Json { set; get; }
        public Guid Guid { set; get; }
    }
}
