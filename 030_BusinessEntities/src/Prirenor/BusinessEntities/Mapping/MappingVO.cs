/*
 * Plain data carriers: a MappingVO groups a list of MappingResourceVO entries under its own Guid
 * and JSON text and refers to a parent by ParentGuid, with no logic beyond creating the empty
 * list.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using System;

namespace Prirenor.BusinessEntities.Mapping
{
    public class MappingResourceVO
    {
        public string Value { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Json { get; set; }
        public Guid Guid { get; set; }
    }

    public class MappingVO
    {
        public List<MappingResourceVO> Resources { get; set; }
        public Guid ParentGuid { get; set; }
        public string Json { get; set; }
        public Guid Guid { get; set; }

        public MappingVO()
        {
           Resources = new List<MappingResourceVO>();
        }
    }
}
