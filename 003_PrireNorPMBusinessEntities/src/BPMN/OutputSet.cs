/*
 * A BPMN 1.x output set listing the artifacts and properties an element produces. Both lists are
 * created in the constructor and have private setters, so they are never replaced or null.
 * CopyFrom refills them with clones of the source's items.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class OutputSet : SupportingElement
    {
        public OutputSet()
            : base()
        {
            ArtifactOutputs = new List<ArtifactOutput>();
            PropertyOutputs = new List<Property>();
        }

        public List<ArtifactOutput> ArtifactOutputs { get; private set; }

        public List<Property> PropertyOutputs { get; private set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            OutputSet set = obj as OutputSet;
            if (set != null)
            {
                // Clearing before adding makes a copy replace the current outputs. Cloning each
                // item keeps the two sets from sharing objects.
                this.ArtifactOutputs.Clear();
                foreach (ArtifactOutput output in set.ArtifactOutputs)
                {
                    this.ArtifactOutputs.Add((ArtifactOutput)output.Clone());
                }
                this.PropertyOutputs.Clear();
                foreach (Property property in set.PropertyOutputs)
                {
                    this.PropertyOutputs.Add((Property)property.Clone());
                }
            }
        }

        public override object Clone()
        {
            OutputSet result = new OutputSet();
            result.CopyFrom(this);
            return result;
        }
    }
}
