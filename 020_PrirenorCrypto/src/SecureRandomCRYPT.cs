/*
 * Random numbers taken from RNGCryptoServiceProvider, with a new provider created and disposed on
 * each call. Integer ranges are built on NextDouble, which turns four random bytes into a fraction
 * in [0, 1).
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.Crypto
{
    public static class SecureRandomCRYPT
    {
        public static int Next(int maxValue)
        {
            return Next(0, maxValue);
        }

        public static int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException();
            }
            // The result lies in [minValue, maxValue). For example, Next(48, 58) with a fraction
            // of 0.25 gives floor(48 + 10 × 0.25) = 50, and equal bounds always return minValue.
            return (int)Math.Floor((minValue + ((double)maxValue - minValue) * NextDouble()));
        }

        public static double NextDouble()
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                var data = new byte[4];
                rng.GetBytes(data);
                UInt32 randomUint = BitConverter.ToUInt32(data, 0);
                // Dividing by 2^32 rather than uint.MaxValue keeps the result strictly below 1, so
                // Next never reaches maxValue.
                return randomUint / (uint.MaxValue + 1.0);
            }
        }

        public static void GetNonZeroBytes(byte[] data)
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetNonZeroBytes(data);
            }
        }

        public static byte[] GetRandomByteArray(int size)
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                var data = new byte[size];
                rng.GetBytes(data);
                return data;
            }
        }

        public static int GetRandomPositiveInteger()
        {
            int number = getRandomInteger();
            // Math.Abs(Int32.MinValue) would overflow and throw, so that single value is mapped to
            // Int32.MaxValue.
            return number == Int32.MinValue ? Int32.MaxValue : Math.Abs(number);
        }

        public static int getRandomInteger()
        {
            return BitConverter.ToInt32(GetRandomByteArray(sizeof(Int32)), 0);
        }
    }
}
