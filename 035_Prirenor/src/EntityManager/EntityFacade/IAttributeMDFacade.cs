/*
 * Defines attribute metadata calls: listing an entity's business attributes or all its attributes
 * by entity id, deleting one by entity name and attribute id, and fetching one by Guid.
 */
using System;
using System.Collections.Generic;

using PrireNor.EntityManager.SharedMD;
using PrireNor.EntityManager.MD;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.DA.Defs;
using PrireNor.Configuration;

namespace PrireNor.EntityManager.EntityFacade
{
    public interface IAttributeMDFacade
    {
        List<Attribute> GetBusinessAttributes(int idEnt);
        List<Attribute> GetAllAttributes(int idEnt);
        bool DeleteAttribute(string entityName, int idAttrib);
        CAttributeMD GetAttributeMD(Guid guidAttrib);
    }
}
