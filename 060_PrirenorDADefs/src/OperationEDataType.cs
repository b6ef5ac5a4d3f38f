/*
 * Maps an integer attribute-type code to an EDataType value through a fixed table. Any code the
 * table does not list returns VarChar.
 */
using System;

namespace Prirenor.DA.Defs
{
    public class OperationEDataType
    {
        /// <summary>
        /// Static and stateless, so the same code always gives the same result.
        /// </summary>
        public static Prirenor.DA.Defs.EDataType getEDataType(int attribType)
        {
            // This starting value is the result for every unlisted code, so an unknown code is
            // never reported as an error.
            Prirenor.DA.Defs.EDataType eDataType = EDataType.VarChar;//initialize to a common value
            // The listed codes are 1 to 8, 10 to 20 and 29. Codes 9 and 21 to 28, zero, negatives
            // and anything above 29 keep VarChar. For example, 12 gives DateTime and 9 gives
            // VarChar.
            switch (attribType)
            {
                case 1:
                    eDataType = Prirenor.DA.Defs.EDataType.BigInt;
                    break;
                case 2:
                    eDataType = Prirenor.DA.Defs.EDataType.Int;
                    break;
                case 3:
                    eDataType = Prirenor.DA.Defs.EDataType.SmallInt;
                    break;
                case 4:
                    eDataType = Prirenor.DA.Defs.EDataType.TinyInt;
                    break;
                case 5:
                    eDataType = Prirenor.DA.Defs.EDataType.Boolean;
                    break;
                case 6:
                    eDataType = Prirenor.DA.Defs.EDataType.Decimal;
                    break;
                case 7:
                    eDataType = Prirenor.DA.Defs.EDataType.Numeric;
                    break;
                case 8:
                    eDataType = Prirenor.DA.Defs.EDataType.Money;
                    break;
                case 10:
                    eDataType = Prirenor.DA.Defs.EDataType.Float;
                    break;
                case 11:
                    eDataType = Prirenor.DA.Defs.EDataType.Real;
                    break;
                case 12:
                    eDataType = Prirenor.DA.Defs.EDataType.DateTime;
                    break;
                case 13:
                    eDataType = Prirenor.DA.Defs.EDataType.SmallDateTime;
                    break;
                case 14:
                    eDataType = Prirenor.DA.Defs.EDataType.Char;
                    break;
                // Code 15 maps to VarChar directly, so its result cannot be told apart from that
                // of an unknown code.
                case 15:
                    eDataType = Prirenor.DA.Defs.EDataType.VarChar;
                    break;
                case 16:
                    eDataType = Prirenor.DA.Defs.EDataType.Text;
                    break;
                case 17:
                    eDataType = Prirenor.DA.Defs.EDataType.Binary;
                    break;
                case 18:
                    eDataType = Prirenor.DA.Defs.EDataType.VarBinary;
                    break;
                case 19:
                    eDataType = Prirenor.DA.Defs.EDataType.Image;
                    break;
                case 20:
                    eDataType = Prirenor.DA.Defs.EDataType.Guid;
                    break;
                // The only code above 20 that the table recognises; codes 21 to 28 fall through to
                // VarChar.
                case 29:
                    eDataType = Prirenor.DA.Defs.EDataType.OracleNumber;
                    break;
            }
            return eDataType;

        }
    }
}
