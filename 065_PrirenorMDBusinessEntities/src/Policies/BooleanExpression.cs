/*
 * Metadata object with no data beyond the base fields that reports Objects.BooleanExpression.
 */
using System;
using Prirenor.Catalog;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public class BooleanExpression : MetadataObject
    {
        /// <summary>
        /// Uses the protected base constructor, so Id is Guid.Empty and Name is null.
        /// </summary>
        public BooleanExpression(){}

        public BooleanExpression(Guid id, string name) : base(id, name){}

        public override Objects Type
        {
            get { return Objects.BooleanExpression; }
        }
    }
}
