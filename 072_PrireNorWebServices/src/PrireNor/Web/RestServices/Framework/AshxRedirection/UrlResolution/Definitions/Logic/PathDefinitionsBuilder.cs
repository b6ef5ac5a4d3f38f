/*
 * Turns handler types into a path-to-type table, keyed by each type's AshxPath value. A type that
 * does not implement IAshxHandler, or that lacks the attribute, throws, which stops the whole
 * build.
 */
namespace Prirenor.Web.RestServices.Framework.AshxRedirection.UrlResolution.Definitions.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Prirenor.UtilCommon;
    using PrireNor.Commons.Collections;
    using ConcreteAshxHandlers.Interfaces.AshxHandlers;
    using Framework.GenericRestHandler.Attributes;
    using Framework.GenericRestHandler.Models;

    internal class PathDefinitionsBuilder
    {
        public PathDefinitionsBuilder()
        {
        }

        public Dictionary<string, Type> BuildDefinitions(IEnumerable<Type> handlersTypes)
        {
            // ToDictionary throws ArgumentException if two handlers declare the same path, so
            // every path must be unique.
            return handlersTypes.Select(handlerType => BuildTypeUrlPathDefinitions(handlerType)).ToDictionary(pair => pair.First, pair => pair.Second);
        }

        private CPair<string, Type> BuildTypeUrlPathDefinitions(Type handlerType)
        {
            if (!typeof(IAshxHandler).IsAssignableFrom(handlerType))
            {
                throw new Exception("Class {0} is expected to implements interface {1}.".FormatWith(handlerType, typeof(IAshxHandler)));
            }

            var pathAttribute = handlerType.GetCustomAttribute<AshxPathAttribute>();
            if (pathAttribute == null)
            {
                throw new Exception("Class {0} is expected to has attribute {1}.".FormatWith(handlerType, typeof(AshxPathAttribute)));
            }

            return new CPair<string, Type>(pathAttribute.Path, handlerType);
        }
    }
}
