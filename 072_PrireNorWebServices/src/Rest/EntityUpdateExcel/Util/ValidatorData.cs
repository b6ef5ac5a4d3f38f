using System;
using System.Globalization;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Util
{
    /// <summary>
    /// Validator of datas.
    /// </summary>
    internal static class ValidatorData
    {
        /// <summary>
        /// Extends the check <see cref="null"/>.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>true when object is not null, false in contrary.</returns>
        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        /// <summary>
        /// Extends the check <see cref="null"/>.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is null, false in contrary.
        /// </returns>
        public static bool IsNull(this object value)
        {
            return !value.IsNotNull();
        }

        /// <summary>
        /// Extends the check <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="DateTime"/> and can be parsed.
        /// </returns>
        public static bool IsDate(this object value)
        {
            // With no culture given, parsing uses the invariant culture, so culture-specific date
            // text can fail here.
            return value.IsDate(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Extends the check <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <param name="info">The information of parsing.</param>
        /// <returns>
        /// True when object is <see cref="DateTime"/> and can be parsed.
        /// </returns>
        public static bool IsDate(this object value, CultureInfo info)
        {
            // A null culture falls back to invariant.
            return value.IsDate(info ?? CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        /// <summary>
        /// Extends the check <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <param name="info">The information of parsing.</param>
        /// <param name="styles">The styles of datetime.</param>
        /// <returns>
        /// True when object is <see cref="DateTime"/> and can be parsed.
        /// </returns>
        public static bool IsDate(this object value, CultureInfo info, DateTimeStyles styles)
        {
            // Any object is accepted, and its ToString text is parsed. Null is never a date.
            if (value.IsNotNull())
            {
                if (DateTime.TryParse(value.ToString(), info, styles, out var dateValue))
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Extends the check with any type.
        /// </summary>
        /// <typeparam name="T">The type convert check.</typeparam>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="T"/> and can be checked.
        /// </returns>
        public static bool Is<T>(this object value)
        {
            if(value == null)
            {
                return false;
            }

            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));

            try
            {
                // For value types, the converted result is boxed and never null, so success alone
                // makes this true.
                return (T)converter.ConvertFromString(value.ToString()) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="string"/> and can be checked.
        /// </returns>
        public static bool IsString(this object value) 
        {
            // Every non-null value converts to string, so this is only a non-null check.
            return value.Is<string>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="int"/>, and can be checked.
        /// </returns>
        public static bool IsInt(this object value)
        {
            // Text such as "1.5" or a number beyond the int range fails conversion and gives
            // false.
            return value.Is<int>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="short"/>, and can be checked.
        /// </returns>
        public static bool IsShort(this object value)
        {
            return value.Is<short>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="long"/>, and can be checked.
        /// </returns>
        public static bool IsLong(this object value)
        {
            return value.Is<long>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="double"/>, and can be checked.
        /// </returns>
        public static bool IsDouble(this object value)
        {
            return value.Is<double>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="decimal"/>, and can be checked.
        /// </returns>
        public static bool IsDecimal(this object value)
        {
            return value.Is<decimal>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="bool"/>, and can be checked.
        /// </returns>
        public static bool IsBool(this object value)
        {
            return value.Is<bool>();
        }

        /// <summary>
        /// Extends the check.
        /// </summary>
        /// <param name="value">The value object to extends.</param>
        /// <returns>
        /// True when object is <see cref="long"/> or <see cref="decimal"/> or <see cref="double"/>, and can be checked.
        /// </returns>
        public static bool IsNumber(this object value)
        {
            // Checks long first, then double and decimal. Any text that double accepts is reported
            // as a number.
            return value.IsLong() || value.IsDouble() || value.IsDecimal() || value.IsDouble();
        }
    }
}
