/*
 * Cryptographically strong replacements for System.Random calls. Each method opens and disposes
 * its own RNGCryptoServiceProvider, so there is no shared state and no seeding. NextDouble feeds
 * the ranged Next overloads, and GetRandomByteArray feeds the integer helpers.
 */
using System;
using System.Security.Cryptography;

namespace PrireNor.Commons
{
    public static class SecureRandomCRYPT
    {
        /// <summary> Returns a cryptographically strong random integer from 0 up to, but not including, maxValue. </summary>
        /// <param name="maxValue">Upper bound of the value to return.</param>
        /// <returns>The generated integer</returns>
        public static int Next(int maxValue) => Next(0, maxValue);

        /// <summary> Returns a cryptographically strong random integer from minValue up to, but not including, maxValue. </summary>
        /// <param name="minValue">Minimum value to return.</param>
        /// <param name="maxValue">Upper bound of the value to return.</param>
        /// <returns>The generated integer</returns>
        public static int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
                throw new ArgumentOutOfRangeException();
            // The arithmetic runs in double, so maxValue - minValue cannot overflow int. With
            // minValue 5, maxValue 10 and NextDouble 0.5 the result is floor(7.5) = 7, and equal
            // bounds always return minValue.
            return (int)Math.Floor(minValue + ((double)maxValue - minValue) * NextDouble());
        }

        /// <summary> Returns a cryptographically strong random double. </summary>
        /// <returns>Double value from 0 to 1.</returns>
        public static double NextDouble()
        {
            using (RandomNumberGenerator Gen = new RNGCryptoServiceProvider())
            {
                var Bytes = new byte[sizeof(uint)];
                Gen.GetBytes(Bytes);
                // Dividing a random uint by 2^32 gives a value in [0, 1) that never reaches 1,
                // which keeps Next below maxValue.
                return BitConverter.ToUInt32(Bytes, 0) / ((double)uint.MaxValue + 1);
            }
        }

        /// <summary> Fills an array of bytes with a cryptographically strong sequence of non-zero random values. </summary>
        /// <param name="data">byte[] to fill the sequence</param>
        public static void GetNonZeroBytes(byte[] data)
        {
            using (RandomNumberGenerator Gen = new RNGCryptoServiceProvider())
            {
                Gen.GetNonZeroBytes(data);
            }
        }

        /// <summary> Fills an array of bytes with a cryptographically strong sequence of random values. </summary>
        /// <param name="size">Number of bytes to return</param>
        /// <returns>byte array generated filled according to the length</returns>
        public static byte[] GetRandomByteArray(int size)
        {
            using (RandomNumberGenerator Gen = new RNGCryptoServiceProvider())
            {
                var data = new byte[size];
                Gen.GetBytes(data);
                return data;
            }
        }

        /// <summary> Returns a cryptographically strong, positive integer. </summary>
        public static int GetRandomPositiveInteger()
        {
            int value = getRandomInteger();

            // Math.Abs(int.MinValue) throws OverflowException, so that one value is mapped to
            // int.MaxValue; the result can still be 0.
            if (value == int.MinValue)
            {
                return int.MaxValue;
            }
            else
            {
                return Math.Abs(value);
            }
        }

        /// <summary> Returns a cryptographically strong, integer. </summary>
        public static int getRandomInteger()
        {
            // Four random bytes are reinterpreted as an Int32 in the machine's byte order, so any
            // int, negative ones included, can come back.
            return BitConverter.ToInt32(GetRandomByteArray(4), 0);
        }
    }
}
