namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Provides arrays utilities
    /// </summary>
    public static class ArrayUtils
    {
        #region Clone
        /// <summary>
        /// Clone a collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oCollection"></param>
        /// <returns></returns>
        public static T[] CloneArray<T>(T[] oCollection)
        {
            // Array.Clone copies the array only. Reference-type elements are shared with the
            // source, and a null array throws NullReferenceException.
            return (T[]) oCollection.Clone();
        }
        #endregion
    }
}
