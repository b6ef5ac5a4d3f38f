using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.SharedMD;
using PrireNor.Log.Attributes;
using PrireNor.Util;
using Prirenor.DataServices.QueryEngine;
using Prirenor.Configuration;
using Prirenor.Configuration.ConfigurationManager.DA.Connectivity;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.EntityManager.Entity.Tasks;
using Prirenor.Expression.Variables;
using Prirenor.Injection;
using Prirenor.MD.BusinessLogic.Definitions;
using System;
using Prirenor.Interfaces.Entities;
using Prirenor.Util.Performance.Loggers;
using Prirenor.Util.Performance;
using Prirenor.Commons.Collections.Extensions;

namespace PrireNor.EntityManager.DA
{
    using Prirenor.DataServices.QueryEngine.Operations.Predicates;

    /// <summary>
    /// Disabled-flag column, its value, and whether it must be written.
    /// </summary>
    internal struct DisabledColumnInfo
    {
        public string ColumnName;
        public bool Value;
        public bool UpdateValue;
    }

    /// <summary>
    /// Instance cache timestamp column, its value, and whether it must be written.
    /// </summary>
    internal struct InstanceCacheColumnInfo
    {
        public string ColumnName;
        public DateTime Value;
        public bool UpdateValue;
    }
}
