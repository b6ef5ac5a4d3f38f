/*
 * Metadata object that records an InternalFunctionType.
 */
using System;
using Prirenor.Catalog;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class InternalFunction : MetadataObject
    {
        public InternalFunctionType FunctionType { get; set; }

        public override Objects Type
        {
            get { return Objects.InternalFunction; }
        }

        public InternalFunction()
            : base(Guid.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Name is set from the enum's ToString, which is the member's own name, and Id comes from
        /// the guid argument.
        /// </summary>
        public InternalFunction(Guid guid, InternalFunctionType functionType)
            : base(guid, functionType.ToString())
        {
            FunctionType = functionType;
        }
    }
}
