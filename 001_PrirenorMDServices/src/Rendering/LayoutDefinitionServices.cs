/*
 * Serves every stored layout definition as one JSON document: GetLayouts loads the definitions
 * through the inherited GetAll and joins their texts into a "layouts" array.
 */
using System.Collections.Generic;
using System.Text;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Rendering
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LayoutDefinitionServices : ServiceBase<LayoutDefinition>, ILayoutDefinitionServices
    {
        public LayoutDefinitionServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {
        }

        public string GetLayouts()
        {

            StringBuilder sb = new StringBuilder();
            List<LayoutDefinition> layouts = GetAll();

            // With no layouts the result is an empty string, not an empty array. Three layouts
            // give def0, ",", def1, ",", def2 on separate lines inside the brackets.
            if (layouts.Count > 0)
            {
                sb.AppendLine("{\"layouts\": [");
                for (int i = 0; i < layouts.Count - 1; i++)
                {
                    sb.AppendLine(layouts[i].Definition);
                    sb.AppendLine(",");
                }
                //El ast elemento no lleva coma
                sb.AppendLine(layouts[layouts.Count - 1].Definition);
                sb.AppendLine("]}");
            }

            return sb.ToString();
        }
    }
}
