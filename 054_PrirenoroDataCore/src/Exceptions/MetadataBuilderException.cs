/*
 * Defines the errors raised while turning JSON metadata into a model. Every specific error derives
 * from oDataMetadataBuilderException, which MetadataManager.ProcessModel rethrows unchanged, while
 * it wraps any other exception in oDataMetadataBuilderUnknownException. Each subclass builds its
 * whole message in its constructor from the failing input, so callers pass only the JSON text or
 * the name that failed.
 */
using System;

namespace Prirenor.oData.Core.Exceptions
{
    public class oDataMetadataBuilderException : Exception
    {
        public oDataMetadataBuilderException(string message) : base(message)
        {
        }

        public oDataMetadataBuilderException(string message, Exception inner) : base(message, inner)
        {
        }

    }

    /// <summary>
    /// The full JSON text is appended after a line break, so large metadata gives a long message.
    /// </summary>
    public class oDataMetadataBuilderInvalidJsonException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderInvalidJsonException(string json) : base("Cannot parse json metadata, please check the following json: \r\n " + json)
        {

        }
    }

    public class oDataMetadataBuilderRootNotFoundException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderRootNotFoundException(string json) : base("Root element not found in json: \r\n  " + json)
        {
        }
    }

    /// <summary>
    /// The message names both the function and its return type, and points to the
    /// 'resultEntityPath' property that is absent.
    /// </summary>
    public class oDataMetadataBuilderFunctionWithComplexReturnTypeWithoutEntitySetPathException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderFunctionWithComplexReturnTypeWithoutEntitySetPathException(string function, string returnType) : base("Function '" + function + "' has '" + returnType + "' as return type, but it doesn't have a property 'resultEntityPath'")
        {
        }
    }

    public class oDataMetadataBuilderReferencedTypeNotFoundException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderReferencedTypeNotFoundException(string type) : base("The type '" + type + "' has been referenced but doesn't exist")
        {
        }
    }

    public class oDataMetadataBuilderInvalidPropertyMappingException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderInvalidPropertyMappingException(string propertyNotFound) : base("Property '" + propertyNotFound + "' not found in mapping, please add to 'propertyTypeMapper' ")
        {
        }
    }

    public class oDataMetadataBuilderInvalidFieldException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderInvalidFieldException(string invalidProperty) : base("Field '" + invalidProperty + "' must contain a valid type (entity / collection / property / function) ")
        {
        }
    }
    /// <summary>
    /// Keeps the caught exception as InnerException and appends the JSON, so the root cause and the
    /// input that triggered it travel together.
    /// </summary>
    public class oDataMetadataBuilderUnknownException : oDataMetadataBuilderException
    {
        public oDataMetadataBuilderUnknownException(string json, System.Exception inner) : base("There was an error generating the metadata for the following json, please contact your nuget provider: \r\n " + json, inner)
        {
        }
    }

    /// <summary>
    /// The entity name is inserted twice: once as the type being referenced and once as the type
    /// that has no key field.
    /// </summary>
    public class oDataMetadataEntityWithoutKeyException : oDataMetadataBuilderException
    {
        public oDataMetadataEntityWithoutKeyException(string entity) : base("There is a navigation path or result of type '" + entity + "', but '" + entity + "' hasn't defined a key field, please define one")
        {
        }
    }
}
