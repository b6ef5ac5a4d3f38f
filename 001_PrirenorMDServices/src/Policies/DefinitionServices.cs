/*
 * Normalizes a definition's constant value into a fixed text form before the catalog base class
 * stores it. Add and Update run SetConstantValue first. It applies a tagged decimal encoding for
 * numeric-like expression types and a fixed timestamp pattern for date types, and leaves other
 * types as their string text. The public static serializers can also be called on their own.
 * Override checks read the object's flag, and resets go through the injected override helper,
 * which receives this service.
 */
using System;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

using Prirenor.MD.Services.Policies.OverrideServices;

namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Service class for load, find data about definition
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class DefinitionServices : ServiceBase<Definition>, IDefinitionServices
    {

        /// <summary>
        /// Markers of the normalized decimal form, as in int:3,dec:25; a string already holding
        /// both markers is passed through unchanged.
        /// </summary>
        const string INT_TAG = "int:";
        const string DEC_TAG = ",dec:";

        /// <summary>
        /// Year, month, day, 24-hour hour, minute and second, separated by a literal '#', which is
        /// not a date format specifier.
        /// </summary>
        const string DATETIME_FORMAT = "yyyy#MM#dd#HH#mm#ss";
        // Variables
        private IDefinitionOverrideHelper _definitionOverrideHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionServices" /> class.
        /// </summary>
        /// <param name="catalogService">The catalog services.</param>
        /// <param name="definitionOverrideHelper">The definition override helper.</param>
        public DefinitionServices(ICatalogServices catalogService, IDefinitionOverrideHelper definitionOverrideHelper)
            : base(catalogService)
        {
            _definitionOverrideHelper = definitionOverrideHelper;
        }

        #region ICatalogable Members

        /// <summary>
        /// Adds the specified OBJ.
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        public new void Add(Definition obj)
        {
            // Add and Update hide the base methods with new rather than overriding them, so
            // normalization only runs when the call is made through a DefinitionServices
            // reference.
            SetConstantValue(obj);
            base.Add(obj);
        }

        /// <summary>
        /// Updates the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public new void Update(Definition obj)
        {
            SetConstantValue(obj);
            base.Update(obj);            
        }

        #endregion ICatalogable Members

        /// <summary>
        /// Checks the current object has override
        /// </summary>
        /// <param name="obj">Object to verify</param>
        /// <returns></returns>
        public bool HasOverride(Definition obj)
        {
            return obj.HasOverride;
        }

        /// <summary>
        /// Resets the override.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public bool ResetOverride(Guid id)
        {
            return _definitionOverrideHelper.ResetOverrideObject(this, id);
        }

        /// <summary>
        /// A null constant becomes an empty string, and non-empty values of other expression types
        /// are stored as their ToString text, so ConstantValue always leaves here as a string.
        /// </summary>
        private static void SetConstantValue(Definition obj)
        {
            string sValue = obj.ConstantValue == null ? "" : obj.ConstantValue.ToString();

            if (sValue.Length > 0)
            {
                if (obj.ExpressionDataType == EDataType.Int 
                    || obj.ExpressionDataType == EDataType.Numeric
                    || obj.ExpressionDataType == EDataType.TimeSpan
                    || obj.ExpressionDataType == EDataType.Money)
                {
                    // Decimal values are saved in a 'normarized' form
                     sValue = serializeDecimalValue(sValue);
                }
                else if (obj.ExpressionDataType == EDataType.DateTime
                         || obj.ExpressionDataType == EDataType.SmallDateTime)
                 {
                     sValue = serializeDateTimeValue(sValue);
                 }
            }

            obj.ConstantValue = sValue;
        }

        public static string serializeDecimalValue(string sValue) 
        {
            if (sValue == null || sValue.Length == 0)
            {
                return INT_TAG + "0" + DEC_TAG + "0";
            }
            else
            {
                if (sValue.Contains(INT_TAG) && sValue.Contains(DEC_TAG))
                {
                    // double format.  Do nothing
                    return sValue;
                }
                else
                {

                    string commaCode = ",";
                    string dotCode = ".";

                    sValue = sValue.Replace(commaCode, Convert.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator));
                    sValue = sValue.Replace(dotCode, Convert.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator));

                    // Every comma and dot has just become the UI culture's decimal separator, so
                    // '3,25' and '3.25' both parse as 3.25; a value with more than one mark throws
                    // FormatException here.
                    double dVal = Convert.ToDouble(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture);

                    bool isMinus = dVal < 0;

                    double int_Part = Math.Floor(Math.Abs(dVal));
                    double dec_Part = Math.Abs(dVal) - Math.Floor(Math.Abs(dVal));

                    // Counts the characters from the separator to the end, one more than the
                    // digits typed; with no separator IndexOf gives -1 and the count is length
                    // plus one. The rounding caps it at 15 places to remove floating-point noise
                    // left by the subtraction.
                    int iDec = sValue.Length - sValue.IndexOf(System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
                    dec_Part = Math.Round(dec_Part, iDec > 15 ? 15 : iDec);

                    if (isMinus)
                    {
                        int_Part = -1 * int_Part;
                    }

                    // Keeps the sign when the integer part is zero: for -0.5, int_Part is 0 and
                    // dec_Part is 0.5, giving int:-0,dec:5.
                    string sIntPart = isMinus && int_Part == 0 ? "-0" : int_Part.ToString();

                    if (dec_Part == 0)
                    {
                        return INT_TAG + sIntPart + DEC_TAG + "0";
                    }
                    else
                    {
                        // Formats the fraction with invariant culture as 0.xxx and drops the
                        // leading '0.'; for 3.25 the fraction 0.25 gives int:3,dec:25, while 42
                        // takes the branch above and gives int:42,dec:0.
                        return INT_TAG + sIntPart + DEC_TAG + dec_Part.ToString("0.###############", System.Globalization.CultureInfo.InvariantCulture).Substring(2);
                    }
                }
            }

        }

        public static string serializeDateTimeValue(DateTime dtValue) 
        {
            return dtValue.ToString(DATETIME_FORMAT);
        }

        /// <summary>
        /// Tries the UI culture first, then falls back to Convert's current-culture parse; if both
        /// fail, the second exception reaches the caller.
        /// </summary>
        public static string serializeDateTimeValue(string sValue) 
        {
            try
            {
                return serializeDateTimeValue(Convert.ToDateTime(sValue, System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            catch (Exception)
            {
                return serializeDateTimeValue(Convert.ToDateTime(sValue));
            }
        }
    }
}
