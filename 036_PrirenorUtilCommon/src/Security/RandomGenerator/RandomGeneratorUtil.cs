/*
 * Produces non-negative random integers and doubles from four bytes of a cryptographic random
 * generator, created and disposed on each call.
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.UtilCommon.Security.RandomGenerator
{
    public static class RandomGeneratorUtil
    {
        #region Public Methods

        public static int getRandomValueOnRange(Int32 minValue, Int32 maxValue)
        {
            // maxValue is exclusive: for min 10 and max 20, Abs(n) % 10 + 10 falls in 10 to 19.
            return Math.Abs(GenerateRandomNumber()) % (maxValue - minValue) + minValue;
        }

        public static int getRandomValue()
        {
            return Math.Abs(GenerateRandomNumber());
        }

        public static double getRandomDouble()
        {
            // Dividing by 2^31 keeps the result below 1, e.g. 1073741824 gives 0.5.
            return Math.Abs(GenerateRandomNumber()) / 2147483648.0;
        }

        #endregion Public Methods

        #region Private Methods

        private static Int32 GenerateRandomNumber()
        {
            using (var rng = RandomNumberGenerator.Create())
            {
                var data = new byte[4];
                rng.GetBytes(data);
                return BitConverter.ToInt32(data, 0);
            }
        }

        #endregion
    }
}
