/*
 * Converts file content between unsigned and signed byte arrays in both directions, copying the
 * raw bits into a new array and returning null for null input.
 */
using System;

namespace PrireNor.EntityManager.Entities.DA
{
    public class ECMUtil
    {
        public ECMUtil()
        { }

        public static sbyte[] getContentAsBytes(byte[] ub)
        {
            if (ub == null)
            {
                return null;
            }
            // Buffer.BlockCopy copies bytes without conversion, so 200 (0xC8) arrives as -56 in
            // the signed array.
            sbyte[] b = new sbyte[ub.Length];
            Buffer.BlockCopy(ub, 0, b, 0, ub.Length);

            return b;
        }

        public static byte[] getContentAsUBytes(sbyte[] data)
        {

            if (data == null)
            {
                return null;
            }

            byte[] Ub = new byte[data.Length];
            Buffer.BlockCopy(data, 0, Ub, 0, data.Length);

            return Ub;
        }
    }
}
