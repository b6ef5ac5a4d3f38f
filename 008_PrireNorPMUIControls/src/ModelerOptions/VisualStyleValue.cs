/*
 * Pairs a visual style enum value with its display name, as a plain mutable holder with no checks.
 */
using PrireNor.PM.BusinessEntities.UI.Common;
using System;

namespace PrireNor.PM.UI.Controls.ModelerOptions
{
    public class VisualStyleValue
    {

        private EVisualStyle _visualStyleID;
        private String _visualStyleName;

        /// <summary>
        /// Leaves VisualStyleID at the enum's default value and VisualStyleName null until they are
        /// set.
        /// </summary>
        public VisualStyleValue()
        {
        }

        /// <summary>
        /// Arguments go through the property setters, which store them unchanged.
        /// </summary>
        public VisualStyleValue(EVisualStyle VisualStyleID, String VisualStyleName)
        {
            this.VisualStyleID = VisualStyleID;
            this.VisualStyleName = VisualStyleName;
        }

        public EVisualStyle VisualStyleID
        {
            get
            {
                return _visualStyleID;
            }
            set
            {
                _visualStyleID = value;
            }
        }

        public String VisualStyleName
        {
            get
            {
                return _visualStyleName;
            }
            set
            {
                _visualStyleName = value;
            }
        }

    }
}
