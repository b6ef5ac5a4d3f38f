/*
 * Abstract metadata base that adds a Json string to the common fields. Its parameterless
 * constructor assigns a fresh random Guid and an empty name, and both constructors set
 * DeployOnParent to true.
 */
using System;
using Prirenor.MD.BusinessEntities; 

namespace Prirenor.MD.BusinessEntities
{
    [Serializable]
    public abstract class BaseJsonMetadataObject : MetadataObject
    {
        public BaseJsonMetadataObject()
            : base(Guid.NewGuid(), string.Empty)
        {
            DeployOnParent = true;
        }

        public BaseJsonMetadataObject(Guid id, string name)
            : base(id, name)
        {
            DeployOnParent = true;
        }

        public string Json { get; set; }
    }
}
