namespace Prirenor.Metadata.Adapter.Process.Entities.Relational
{
    using System;
    using Prirenor.Catalog;
    using Prirenor.Metadata.Entities;
    using Interfaces;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Define the phase object for relational persistence
    /// </summary>
    internal class PhaseRelational : IRelationalPhase
    {
        /// <summary>
        ///  catalog object phase nominal attribute
        /// </summary>
        /// <value>
        /// The nominal.
        /// </value>
        public bool? IsSystem { get; set; }

        /// <summary>
        /// Object id
        /// </summary>
        /// <value>The id.</value>
        public int idPhase { get; set; }

        /// <summary>
        /// Name of phase
        /// </summary>
        /// <value>The name.</value>
        public string phaseName { get; set; }

        /// <summary>
        /// Display name of phase
        /// </summary>
        /// <value>Phase display name.</value>
        public string phaseDisplayName { get; set; }

        /// <summary>
        /// Description of phase
        /// </summary>
        /// <value>The description.</value>
        public string phaseDescription { get; set; }

        /// <summary>
        /// Help text of phase
        /// </summary>
        public string phaseHelpText { get; set; }

        /// <summary>
        /// Type of Phase
        /// </summary>
        public int idPhaseType { get; set; }

        /// <summary>
        /// Workflow in which the phase is contained
        /// </summary>
        public int idWorkflow { get; set; }

        /// <summary>
        /// GUID base id
        /// </summary>
        public Guid guidPhase { get; set; }

        /// <summary>
        /// The Xcoordinate for this phase in the Diagram
        /// </summary>
        public int? DiagramXPos { get; set; }

        /// <summary>
        /// Gets or sets the dply phase.
        /// </summary>
        /// <value>
        /// The dply phase.
        /// </value>
        public short dplyPhase { get; set; }
        
        /// <summary>
        /// Object deleted
        /// </summary>
        /// <value>The deleted.</value>
        public bool Deleted { get; set; }

        /// <summary>
        /// Maps from catalog.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            // A phase record is filled from two entries, the milestone for its data and the
            // graphical phase for its diagram position.
            if (obj.Type == Objects.Milestone)
            {
                guidPhase = obj.Id;
                idPhase = relationalObjectUtil.GetRelationGuidId(obj.Id, TableType.Phase);
                phaseName = obj.Name;
                // Requires a parent id; an entry without one throws here.
                idWorkflow = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Workflow);
                // The metadata state is narrowed to short, so it must fit that range.
                dplyPhase = (short)obj.MetadataState;
                Deleted = obj.Deleted == IntEntityState.DELETED;
                // Content is parsed only for live phases, so a deleted phase keeps null text
                // fields and type 0.
                if (!Deleted)
                {
                    var objContent = JObject.Parse(obj.Content);
                    var objRuntimeContent = objContent["runtime"];

                    phaseDisplayName = objContent["displayName"]?.ToString();
                    phaseDescription = objContent["description"]?.ToString();
                    // A content without a "runtime" object fails here, unlike the top-level text
                    // fields, which stay null when absent.
                    phaseHelpText = objRuntimeContent["helpText"]?.ToString();
                    idPhaseType = ResolveType(objRuntimeContent["milestoneType"]?.ToString());
                }
            }
            else if (obj.Type == Objects.Phase && !Deleted)
            {
                var gObjContent = JObject.Parse(obj.Content);
                // Adds the shape width to its left edge, so the stored value is the right edge: x
                // 120 and width 80 give 200. A missing location or size throws here.
                DiagramXPos = (relationalObjectUtil.StringToInt(gObjContent["location"]["x"].ToString()) + relationalObjectUtil.StringToInt(gObjContent["size"]["width"].ToString()));
            }
        }

        /// <summary>
        /// Resolves the type.
        /// </summary>
        /// <param name="type">The type.</param>
        private int ResolveType(string type)
        {
            // Any other value, including null, maps to 0.
            switch (type)
            {
                case "CaseCreation":
                    return 1;
                case "Process":
                    return 2;
            }

            return 0;
        }
    }
}
