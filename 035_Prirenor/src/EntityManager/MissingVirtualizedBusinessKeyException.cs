/*
 * Exception type that adds no members or data of its own.
 */
using System;

namespace PrireNor.EntityManager
{
    public class MissingVirtualizedBusinessKeyException : Exception
    {
    }
}
