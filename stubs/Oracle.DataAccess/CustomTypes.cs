// Stand-in for the user-defined type (UDT) support of Oracle's unmanaged data provider
// (Oracle.DataAccess, ODP.NET): IOracleCustomType, its factories, the mapping attributes and
// OracleUdt. No registry serves it. The attributes and interfaces are as the provider declares
// them; OracleUdt reads and writes Oracle objects through the provider's native handle, which only
// a connection to a server hands out, so here it refuses.
using System;

namespace Oracle.DataAccess.Types
{
    /// <summary>A .NET class that the provider converts to and from an Oracle object or collection.</summary>
    public interface IOracleCustomType
    {
        void FromCustomObject(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt);

        void ToCustomObject(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt);
    }

    /// <summary>Makes the custom object for an Oracle object type.</summary>
    public interface IOracleCustomTypeFactory
    {
        IOracleCustomType CreateObject();
    }

    /// <summary>Makes the element array for an Oracle collection type.</summary>
    public interface IOracleArrayTypeFactory
    {
        Array CreateArray(int numElems);

        Array CreateStatusArray(int numElems);
    }

    /// <summary>Names the Oracle type (schema.type) that a factory makes objects for.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public sealed class OracleCustomTypeMappingAttribute : Attribute
    {
        public OracleCustomTypeMappingAttribute(string udtTypeName) { UdtTypeName = udtTypeName; }

        public string UdtTypeName { get; private set; }
    }

    /// <summary>Names the attribute of the Oracle object type that a member maps to.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OracleObjectMappingAttribute : Attribute
    {
        public OracleObjectMappingAttribute(string attrName) { AttributeName = attrName; }

        public OracleObjectMappingAttribute(int attrIndex) { AttributeIndex = attrIndex; }

        public string AttributeName { get; private set; }

        public int AttributeIndex { get; private set; }
    }

    /// <summary>Marks the member that holds the elements of an Oracle collection.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OracleArrayMappingAttribute : Attribute
    {
    }

    /// <summary>Reads and writes the attributes of a native Oracle object.</summary>
    public static class OracleUdt
    {
        public static void SetValue(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt, string attrName, object value)
        {
            throw NoServer();
        }

        public static void SetValue(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt, int attrIndex, object value)
        {
            throw NoServer();
        }

        public static object GetValue(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt, string attrName)
        {
            throw NoServer();
        }

        public static object GetValue(Oracle.DataAccess.Client.OracleConnection con, IntPtr pUdt, int attrIndex)
        {
            throw NoServer();
        }

        private static NotSupportedException NoServer()
        {
            return new NotSupportedException("Oracle.DataAccess stand-in: Oracle objects exist only on an Oracle server.");
        }
    }
}
