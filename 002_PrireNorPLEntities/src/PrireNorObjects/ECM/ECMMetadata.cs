/*
 * Maps an ECM metadata entry in the BAECMMetadata table, owned by a Forms Render record through
 * idRender. Besides the required metadataId string, it exposes the xpath column as an
 * ECMMetadataVOWrapper object rather than a string.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;

using RenderObject = PrireNor.PL.Entities.PrireNorObjects.Forms.Render;
using ECMMetadataVOWrapper = PrireNor.PL.Entities.PrireNorObjects.ECM.Lobs.ECMMetadataDep.VOs.ECMMetadataVOWrapper;

namespace PrireNor.PL.Entities.PrireNorObjects.ECM
{
	[TableAttribute("BAECMMetadata", TableContentType.Metadata)]
	public abstract class ECMMetaData
	{
		#region Attributes

		[ColumnAttribute("idBAECMMetadata", CanBeNull = false)]
		[TypeColumnAttribute("Id")]
		public abstract int Id {get; set;}

		[ColumnAttribute("metadataName")]
        [TypeColumnAttribute("Name")]
		public abstract string Name {get; set;}

		[ColumnAttribute("metadataId", CanBeNull = false)]
		public abstract string MetadataId {get; set;}

		[ColumnAttribute("idRender", CanBeNull = false)]
		[CompositionMultipleRelationOwnerAttribute(true)]
		public abstract RenderObject Render {get; set;}

        /// <summary>
        /// Xpath has only a getter, so code typed against this class can read the wrapper but
        /// cannot assign a new one.
        /// </summary>
        [ColumnAttribute("xpath")]
		public abstract ECMMetadataVOWrapper Xpath {get;}

		[TypeColumnAttribute("Guid")]
		[ColumnAttribute("guidBAECMMetadata", CanBeNull = false)]
		public abstract Guid Guid {get; set;}

		[ColumnAttribute("dplyBAECMMetadata", CanBeNull = false)]
		public abstract int DeploymentState {get; set;}

		#endregion
	}
}
