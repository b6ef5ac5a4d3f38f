using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using System.Diagnostics;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// ReusableSubProcess
    /// </summary>
    [Serializable()]
    public class ReusableSubProcess : SubProcess, ICopiable, ICloneable
    {
        /// <summary>
        /// ElementType
        /// </summary>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.ReusableSubProcess;
            }
        }

        /// <summary>
        /// SubProcessType
        /// </summary>
        public override SubProcessType SubProcessType
        {
            get
            {
                return SubProcessType.Reusable;
            }
        }

        /// <summary>
        /// Reference to a Diagram
        /// </summary>
        public BusinessProcessDiagram DiagramRef { get; set; }
        /// <summary>
        /// Reference to a Process
        /// </summary>
        public Process ProcessRef { get; set;  }

        /// <summary>
        /// List of Input Maps
        /// </summary>
        public List<Expression> InputMaps { get; private set; }

        /// <summary>
        /// List of Output Maps
        /// </summary>
        public List<Expression> OutputMaps { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReusableSubProcess() :base()
        {
            // Both lists are created here and have private setters, so they are never null.
            InputMaps = new List<Expression>();
            OutputMaps = new List<Expression>();
        }

        /// <summary>
        /// CopyFrom method
        /// </summary>
        /// <param name="obj">Object to copy from</param>
        public override void CopyFrom(object obj) 
        {
            // When obj is not a ReusableSubProcess, only the base fields are copied.
            base.CopyFrom(obj);

            ReusableSubProcess o = obj as ReusableSubProcess;

            if (o != null)
            {
                // The diagram and process references are shared, not cloned.
                DiagramRef = o.DiagramRef;
                ProcessRef = o.ProcessRef;
                
                // The list is cleared before filling, so CopyFrom replaces the maps rather than
                // appending. Each map is deep-cloned.
                InputMaps.Clear();
                foreach (var input in o.InputMaps)
                {
                    InputMaps.Add((Expression)input.Clone());
                }

                OutputMaps.Clear();
                foreach (var output in o.OutputMaps)
                {
                    OutputMaps.Add((Expression)output.Clone());
                }
            }
        }

        /// <summary>
        /// Clone interface implementation
        /// </summary>
        public override object Clone()
        {
            ReusableSubProcess result = new ReusableSubProcess();
            result.CopyFrom(this);
            return result;
        }

    }
}
