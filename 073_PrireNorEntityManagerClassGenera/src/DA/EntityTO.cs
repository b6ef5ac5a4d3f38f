/*
 * Carries one entity's metadata as built by EntityDA: id, guid, name, base entity, surrogate key,
 * display attribute, type, attributes, facts on each side, business key and flags. List fields
 * start empty, so getters return a list until a setter replaces it. EntityDA also creates partial
 * instances holding only id and name, or id, guid, name and type, for the other side of a fact or
 * for a related attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Prirenor.DA.Defs;
using Prirenor.DA;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class EntityTO
    {
        private String idEnt;
        private String entName;
        private Guid _guidEnt;
        private String entSurrogateKey;
        private String entDisplayAttrib;
        private List<AttribTO> attributesTO = new List<AttribTO>();
        private List<FactTO> childLeftFacts = new List<FactTO>();
        private List<FactTO> childRightFacts = new List<FactTO>();
        private int _entType;
        /// <summary>
        /// Holds BusinessKeyTO objects when filled by EntityDA, in key row order.
        /// </summary>
        private ArrayList _businessKey = new ArrayList();
        private bool _isVirtualEntity = false;
        /// <summary>
        /// Id of the entity this one extends; 0 when it extends none.
        /// </summary>
        private int extend;
        /// <summary>
        /// Name of the extended entity, or "BaseEntity" as set by EntityDA when extend is not
        /// positive.
        /// </summary>
        private string baseentityname;

        public EntityTO()
        {
        }
        public String getIdEnt()
        {
            return idEnt;
        }
        public void setIdEnt(String idEnt)
        {
            this.idEnt = idEnt;
        }

        public Guid getGuidEnt()
        {
            return this._guidEnt;
        }

        public void setGuidEnt(Guid guidEnt)
        {
            this._guidEnt = guidEnt;
        }

        public String getEntName()
        {
            return entName;
        }

        public string getBaseEntityName()
        {
            return this.baseentityname;
        }

        public void setBaseEntityName(string baseEntityName)
        {
            this.baseentityname = baseEntityName;
        }

        public int getExtend()
        {
            return this.extend;
        }

        public void setExtend(int entityId) {
            this.extend = entityId;
        }

        public void setEntName(String entName)
        {
            this.entName = entName;
        }
        /// <summary>
        /// When the key is null or empty, this builds "id" plus the name and stores it; for
        /// example, name Customer gives idCustomer. Because the result is stored, a later
        /// setEntName does not change it, and a null name gives just "id".
        /// </summary>
        public String getEntSurrogateKey()
        {
            if (string.IsNullOrEmpty(entSurrogateKey))
            {
                entSurrogateKey = "id" + getEntName();
            }
            return entSurrogateKey;
        }
        public void setEntSurrogateKey(String entSurrogateKey)
        {
            this.entSurrogateKey = entSurrogateKey;
        }
        public String getEntDisplayAttrib()
        {
            return entDisplayAttrib;
        }
        public void setEntDisplayAttrib(String entDisplayAttrib)
        {
            this.entDisplayAttrib = entDisplayAttrib;
        }
        public int getEntType()
        {
            return this._entType;
        }
        public void setEntType(Int32 entType)
        {
            this._entType = entType;
        }
        public List<AttribTO> getAttributesTO()
        {
            return attributesTO;
        }
        public void setAttributesTO(List<AttribTO> attributesTO)
        {
            this.attributesTO = attributesTO;
        }
        public List<FactTO> getChildLeftFacts()
        {
            return childLeftFacts;
        }
        public void setChildLeftFacts(List<FactTO> childLeftFacts)
        {
            this.childLeftFacts = childLeftFacts;
        }
        public List<FactTO> getChildRightFacts()
        {
            return childRightFacts;
        }
        public void setChildRightFacts(List<FactTO> childRightFacts)
        {
            this.childRightFacts = childRightFacts;
        }

        /// <summary>
        /// Raw entSrcType value; a value of 3 on a non-replicated entity makes EntityDA mark it
        /// virtual.
        /// </summary>
        public int SourceType { get; set; }

        public int ContentType { get; set; }

        public bool IsAdministrable { get; set; }

        public bool isVirtualEntity()
        {
            return this._isVirtualEntity;
        }

        public void setIsVirtualEntity(bool value)
        {
            this._isVirtualEntity = value;
        }

        public ArrayList getBusinessKey()
        {
            return this._businessKey;
        }

        public void setBusinessKey(ArrayList businessKey)
        {
            this._businessKey = businessKey;
        }
    }
}
