using System.Collections.Generic;
namespace PrireNor.Commons.LinQExtensions
{
    public static class ListExtension
    {
        /// <summary>
        /// Lazily yields copies of consecutive ranges, so 5 items with size 2 give [0,1], [2,3],
        /// [4]. size must be positive for count to advance.
        /// </summary>
        public static IEnumerable<List<T>> ChunkBy<T>(this List<T> list, int size) {
            int count = 0;
            while (count < list.Count) {
                yield return list.GetRange(count, System.Math.Min(size, list.Count - count));
                count += size;
            }
        }
    }
}
