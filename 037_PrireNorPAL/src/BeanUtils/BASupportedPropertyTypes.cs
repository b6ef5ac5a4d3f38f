/*
 * Translates data-layer EDataType values into .NET types and type names. A static constructor
 * fills one immutable LanguageExt map before first use. TypeFromEDataType reports the lookup as
 * Either: an error message on the left, or an optional type on the right. TypeStringFromEDataType
 * turns that result into an optional full type name, and throws when the type is not supported.
 */
using System;
using Prirenor.DA.Defs;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.PAL.BeanUtils
{
    /// <summary>
    /// This class define the supported types for the examples project
    /// </summary>			
    public class BASupportedPropertyTypes
    {
        private static Map<EDataType, Type> types;

        /// <summary>
        /// Constructor by default
        /// </summary>
        private BASupportedPropertyTypes()
        {
        }

        static BASupportedPropertyTypes()
        {
            initializeTypes();
        }

        /// <summary>
        /// Responsable for initialize supported types
        /// </summary>
        private static void initializeTypes()
        {
            // Several data types share a .NET type: Numeric and Real both map to double; VarChar,
            // Text, NVarChar and Object map to string; Image, VarBinary and Binary map to byte[].
            // Char and NChar map to char.
            types =  
                Map(
                    Tuple(EDataType.BigInt,typeof(long)),
                    Tuple(EDataType.Int, typeof(int)),
                    Tuple(EDataType.SmallInt, typeof(short)),
                    Tuple(EDataType.TinyInt, typeof(byte)),
                    Tuple(EDataType.Boolean, typeof(bool)),
                    Tuple(EDataType.Decimal, typeof(decimal)),
                    Tuple(EDataType.Numeric, typeof(double)),
                    Tuple(EDataType.Real, typeof(double)),
                    // Prirenor.DA.Defs.EDataType has no BigNumber member: Tuple(EDataType.BigNumber , typeof(float)),
                    Tuple(EDataType.Float, typeof(float)),
                    Tuple(EDataType.DateTime, typeof(System.DateTime)),
                    Tuple(EDataType.SmallDateTime, typeof(System.DateTime)),
                    Tuple(EDataType.Char, typeof(char)),
                    Tuple(EDataType.VarChar, typeof(string)),
                    Tuple(EDataType.Text, typeof(string)),
                    Tuple(EDataType.Image, typeof(byte[])),
                    Tuple(EDataType.VarBinary, typeof(byte[])),
                    Tuple(EDataType.Binary, typeof(byte[])),
                    Tuple(EDataType.Guid, typeof(System.Guid)),
                    Tuple(EDataType.NChar, typeof(char)),
                    Tuple(EDataType.NVarChar, typeof(string)),
                    // Prirenor.DA.Defs.EDataType has no Enumerator member: Tuple(EDataType.Enumerator, typeof(long)),
                    Tuple(EDataType.Object, typeof(string))
                );

        }

        public static Option<string> TypeStringFromEDataType(EDataType dtype)
        {
            // Example: Int gives Some("System.Int32") and None gives an empty Option. A type
            // missing from the map reaches the Left branch and throws an Exception with the
            // message "Unsupported data type" followed by the type.
            return TypeFromEDataType(dtype).Match(
                Right: t => t.Map(f => f.FullName),
                Left: msg => throw new Exception(msg)
                );
        }

        /// <summary>
        /// Obtains the .Net type of a given PrireNor internal type.
        /// </summary>
        /// <param name="dtype">PrireNor type</param>
        /// <returns>.Net type</returns>
        public static Either<string, Option<Type>> TypeFromEDataType(EDataType dtype)
        {   
            // None is handled before the map lookup, so it is reported as a supported "no type"
            // result rather than as unsupported.
            if (EDataType.None.Equals(dtype))
                return Right<string, Option<Type>>(Option<Type>.None);

            // A hit becomes Right(Some(type)); a miss becomes Left with the unsupported message.
            return types.Find(dtype)
                .Map(Some)
                .ToEither($"Unsupported data type {dtype}");            
        }
    }
}
