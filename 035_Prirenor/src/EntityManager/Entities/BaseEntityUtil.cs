/*
 * Helpers for entity lists and attribute values: sortList orders a list of entities with a
 * BaseEntityComparer built from comparer units, and ConvertByAttributeType turns a raw value into
 * the CLR type that goes with an attribute kind.
 */
namespace PrireNor.EntityManager.Entities;

using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.DA.Defs.OracleSpecific;

/// <summary>
/// Utilities for BaseEntity
/// </summary>
public class BaseEntityUtil
{
    /// <summary>
    /// Sort a list of Base Entities based on a list of compare Units</summary>
    /// <param name="list">
    /// List of base entities to sort
    /// </param>
    /// <param name="compUnits">
    /// List of comparison units
    /// </param>
    /// <returns>
    /// An ordered list of base entities
    /// </returns>
    public static ArrayList sortList(ArrayList list, ArrayList compUnits)
    {
        // Every element must be an IBaseEntity and every unit a BaseEntityComparerUnit, or the
        // casts in these loops throw InvalidCastException. Copying into typed lists lets the
        // generic comparer be used.
        var l = new List<IBaseEntity>(list.Count);
        foreach (IBaseEntity ent in list)
        {
            l.Add(ent);
        }
        var comps = new List<BaseEntityComparerUnit>(compUnits.Count);
        for (int i = 0; i < compUnits.Count; i++)
        {
            comps.Add((BaseEntityComparerUnit)compUnits[i]);
        }
        var comp = new BaseEntityComparer(comps);
        // The order comes from the comparer units in list order. List.Sort is not stable, so
        // entities the comparer treats as equal may change their relative order.
        l.Sort(comp);
        // The result is a new ArrayList. The caller's list is only read and keeps its order.
        var res = new ArrayList(l.Count);
        foreach (IBaseEntity ent in l)
        {
            res.Add(ent);
        }
        return res;
    }

    /// <summary>
    /// Maps each attribute kind, plain or calculated, to one target type. For example, an InputType
    /// value of "12" becomes short 12, a ListType value becomes int and an EntityType value becomes
    /// long. Values outside the target range make Convert throw OverflowException.
    /// </summary>
    public static object ConvertByAttributeType(object value, EAttributeType type)
    {
        switch (type)
        {
            case EAttributeType.BooleanType:
            case EAttributeType.BooleanCalculatedType:
                // Convert.ToBoolean accepts true/false strings and numbers, where any non-zero
                // number gives true. A null value gives false.
                return System.Convert.ToBoolean(value);
            case EAttributeType.InputType:
            case EAttributeType.MultiInputType:
            case EAttributeType.InputCalculatedType:
            case EAttributeType.MultiInputCalculatedType:
                return System.Convert.ToInt16(value);
            case EAttributeType.ListType:
            case EAttributeType.ListCalculatedType:
                return System.Convert.ToInt32(value);
            case EAttributeType.EntityType:
            case EAttributeType.EntityCalculatedType:
                return System.Convert.ToInt64(value);
            case EAttributeType.DoubleType:
                // DoubleType is parsed from the value's text by OracleNumberConverter, not by
                // Convert, so a null value fails at ToString.
                return OracleNumberConverter.FromString(value.ToString());

            case EAttributeType.CurrencyType:
            case EAttributeType.DecimalType:
            case EAttributeType.NumericType:
            case EAttributeType.CurrencyCalculatedType:
            case EAttributeType.DecimalCalculatedType:
            case EAttributeType.NumericCalculatedType:
                return System.Convert.ToDecimal(value);

            case EAttributeType.LongType:
            case EAttributeType.LongCalculatedType:
            case EAttributeType.FloatType:
            case EAttributeType.FloatCalculatedType:

                return System.Convert.ToDouble(value);

            case EAttributeType.DateTimeType:
            case EAttributeType.DateType:
            case EAttributeType.DateTimeCalculatedType:
            case EAttributeType.DateCalculatedType:
                return System.Convert.ToDateTime(value);
            default:
                // Kinds not listed here, text kinds included, return the value unchanged.
                return value;
        }
    }
}
