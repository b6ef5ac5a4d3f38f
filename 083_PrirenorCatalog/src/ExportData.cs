using System;
using System.Collections.Generic;
using Prirenor.Catalog;

namespace Prirenor.Catalog
{
    /// <summary>
    /// Represents the package of object with dependency options for the selected object
    /// </summary>
    public class ExportOptions
    {
        /// <summary>
        /// Gets or sets the SelectedObjects
        /// </summary>
        public List<Guid> SelectedObjects { get; set; }

        /// <summary>
        /// Gets or sets the MetadataSystemObjects
        /// </summary>
        public List<ExportSystemObject> MetadataSystemObjects { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMicroDeployment
        /// </summary>
        public bool IsMicroDeployment { get; set; }

        /// <summary>
        /// Gets or sets the Options
        /// </summary>
        public ExportAdvancedOptions Options { get; set; }
    }

    /// <summary>
    /// The selected options for generate the advanced export package
    /// </summary>
    public class ExportAdvancedOptions
    {
        /// <summary>
        /// Gets or sets the DependencyAdvancedOptions
        /// </summary>
        public Dictionary<Guid , List<AdvancedOption>> DependencyAdvancedOptions { get; set; }

        /// <summary>
        /// Gets or sets the GlobalAdvancedOptions
        /// </summary>
        public List<AdvancedOption> GlobalAdvancedOptions {set;get;}

        /// <summary>
        /// Gets or sets a value indicating whether IncludeSubProcesses
        /// </summary>
        public bool IncludeSubProcesses {set;get;}

        /// <summary>
        /// Gets or sets the IncludedObjects
        /// </summary>
        public List<Guid> IncludedObjects { set; get; }
    }

    /// <summary>
    /// The advanced type option for export indicating the type of object and the option value
    /// </summary>
    public class AdvancedOption
    {
        /// <summary>
        /// Gets or sets the ObjType
        /// </summary>
        public int ObjType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DeployOnParentValue
        /// </summary>
        public bool DeployOnParentValue { get; set; }
    }

    /// <summary>
    /// Defines the ExportSystemObject
    /// </summary>
    public class ExportSystemObject
    {
        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the ParentId
        /// </summary>
        public Guid ParentId { get; set; }

        /// <summary>
        /// Gets or sets the RootId
        /// </summary>
        public Guid RootId { get; set; }

        /// <summary>
        /// Gets or sets the ObjType
        /// </summary>
        public int ObjType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DeployOnParent
        /// </summary>
        public bool DeployOnParent { get; set; }
    }

    /// <summary>
    /// Defines the DeploymentObject
    /// </summary>
    public class DeploymentObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeploymentObject"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="Guid"/></param>
        /// <param name="metadataState">The metadataState<see cref="int"/></param>
        /// <param name="devChangeSetId">The devChangeSetId<see cref="int"/></param>
        /// <param name="prodChangeSetId">The prodChangeSetId<see cref="int"/></param>
        public DeploymentObject(Guid id, int metadataState, int devChangeSetId, int prodChangeSetId)
        {
            // Keeps the development and production change set ids side by side for one object.
            this.Id = id;
            this.MetadataState = metadataState;
            this.DevChangeSetId = devChangeSetId;
            this.ProdChangeSetId = prodChangeSetId;
        }
        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the MetadataState
        /// </summary>
        public int MetadataState { get; set; }

        /// <summary>
        /// Gets or sets the DevChangeSetId
        /// </summary>
        public int DevChangeSetId { get; set; }

        /// <summary>
        /// Gets or sets the ProdChangeSetId
        /// </summary>
        public int ProdChangeSetId { get; set; }
    }
}
