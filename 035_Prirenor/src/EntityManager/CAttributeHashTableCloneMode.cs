/*
 * Declares a two-valued, int-backed choice between Id and Name.
 */
using System.Security.Cryptography;
using System.Web;
using System.Xml.XPath;
using PrireNor.EntityManager.DA.CentityDAService;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.MD;
using PrireNor.EntityManager.SharedMD;
using PrireNor.Util;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Settings;
using  Prirenor.EntityManager.DA;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Members take implicit values Id = 0 and Name = 1, so reordering them changes any stored or
    /// compared integer.
    /// </summary>
    public enum CAttributeHashTableCloneMode : int { Id, Name };
}
