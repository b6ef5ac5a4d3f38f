/*
 * Marker attribute with no members, carrying no data of its own.
 */
using System;

namespace Prirenor.MD.Catalog.Serialization
{
    public class BinaryField :Attribute
    {
    }
}
