/*
 * Maps lists of artifacts between BPMN 2.0 and BPMN 1.2 models one element at a time, handing each
 * element to the injected graphical-element mapper. ConvertAll maps one to one, so the result
 * keeps the input's order and count.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.Common;
using A4 = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using A3 = PrireNor.PM.BusinessEntities.BPMN.Artifact;
using G4 = PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase;
using G3 = PrireNor.PM.BusinessEntities.BPMN.GraphicalElement;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
	[DefaultInterfaceImplementation]
	internal class ArtifactsMapper : IArtifactsMapper
	{
		/// <summary>
		/// The per-element mapper used by both directions. Each method here only walks the list and
		/// delegates to it.
		/// </summary>
		readonly IGraphicalElementMapper _graphicalElementMapper;

		public ArtifactsMapper(IGraphicalElementMapper graphicalElementMapper)
		{
			_graphicalElementMapper = graphicalElementMapper;
		}

		#region IArtifactsMapper Members

		public List<G3> ToBpmn12(ElementCollection<A4> bpmn20GraphicalElements)
		{
			if (bpmn20GraphicalElements == null)
				throw new ArgumentNullException("bpmn20GraphicalElements");

			// The collection is cast to a List of BPMN 2.0 Artifact before ConvertAll is called.
			// Each result is typed only as a BPMN 1.2 graphical element.
			List<G3> result = ((List<PrireNor.PM.BusinessEntities.BPMN20.Artifact>)bpmn20GraphicalElements).ConvertAll<G3>(
				bpmn20GraphicalElement => _graphicalElementMapper.ToBpmn12(bpmn20GraphicalElement));
			return result;
		}

		public ElementCollection<A4> ToBpmn20(List<A3> bpmn12GraphicalElements)
		{
			if (bpmn12GraphicalElements == null)
				throw new ArgumentNullException("bpmn12GraphicalElements");

            // Every BPMN 2.0 element the graphical-element mapper returns is cast to Artifact, so
            // this relies on that mapper producing an Artifact for each BPMN 1.2 input.
            ElementCollection<A4> result =
				new ElementCollection<PrireNor.PM.BusinessEntities.BPMN20.Artifact>(
					bpmn12GraphicalElements.ConvertAll(bpmn12GraphicalElement =>
					UtilCommon.CastTo<A4>(_graphicalElementMapper.ToBpmn20(bpmn12GraphicalElement))));

			return result;
		}

		#endregion
	}
}
