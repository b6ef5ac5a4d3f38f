/*
 * Declares moving data between a scope and XSD-shaped content. Three ExtractByXsd overloads return
 * a string and take the schema as an XmlDocument or a string, one also choosing byte handling of
 * booleans. Two void StoreByXsd overloads take either an XmlDocument of data or a string.
 */
using System;
using System.Xml;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.MappingComponent.DataSources
{
    public interface IDataSource
    {
        string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, XmlDocument xsd);
        string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xsd);
        string ExtractByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xsd, bool handleBooleanAsByte);
        void StoreByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, XmlDocument xmlData);
        void StoreByXsd(IScopeable scope, string contextXpath, Guid appEntityGuid, string xsd);
    }
}
