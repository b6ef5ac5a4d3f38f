/*
 * Decision table column that adds an optional DefinitionItem to the order and width kept by
 * GenericColumnItem.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    [Serializable]
    public class ColumnItem : GenericColumnItem
    {
        private DefinitionItem _definition;

        public ColumnItem(int order, int width, DefinitionItem definition)
            : base(order, width)
        {
            _definition = definition;
        }

        public ColumnItem(int order, int width)
            : base(order, width)
        {
            _definition = null;
        }

        public DefinitionItem Definition
        {
            get { return _definition; }
        }

        public string Name
        {
            // Without a definition, a column has an empty name and reports EDestinationUse.Set. A
            // definition built by DefinitionItem's parameterless constructor reports Get instead.
            get { return _definition != null ? _definition.DisplayName : string.Empty; }
        }

        public EDestinationUse Use
        {
            get { return _definition != null ? _definition.Use : EDestinationUse.Set; }
        }
    }
}
