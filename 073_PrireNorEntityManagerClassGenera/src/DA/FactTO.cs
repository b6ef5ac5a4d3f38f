/*
 * Describes one fact linking two entities, as built by EntityDA from either side. A fact built for
 * its left entity carries rightEntity and factEntName, one built for its right entity carries
 * leftEntity, and the other side stays null.
 */
using System;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class FactTO
    {
        private String factName;
        private String factEntName;
        /// <summary>
        /// Kept as text; EntityDA compares it with "3" to decide whether to flag an attribute.
        /// </summary>
        private String idFactRelationType;
        private EntityTO rightEntity;
        private EntityTO leftEntity;
        /// <summary>
        /// Holds the fact's factSrc text.
        /// </summary>
        private String attribNameEntRelated;
        public FactTO()
        {
        }
        public String getFactName()
        {
            return factName;
        }
        public void setFactName(String factName)
        {
            this.factName = factName;
        }
        public String getFactEntName()
        {
            return factEntName;
        }
        public void setFactEntName(String factEntName)
        {
            this.factEntName = factEntName;
        }
        public String getIdFactRelationType()
        {
            return idFactRelationType;
        }
        public void setIdFactRelationType(String idFactRelationType)
        {
            this.idFactRelationType = idFactRelationType;
        }

        public EntityTO getLeftEntity()
        {
            return leftEntity;
        }
        public void setLeftEntity(EntityTO leftEntity)
        {
            this.leftEntity = leftEntity;

        }
        public EntityTO getRightEntity()
        {
            return rightEntity;
        }
        public void setRightEntity(EntityTO rightEntity)
        {
            this.rightEntity = rightEntity;
        }
        public void setAttribNameEntRelated(String attribNameEntRelated)
        {
            this.attribNameEntRelated = attribNameEntRelated;
        }
        public String getAttribNameEntRelated()
        {
            return this.attribNameEntRelated;
        }
    }
}
