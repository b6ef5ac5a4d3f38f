/*
 * Pairs a cache prefix with a key, in the form RemoveAllFromCache consumes as a list.
 */
namespace PrireNor.Cache
{
    public class CachePrefixAndKey
    {
        public string Prefix 
        { 
            get; 

            set;
        }

        public string Key 
        { 
            get; 

            set;
        }
    }
}
