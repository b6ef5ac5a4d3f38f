/*
 * Gives the enum value that follows a given one in Enum.GetValues order, or null after the last.
 */
namespace PrireNor.Scheduler.Execution.CloseProcess
{
    using System;

    internal static class EnumExtensions
    {
        public static T? Next<T>(this T src) where T : struct
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException($"Argument {typeof(T).FullName} is not an Enum");
            }

            var values = (T[])Enum.GetValues(src.GetType());
            // A value not in the list gives index -1, so idx becomes 0 and the first value is
            // returned.
            int idx = Array.IndexOf(values, src) + 1;
            return values.Length > idx ? values[idx] : null;
        }
    }
}
