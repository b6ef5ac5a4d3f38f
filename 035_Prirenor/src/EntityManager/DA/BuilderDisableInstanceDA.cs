/*
 * Declares two small value structs, each holding a column name, a value and an UpdateValue flag:
 * one for a bool, one for a DateTime. IEntityDAFacade's add and update calls take both.
 */
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.SharedMD;
using PrireNor.Util;
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using System;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager.DA
{

    internal struct DisabledColumnInfo
    {
        public string ColumnName;
        public bool Value;
        public bool UpdateValue;
    }

    internal struct InstanceCacheColumnInfo
    {
        public string ColumnName;
        public DateTime Value;
        public bool UpdateValue;
    }
}
