/*
 * Converts BPMN 2.0 artifacts to XPDL 2.2 artifact and association records and back, handing ids,
 * graphics, formatting and extended attributes to the injected adapters. On save, Persist sorts
 * each artifact by type: associations go to the association list, groups and text annotations
 * always go to the artifact list, and the product-specific kinds (custom, formatted text, header,
 * image) are written only when the compliance flag is off. On load, the two LoadList overloads and
 * LoadGroups rebuild the model objects. Association endpoints are kept only as name references
 * until SetAssociationSourceAndTarget resolves them against the full element list, so it must run
 * after everything is loaded.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Association = PrireNor.PM.BusinessEntities.XPDL22.Association;
using BPMNArtifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using BPMNAssociation = PrireNor.PM.BusinessEntities.BPMN20.Association;
using Group = PrireNor.PM.BusinessEntities.XPDL22.Group;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNorArtifactType = PrireNor.PM.BusinessEntities.XPDL.PrireNorArtifactType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
	/// <summary>
	///		Artifact adapter
	/// </summary>
	internal class ArtifactAdapter
	{
		/// <summary>
		/// When false, Persist adds formatting, documentation, extended attributes and the
		/// product-specific artifact kinds; when true those are left out.
		/// </summary>
		private readonly XpdlCompliantFlag _xpdlCompliant;
		private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
		private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
		private readonly FormattingAdapter _formattingAdapter;
		private readonly ConnectingObjectGraphicInfoAdapter _connectingObjectGraphicInfoAdapter;
		private readonly ElementIdAdapter _elementIdAdapter;
		private readonly CustomArtifactTypes _customArtifactTypes;

		public ArtifactAdapter(
			XpdlCompliantFlag xpdlCompliant,
			ExtendedAttributesAdapter extendedAttributesAdapter,
			ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
			FormattingAdapter formattingAdapter,
			ConnectingObjectGraphicInfoAdapter connectingObjectGraphicInfoAdapter,
			ElementIdAdapter elementIdAdapter,
			CustomArtifactTypes customArtifactTypes)
		{
			_xpdlCompliant = xpdlCompliant;
			_extendedAttributesAdapter = extendedAttributesAdapter;
			_elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
			_formattingAdapter = formattingAdapter;
			_connectingObjectGraphicInfoAdapter = connectingObjectGraphicInfoAdapter;
			_elementIdAdapter = elementIdAdapter;
			_customArtifactTypes = customArtifactTypes;
		}

		/// <summary>
		/// Appends to the two output lists passed in, in input order; the artifacts Persist returns
		/// are not used here.
		/// </summary>
		public void PersistList(List<BPMNArtifact> bpmnArtifacts,
			List<XPDL22.Artifact> xpdlArtifacts,
			List<BusinessEntities.XPDL22.Association> xpdlAssociations)
		{
			foreach (var artifact in bpmnArtifacts)
			{
				Persist(artifact, xpdlArtifacts, xpdlAssociations);
			}
		}

		/// <summary>
		/// Returns the built XPDL artifact even when it was added to no list, as for associations,
		/// for product-specific kinds in compliant mode, and for unhandled types.
		/// </summary>
		public XPDL22.Artifact Persist(BPMNArtifact bpmnArtifact, List<XPDL22.Artifact> xpdlArtifacts, List<BusinessEntities.XPDL22.Association> xpdlAssociations)
		{
			var xpdlArtifact = new XPDL22.Artifact();
			xpdlArtifact.Id = bpmnArtifact.Id.ToString();
			xpdlArtifact.NodeGraphicsInfos = new NodeGraphicsInfos();
			xpdlArtifact.NodeGraphicsInfos.NodeGraphicsInfo.Add(this._elementGraphicsInfoAdapter.Persist(bpmnArtifact));
			if (!this._xpdlCompliant)
			{
                // Index 0 is the single graphics info added just above.
                xpdlArtifact.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = this._formattingAdapter.Persist(bpmnArtifact.GraphicalProperties.Formatting);
				xpdlArtifact.Documentation = new PrireNor.PM.BusinessEntities.XPDL.Documentation();
				xpdlArtifact.Documentation.Value = bpmnArtifact.Documentation;
			}

			// Only this switch decides which output list, if any, receives the result.
			switch (bpmnArtifact.ArtifactType)
			{
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.Association:
                    // The association is written to the association list; the XPDL artifact built
                    // above is never added for this case. A missing Source or Target leaves that
                    // end unset instead of failing.
                    var bpmnAssociation = (BPMNAssociation)bpmnArtifact;
					var xpdlAssociation = new PrireNor.PM.BusinessEntities.XPDL22.Association();
					xpdlAssociation.Id = bpmnAssociation.Id.ToString();
					xpdlAssociation.Name = bpmnAssociation.DisplayName;
					if (bpmnAssociation.Source != null)
					{
						xpdlAssociation.Source = bpmnAssociation.Source.Id.ToString();
					}
					if (bpmnAssociation.Target != null)
					{
						xpdlAssociation.Target = bpmnAssociation.Target.Id.ToString();
					}

					xpdlAssociation.ConnectorGraphicsInfos = new ConnectorGraphicsInfos();
					xpdlAssociation.ConnectorGraphicsInfos.ConnectorGraphicsInfo.Add(this._connectingObjectGraphicInfoAdapter.Persist(bpmnAssociation));

					if (!this._xpdlCompliant)
					{
						xpdlAssociation.ExtendedAttributes = this._extendedAttributesAdapter.Persist(bpmnAssociation);
					}
					xpdlAssociations.Add(xpdlAssociation);
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.Custom:
					if (!this._xpdlCompliant)
					{
						// CustomArtifactTypeId is written as a string, which LoadPrirenorArtifact
						// later parses back with new Guid.
						var customArtifact = (CustomArtifact)bpmnArtifact;
						xpdlArtifact.PrireNorArtifactType = PrireNorArtifactType.Custom;
						xpdlArtifact.Name = bpmnArtifact.DisplayName;
						xpdlArtifact.PrireNorArtifactTypeSpecified = true;
						xpdlArtifact.CustomArtifactTypeId = customArtifact.CustomArtifactTypeId.ToString();
						xpdlArtifacts.Add(xpdlArtifact);
					}
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.FormattedText:
					if (!this._xpdlCompliant)
					{
						// Formatted text reuses the TextAnnotation field of standard annotations;
						// on load, the product-specific type flag is what tells the two apart.
						var formattedText = (FormattedTextArtifact)bpmnArtifact;
						xpdlArtifact.TextAnnotation = formattedText.Text;
						xpdlArtifact.PrireNorArtifactType = PrireNorArtifactType.FormattedText;
						xpdlArtifact.PrireNorArtifactTypeSpecified = true;
						xpdlArtifacts.Add(xpdlArtifact);
					}
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.Group:
					// The nested Group reuses the artifact's Id, and LoadGroups reads the id back
					// from this nested Group, not from the artifact.
					var group = bpmnArtifact as PrireNor.PM.BusinessEntities.BPMN20.Group;
					xpdlArtifact.Name = group.DisplayName;
					xpdlArtifact.Group = new Group { Id = xpdlArtifact.Id, Name = group.DisplayName };
					xpdlArtifact.ArtifactType = ArtifactArtifactType.Group;
					xpdlArtifacts.Add(xpdlArtifact);
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.Header:
					if (!this._xpdlCompliant)
					{
						xpdlArtifact.PrireNorArtifactType = PrireNorArtifactType.Header;
						xpdlArtifact.PrireNorArtifactTypeSpecified = true;
						xpdlArtifacts.Add(xpdlArtifact);
					}
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.Image:
					if (!this._xpdlCompliant)
					{
						xpdlArtifact.Name = bpmnArtifact.DisplayName;
						xpdlArtifact.PrireNorArtifactType = PrireNorArtifactType.Image;
						xpdlArtifact.PrireNorArtifactTypeSpecified = true;
						xpdlArtifacts.Add(xpdlArtifact);
					}
					break;
				case PrireNor.PM.BusinessEntities.BPMN20.ArtifactType.TextAnnotation:
					var textAnnotation = bpmnArtifact as TextAnnotation;
					// The annotation's Text.Content goes into the XPDL TextAnnotation string, and
					// LoadArtifact copies it back into Text.Content.
					xpdlArtifact.TextAnnotation = textAnnotation.Text.Content;
					xpdlArtifact.ArtifactType = ArtifactArtifactType.TextAnnotation;
					xpdlArtifacts.Add(xpdlArtifact);
					break;
				default:
					break;
			}

			return xpdlArtifact;
		}

		/// <summary>
		/// Artifacts that Load cannot map come back null and are skipped; this includes groups,
		/// which LoadArtifact does not handle and which LoadGroups rebuilds separately.
		/// </summary>
		public List<BPMNArtifact> LoadList(List<XPDL22.Artifact> artifacts)
		{
			var bpmnArtifacts = new List<BPMNArtifact>();
			foreach (var xpdlArtifact in artifacts)
			{
				var bpmnArtifact = Load(xpdlArtifact);
				if (bpmnArtifact != null)
				{
					bpmnArtifacts.Add(bpmnArtifact);
				}
			}
			return bpmnArtifacts;
		}

		/// <summary>
		/// Endpoints come back only as references; SetAssociationSourceAndTarget must be called
		/// afterwards to fill Source and Target.
		/// </summary>
		public List<BPMNArtifact> LoadList(List<Association> associations)
		{
			var bpmnArtifacts = new List<BPMNArtifact>();
			foreach (var xpdlArtifact in associations)
			{
				var bpmnArtifact = this.LoadAssociation(xpdlArtifact);
				if (bpmnArtifact != null)
				{
					bpmnArtifacts.Add(bpmnArtifact);
				}
			}
			return bpmnArtifacts;
		}

		/// <summary>
		/// Only entries whose standard ArtifactType is Group are taken. Unlike the other loaders,
		/// the graphics adapter's return value replaces GraphicalProperties, and the adapter is
		/// called with true instead of false.
		/// </summary>
		public ElementCollection<BPMNArtifact> LoadGroups(List<XPDL22.Artifact> artifacts)
		{
			var groups = new ElementCollection<BPMNArtifact>();
			foreach (var xpdlArtifact in artifacts)
			{
				if (xpdlArtifact.ArtifactType == ArtifactArtifactType.Group)
				{
					var group = new PrireNor.PM.BusinessEntities.BPMN20.Group();
					group.Id = this._elementIdAdapter.GetId(xpdlArtifact.Group.Id);
					group.DisplayName = xpdlArtifact.Group.Name;
					if (xpdlArtifact.Documentation != null)
					{
						group.Documentation = xpdlArtifact.Documentation.Value;
					}
					group.GraphicalProperties = this._elementGraphicsInfoAdapter.Load(group.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, group.DefaultGraphicalProperties, true);
					groups.Add(group);
				}
			}
			return groups;
		}

		private BPMNArtifact Load(XPDL22.Artifact xpdlArtifact)
		{
			BPMNArtifact bpmnArtifact = null;

			// The product-specific flag takes precedence: when it is set, the standard
			// ArtifactType is ignored and only the product-specific type is read.
			if (xpdlArtifact.PrireNorArtifactTypeSpecified)
			{
				bpmnArtifact = LoadPrirenorArtifact(xpdlArtifact);
			}
			else
			{
				bpmnArtifact = LoadArtifact(xpdlArtifact);
			}
			// Documentation is copied only onto an artifact that was actually created.
			if (bpmnArtifact != null
				&& xpdlArtifact.Documentation != null)
			{
				bpmnArtifact.Documentation = xpdlArtifact.Documentation.Value;
			}
			return bpmnArtifact;
		}

		private BPMNAssociation LoadAssociation(BusinessEntities.XPDL22.Association association)
		{
			var bpmnAssociation = new BPMNAssociation();
			bpmnAssociation.Id = this._elementIdAdapter.GetId(association.Id);
			bpmnAssociation.DisplayName = association.Name;
			// Null or empty ends stay unset; the qualified names hold the raw id strings that
			// Persist wrote from Id.ToString().
			if (!String.IsNullOrEmpty(association.Source))
			{
				bpmnAssociation.SourceRef = new System.Xml.XmlQualifiedName(association.Source);
			}
			if (!String.IsNullOrEmpty(association.Target))
			{
				bpmnAssociation.TargetRef = new System.Xml.XmlQualifiedName(association.Target);
			}
			this._connectingObjectGraphicInfoAdapter.Load(bpmnAssociation, association.ConnectorGraphicsInfos);
			return bpmnAssociation;
		}

		/// <summary>
		/// Only text annotations are rebuilt from the standard type; any other value, such as
		/// Group, returns null.
		/// </summary>
		private BPMNArtifact LoadArtifact(XPDL22.Artifact xpdlArtifact)
		{
			BPMNArtifact bpmnArtifact = null;
			ArtifactArtifactType artifactType = xpdlArtifact.ArtifactType;
			switch (artifactType)
			{
				case ArtifactArtifactType.TextAnnotation:
					var textAnnotation = new TextAnnotation();
					textAnnotation.Id = this._elementIdAdapter.GetId(xpdlArtifact.Id);
					textAnnotation.Text.Content = xpdlArtifact.TextAnnotation;
					this._elementGraphicsInfoAdapter.Load(textAnnotation.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, textAnnotation.DefaultGraphicalProperties, false);
					bpmnArtifact = textAnnotation;
					break;
				default:
					break;
			}
			return bpmnArtifact;
		}

		private BPMNArtifact LoadPrirenorArtifact(XPDL22.Artifact xpdlArtifact)
		{
			BPMNArtifact bpmnArtifact = null;
			switch (xpdlArtifact.PrireNorArtifactType)
			{
				case PrireNorArtifactType.Image:
					var image = new ImageArtifact();
					image.Id = this._elementIdAdapter.GetId(xpdlArtifact.Id);
					image.DisplayName = xpdlArtifact.Name;
					this._elementGraphicsInfoAdapter.Load(image.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, image.DefaultGraphicalProperties, false);
					bpmnArtifact = image;
					break;
				case PrireNorArtifactType.Header:
					var header = new HeaderArtifact();
					header.Id = this._elementIdAdapter.GetId(xpdlArtifact.Id);
					this._elementGraphicsInfoAdapter.Load(header.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, header.DefaultGraphicalProperties, false);
					bpmnArtifact = header;
					break;
				case PrireNorArtifactType.FormattedText:
					var formattedText = new FormattedTextArtifact();
					formattedText.Id = this._elementIdAdapter.GetId(xpdlArtifact.Id);
					formattedText.Text = xpdlArtifact.TextAnnotation;
					this._elementGraphicsInfoAdapter.Load(formattedText.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, formattedText.DefaultGraphicalProperties, false);
					bpmnArtifact = formattedText;
					break;
				case PrireNorArtifactType.Custom:
					// new Guid throws FormatException if the stored id is not a valid GUID string.
					// When the lookup gives null, the artifact is dropped and null is returned.
					var artifactType = this._customArtifactTypes.Types[new Guid(xpdlArtifact.CustomArtifactTypeId)];
					if (artifactType != null)
					{
						var artifact = new CustomArtifact();
						artifact.Id = this._elementIdAdapter.GetId(xpdlArtifact.Id);
						artifact.CustomArtifactTypeId = artifactType.Id;
						artifact.CustomArtifactType = artifactType;
						artifact.DisplayName = xpdlArtifact.Name;
						this._elementGraphicsInfoAdapter.Load(artifact.GraphicalProperties, xpdlArtifact.NodeGraphicsInfos, artifact.DefaultGraphicalProperties, false);
						bpmnArtifact = artifact;
					}
					break;
				default:
					break;
			}
			return bpmnArtifact;
		}

		/// <summary>
		/// Resolves each association's stored references by comparing each element's Id.ToString()
		/// with the reference name. List.Find returns the first match, or null when nothing
		/// matches, so an unknown id sets that end to null. For example, a SourceRef named "7"
		/// links to the element whose Id prints as "7". The foreach casts each found element to
		/// BPMNAssociation.
		/// </summary>
		public void SetAssociationSourceAndTarget(List<GraphicalElementBase> graphicalElements)
		{
			var associations = graphicalElements.FindAll(graphicalElement => graphicalElement.ElementType == BPMN20.ElementType.Association);

			foreach (BPMNAssociation association in associations)
			{
				if (association.SourceRef != null && !String.IsNullOrEmpty(association.SourceRef.Name))
				{
					association.Source = graphicalElements.Find(source => source.Id.ToString().CompareTo(association.SourceRef.Name) == 0);
				}
				if (association.TargetRef != null && !String.IsNullOrEmpty(association.TargetRef.Name))
				{
					association.Target = graphicalElements.Find(target => target.Id.ToString().CompareTo(association.TargetRef.Name) == 0);
				}
			}
		}
	}
}
