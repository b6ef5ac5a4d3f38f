using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Rules.QuickActions
{
    /// <summary>
    /// One quick action of an activity: the button rule it runs, the action names it offers and
    /// its label (a resource of the activity's quick actions, keyed by the label's i18n uri).
    /// </summary>
    public class QuickAction
    {
        public Guid Id { get; set; }

        public bool Enable { get; set; }

        public QuickActionRule ButtonRule { get; set; }

        public List<string> Actions { get; set; }

        public QuickActionDisplayName DisplayName { get; set; }
    }

    /// <summary>
    /// The button rule of a quick action, referenced as {"baref":{"ref":...}}.
    /// </summary>
    public class QuickActionRule
    {
        public QuickActionBaref Baref { get; set; }
    }

    public class QuickActionBaref
    {
        public QuickActionRef Ref { get; set; }
    }

    public class QuickActionRef
    {
        public Guid Guid { get; set; }
    }

    /// <summary>
    /// A label given by its i18n resource uri.
    /// </summary>
    public class QuickActionDisplayName
    {
        public QuickActionI18 I18 { get; set; }
    }

    public class QuickActionI18
    {
        public string Uri { get; set; }
    }
}
