/*
 * Byte-array helpers used by the symmetric code. Append joins two arrays, and SubArray and
 * CloneSegment copy a range of an array into a new one.
 */
using System;

namespace Prirenor.Crypto.Encrypt
{
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Append an array to another
        /// </summary>
        public static T[] Append<T>(this T[] data, T[] arrayToAppend)
        {
            int length = data.Length;
            // Array.Resize swaps the local reference for a new, larger array holding the old
            // elements, so the caller's array keeps its size and the returned array must be used.
            Array.Resize(ref data, data.Length + arrayToAppend.Length);
            // Buffer.BlockCopy counts bytes, so offsets and lengths equal element counts for byte
            // arrays, which is the type these helpers are used with here.
            Buffer.BlockCopy(arrayToAppend, 0, data, length, arrayToAppend.Length);
            return data;
        }

        /// <summary>
        /// Create a subset of an array
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Buffer.BlockCopy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// Clone a segment of an array, and return a new one with the segment content
        /// </summary>
        public static T[] CloneSegment<T>(this ArraySegment<T> data)
        {
            // Only the Count elements starting at Offset are copied, so any unused tail of the
            // underlying buffer is dropped.
            return SubArray(data.Array, data.Offset, data.Count);
        }
    }
}
