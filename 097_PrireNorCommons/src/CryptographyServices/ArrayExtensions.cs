/*
 * Array helpers for the encryption code that copy into new arrays, used to join an IV to
 * ciphertext and to copy out a slice or the window an ArraySegment covers.
 */
using System;

namespace PrireNor.Commons.CryptographyServices {

    
    internal static class ArrayExtensions {
        public static T[] Append<T>(this T[] data, T[] arrayToAppend) {
            int old_size = data.Length;
            // Resize copies data into a larger array, so the caller's array is left unchanged.
            Array.Resize(ref data, data.Length + arrayToAppend.Length);
            Buffer.BlockCopy(arrayToAppend, 0, data, old_size, arrayToAppend.Length);
            return data;
        }
        
        public static T[] SubArray<T>(this T[] data, int index, int length) {
            T[] result = new T[length];
            Buffer.BlockCopy(data, index, result, 0, length);
            return result;
        }

        public static T[] CloneSegment<T>(this ArraySegment<T> data) {
            return data.Array.SubArray(data.Offset, data.Count);
        }
    }
}
