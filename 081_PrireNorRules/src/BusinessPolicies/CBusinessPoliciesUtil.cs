/*
 * Converts a vocabulary entry into a value whose runtime type matches its declared data type. The
 * raw value is first reduced to something convertible: an entity becomes its id, and an image list
 * becomes an upload record id, or 0 when the list is empty. A switch on DataType then applies one
 * Convert call; types the switch does not list yield null.
 */
using System;
using System.Linq;
using System.Collections;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.EntityManager.Entities;

namespace PrireNor.Rules.BusinessPolicies
{
    /// <summary>
    /// Offers some utilities to Business Policies CWrappers
    /// </summary>
    public class CBusinessPoliciesUtil
    {
        /// <summary>
        /// Returns the typed value of given data contained in the VocabularyData object passed as parameter
        /// </summary>
        /// <param name="data">VocabularyData object</param>
        /// <returns>data object con typed value of data</returns>
        public static object getTypedValue(VocabularyData data)
        {
            object tdata = null;
            // vData starts as the raw value and may be replaced by the normalising steps below,
            // while data.Value keeps the original.
            object vData = data.Value;

            if (data.Value == null)
                return null;

            if (data.Value is BaseEntity)
            {
                // Conversions below then act on the entity's id rather than on the entity object.
                vData = ((BaseEntity)data.Value).getId();
            }

            if (data.Value is ArrayList && data.DataType == EDataType.Image)
            {
                var arrayList = data.Value as ArrayList;
                if (arrayList.Count==0)
                {
                    // An empty image list becomes 0, which the Image case converts to the int 0.
                    vData = 0;
                }
                else
                {
                    // Each match overwrites vData, so the last FileUploadRecord's id wins; items
                    // of other types are skipped, and with no match vData stays the list itself.
                    foreach (FileUploadRecord fileUploadRecord in arrayList.OfType<FileUploadRecord>())
                        vData = fileUploadRecord.id.ToString();
                }
            }

            // A DataType with no case here leaves tdata null, so the caller gets null for it.
            switch (data.DataType)
            {
                case EDataType.Boolean:
                    if (data.Value != null)
                        tdata = Convert.ToBoolean(vData);
                    break;

                case EDataType.Money:
                case EDataType.Float:
                case EDataType.Decimal:
                case EDataType.Numeric:
                    if (data.Value != null)
                        tdata = Convert.ToDouble(vData);
                    break;

                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    if (data.Value != null)
                        tdata = Convert.ToDateTime(vData);
                    break;

                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.Image:
                    if (data.Value != null)
                    {
                        try
                        {
                            // Values beyond the int range fall back to double, for example
                            // "3000000000" overflows Int32 and becomes 3000000000.0.
                            tdata = Convert.ToInt32(vData);
                        }
                        catch (OverflowException)
                        {
                            tdata = Convert.ToDouble(vData);
                        }
                    }
                    break;

                // Int and BigInt both produce a long, never an int.
                case EDataType.BigInt:
                case EDataType.Int:
                    if (data.Value != null)
                        tdata = Convert.ToInt64(vData);

                    break;

                // Text types get no conversion; if the value was an entity, its id is returned as
                // is.
                case EDataType.Char:
                case EDataType.NText:
                case EDataType.Text:
                case EDataType.NVarChar:
                case EDataType.VarChar:
                case EDataType.NChar:
                    if (data.Value != null)
                        tdata = vData;
                    break;
            }

            return tdata;
        }
    }
}
