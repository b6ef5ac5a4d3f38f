/*
 * Maps each cache key prefix to the type of value stored under it and a readable description; it
 * holds one entry, a boolean.
 */
using System;
using LanguageExt;
using static LanguageExt.Prelude;

namespace Prirenor.Interfaces.Cache
{
    public class CacheContentDescription
    {

        public static HashMap<string, Tuple<Type, string>> PrefixesAndDescriptions = HashMap<string, Tuple<Type, string>>(
            ("ONLY_ONE_USER",
                new Tuple<Type, string>(typeof(bool), "Boolean. Does Prirenor have only one active user?"))
        );
    }
}
