/*
 * Fills a functional area row from a lane catalog and its JSON. It makes sure the row has a guid
 * and derives its id from that guid. It copies the name, display name and description, and
 * shortens a long description to plain text. It resets the Y position and sets the deploy state.
 * If no row is passed in, a new one is created and returned.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.FlowElement;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Lane
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LaneCatalogToFunctionalAreaMapper : ILaneCatalogToFunctionalAreaMapper
    {
        private readonly IRelationGuidId _relationGuidId;
        private readonly IHtmlParser _htmlParser;

        public LaneCatalogToFunctionalAreaMapper(
            IRelationGuidId relationGuidId, IHtmlParser htmlParser)
        {
            _relationGuidId = relationGuidId;
            _htmlParser = htmlParser;
        }

        public FunctionalAreaRelational BuildLaneCatalogObjectToFunctionalAreaRelational(FunctionalAreaRelational relationalObject, LaneCatalog laneCatalog, IJsonObject laneJsonObject)
        {
            var functionalAreaRelational = relationalObject ?? new FunctionalAreaRelational();
            // An existing guid is kept, so mapping the same area again gives the same id.
            if (functionalAreaRelational.guidFunctionalArea == Guid.Empty)
            {
                functionalAreaRelational.guidFunctionalArea = Guid.NewGuid();
            }

            functionalAreaRelational.idFunctionalArea =
                _relationGuidId.GetId(functionalAreaRelational.guidFunctionalArea, TableType.FunctionalArea);
            functionalAreaRelational.faName = laneCatalog.CatalogName;
            functionalAreaRelational.faDisplayName = laneJsonObject.GetPropertyValue<string>("displayName");
            functionalAreaRelational.faDescription = laneJsonObject.GetPropertyValue<string>("description");
            // Only descriptions over 4000 characters are stripped of HTML. A 5000-character
            // description whose plain text is 3500 stays whole, while plain text of 4500 is cut to
            // 3999 characters.
            if (functionalAreaRelational.faDescription != null && functionalAreaRelational.faDescription.Length > 4000)
            {
                var plainText = _htmlParser.GetPlainText(functionalAreaRelational.faDescription);
                functionalAreaRelational.faDescription = plainText.Length > 4000 ? plainText.Substring(0, 3999) : plainText;
            }

            functionalAreaRelational.DiagramYPos = 0;
            // A null MetadataState is stored as 0.
            functionalAreaRelational.dplyFunctionalArea = laneCatalog.MetadataState ?? 0;
            return functionalAreaRelational;
        }
    }
}
