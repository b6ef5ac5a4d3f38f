/*
 * Sets a phase's diagram X position from a milestone's graphics-info JSON. The phase takes the
 * milestone's right edge, worked out from its location and size. It uses a private parser with the
 * same rules as GraphicsInfoHelper.StringToInt.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.Milestone
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MilestoneGraphicsInfoToRelationalMapper : IMilestoneGraphicsInfoToRelationalMapper
    {
        public void BuildCatalogObjectToRelational(PhaseRelational phaseRelational, ElementGraphicsInfoCatalog milestoneCatalog, IJsonObject jsonObject)
        {
            phaseRelational = phaseRelational ?? new PhaseRelational();

            BuildPhaseRelationalFromJsonObject(phaseRelational, jsonObject);
        }

        /// <summary>
        /// For example, x "300,4" and width "80" give DiagramXPos 300 + 80 = 380.
        /// </summary>
        private void BuildPhaseRelationalFromJsonObject(PhaseRelational phaseRelational, IJsonObject jsonObject)
        {
            //Getting the width+x with the end point in x coordinate
            phaseRelational.DiagramXPos = StringToInt(jsonObject.GetObjectProperty("location").GetPropertyValue<string>("x"))+
                                          StringToInt(jsonObject.GetObjectProperty("size").GetPropertyValue<string>("width"));
        }

        /// <summary>
        /// Replaces commas with dots and keeps the text before the first dot, so "80.9" gives 80.
        /// </summary>
        private int StringToInt(string value)
        {
            value = value.Replace(',', '.');
            return Convert.ToInt32(value.Substring(0, value.IndexOf('.') > 0 ? value.IndexOf('.') : value.Length));
        }
    }
}
