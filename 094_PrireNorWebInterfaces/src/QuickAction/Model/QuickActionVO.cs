using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.QuickAction.Model
{
    /// <summary>
    /// A quick action of a task: its label, the rule its button runs and the actions it takes.
    /// </summary>
    [Serializable]
    public class QuickActionVO
    {
        public Guid GuidAction { get; set; }

        public Guid? GuidRule { get; set; }

        public List<string> Actions { get; set; }

        public string Label { get; set; }
    }
}
