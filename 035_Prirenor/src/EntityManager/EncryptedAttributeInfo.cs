/*
 * Declares a small value struct that describes an attribute by integer Id, Source string and
 * EDataType. As a struct it is copied on assignment, and a default instance has Id 0, a null
 * Source and EDataType value 0.
 */
using System;
using System.Xml.Serialization;
using Prirenor.Injection;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entities.I18N;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.EntityManager.PAL;
using PrireNor.Util;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Trace;
using Castle.DynamicProxy.Generators;
using System.ComponentModel.DataAnnotations;
using PrireNor.Resources;
using LanguageExt;
using static LanguageExt.Prelude;
using PrireNor.Cache;

namespace PrireNor.EntityManager
{
    using Prirenor.BusinessEntities.Entities;
    using PrireNor.Configuration;
    using Prirenor.DA;
    using DataQuery;
    using Prirenor.DA.Defs;
    using Prirenor.EntityManager.DA;
    using PrireNor.EntityManager.DA.EntityDACache;


    internal struct EncryptedAttributeInfo
    {
        public int Id;
        public string Source;
        public EDataType Type;
    }
}
