using System;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Converion utility to new types
    /// </summary>
    public class ConvertUtil
    {
        /// <summary>
        /// Convert an enum type to integer type.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static int parseInt(Enum e)
        {
            // Throws OverflowException for enum values that do not fit an int.
            return Convert.ToInt32(e);
        }

        /// <summary>
        /// Converts the specified value to the specified enum type.
        /// </summary>
        /// <param name="val">The val.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static object parseEnum(int val, Type type)
        {
            // Converts to the enum's underlying type; an int that does not fit that type makes
            // ChangeType throw before the check.
            object conv = Convert.ChangeType(val, System.Enum.GetUnderlyingType(type));

            // IsDefined is given the converted value;
            // values that are not defined give null.
            if (!System.Enum.IsDefined(type, conv)) return null;

            return Enum.ToObject(type, conv);
        }
    }
}
