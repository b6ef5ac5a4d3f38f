/*
 * Supplies the tag schema for decision-table elements: Type reports Objects.DecisionTable, and
 * Definition builds an ER.Schema from a fixed list of tag definitions, an empty index list, the
 * Version number and a new I18NDefinition. Each read of Definition allocates new lists and a new
 * Schema, so two reads never hand out the same instance; nothing is cached and the class keeps no
 * state.
 */
using System.Collections.Generic;
using ER = Prirenor.Catalog.Tags.Entities;
using Prirenor.Catalog;
using Prirenor.MD.Schemas.Schemas;

namespace Prirenor.MD.Schemas.Initialization
{
    /// <summary>
    /// Decision table data
    /// </summary>
    internal class DecisionTableRegister : IRegister
    {
        #region Initialization

        /// <summary>
        /// Element type
        /// </summary>
        public Objects Type
        {
            get { return Objects.DecisionTable; }
        }

        /// <summary>
        /// Tag definition
        /// </summary>
        public ER.Schema Definition
        {
            get
            {
                // Five tags follow paths rooted at DecisionTable, such as
                // DecisionTable/Columns/Column/Definition/Id, while the last two paths begin with
                // // and name no root element. Each GUID is a literal, so every build yields the
                // same tag identifiers.
                List<ER.TagDefinition> tagDefinitions = new List<ER.TagDefinition>
                {
                    new ER.TagReference(new System.Guid("BB376E57-F1DF-42AD-A361-0015FAC97E7C"), "DecisionTableDocumentationReference", "DecisionTable/Documentation/Id"),
                    new ER.TagReference(new System.Guid("A9984A98-A087-4516-B408-AE92658B13F5"), "DecisionTableContextReferenceTag", "DecisionTable/Contexts/Context/Id"),
                    new ER.TagReference(new System.Guid("71830D09-10CB-43DF-965A-30EEE6971F6D"), "DecisionTableColumnDefinitionReferenceTag", "DecisionTable/Columns/Column/Definition/Id"),
                    new ER.TagDynamicReference(new System.Guid("82217FBA-3020-40A0-A071-89694A4FCF72"), "decisionTableRowCellArgumentElementEntityValue", "DecisionTable/Rows/Row/Cells/Cell/Argument/Element/EntityValue"),
                    new ER.TagDynamicReference(new System.Guid("9B1E3821-9F6F-4360-B0EC-BE1DD9FD8BC4"), "decisionTablePolicyVersion", "DecisionTable/Item/GuidPolicyVersion"),
                    new ER.TagReference(new System.Guid("C7D9BF86-5A1B-4FAC-AEF9-53AE462C0CB5"), "DecisionTableDefinitionRelativeReferenceTag", "//Argument/Definition/Id"),
                    new ER.TagReference(new System.Guid("971FAC21-D446-432F-9C90-E58D26392D02"), "DecisionTableRelativeEntityReferenceTag", "//Argument/Element/Entity/Id")
                };
                List<ER.IndexDefinition> indexDefinitions = new List<ER.IndexDefinition>
                {
                };


                // Version is read here, so changing that property changes the number carried by
                // every Schema this getter returns.
                return new ER.Schema(Definitions.DecisionTable, tagDefinitions, indexDefinitions, Version, new ER.I18NDefinition());
            }
        }

        /// <summary>
        /// Schema version is 0
        /// </summary>
        public int Version
        {
            get { return 0; }
        }
        #endregion
    }
}
