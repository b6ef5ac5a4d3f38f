/*
 * Helpers that test Enum arrays for a member by name, by string, or by value equality, plus a
 * name-to-string comparison.
 */
using System;
namespace PrireNor.Commons.EnumExtensions
{
    public static class EnumExtension
    {
        /// <summary>
        /// Compares names only, so members of different enum types with the same name match, such
        /// as ColorA.Red and ColorB.Red.
        /// </summary>
        public static bool ContainsEnumName(this Enum[] arrayEnum, Enum value)
        {
            foreach (Enum item in arrayEnum)
            {
                if (item.ToString().Equals(value.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsStringName(this Enum[] arrayEnum, string value)
        {
            foreach (Enum item in arrayEnum)
            {
                if (item.EqualsToString(value))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsEnumValue(this Enum[] arrayEnum, Enum value)
        {
            foreach (Enum item in arrayEnum)
            {
                // Enum.Equals needs both the same type and the same value, so members of two enum
                // types that share a number do not match.
                if (item.Equals(value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive. A null string gives false, while a null
        /// enumValue throws.
        /// </summary>
        public static bool EqualsToString(this Enum enumValue, string value)
        {
            return enumValue.ToString().Equals(value);
        }
    }
}
