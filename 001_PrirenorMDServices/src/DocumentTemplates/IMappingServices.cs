/*
 * Mapping services contract that adds no members to ICrudServices<Mapping>.
 */
using Prirenor.MD.BusinessEntities.DocumentTemplates;

namespace Prirenor.MD.Services.DocumentTemplates
{
    public interface IMappingServices : ICrudServices<Mapping>
    {
    }
}
