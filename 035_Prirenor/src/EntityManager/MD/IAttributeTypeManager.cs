/*
 * Resolves attribute type metadata through three overloads, keyed by attribute type, by data type,
 * or by a form render type.
 */
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DA.Defs;
using PrireNor.Configuration;
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
	public interface IAttributeTypeManager
	{
	    IAttributeTypeMD GetAttributeType(EAttributeType attrType);
	    IAttributeTypeMD GetAttributeType(EDataType dataType);
        IAttributeTypeMD GetAttributeTypeFromRenderType(RenderType renderType);
    }
}
