/*
 * Models a connecting object of the association kind that adds a direction to what the base
 * connecting object holds. Its two type getters return fixed enum values, so callers can tell this
 * connector apart from other element and connector kinds without type checks. Copying runs through
 * CopyFrom, and Clone calls it on a fresh instance, so the base state and the direction travel
 * together.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class Association : ConnectingObject, ICopiable
    {

        #region Properties

        Direction direction;

        public override ElementType ElementType
        {
            get { return ElementType.Association; }
        }


        /// <summary>
        /// Gets or sets the direction of the association
        /// </summary>
        public Direction Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }

        public override ConnectingObjectType ConnectingObjectType
        {
            get
            {
                return BusinessEntities.BPMN.ConnectingObjectType.Association;
            }
        }

        #endregion


        #region Constructors

        public Association()
        {
        }

        #endregion


        #region Cross cutting implementation

        #region ICopiable members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            // The as-cast gives null for a source of any other type. In that case the base state
            // is still copied and the direction keeps its old value.
            Association association = obj as Association;
            if (association != null)
            {
                this.direction = association.direction;
            }
        }

        #endregion

        #region ICloneable members

        public override object Clone()
        {
            Association result = new Association();
            // Clone builds an empty instance and lets CopyFrom fill it. Any new field must also be
            // copied in CopyFrom, or clones will lose it.
            result.CopyFrom(this);
            return result;
        }
        #endregion
        #endregion

    }
}
