/*
 * Serializable control type that passes a null definition to BasicControl and adds nothing of its
 * own.
 */
using System;

namespace PrireNor.Render.JQuery.Model.Controls
{
    /// <summary>
    /// Process control definitions
    /// </summary>
    [Serializable]
    public class  ProcessControl : BasicControl
    {
        public ProcessControl()
            : base(null)
        { 
        
        }
    }
}
