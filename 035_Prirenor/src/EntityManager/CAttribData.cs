/*
 * Holds one attribute's value together with its id, the id of its owning entity, its data type,
 * size and source text, all fixed at construction except Count and Source. The three constructors
 * differ in how much context they record: the shortest leaves the entity id at 0,
 * SourceContainedEntity null and AttribDataType null. A small struct pairs an entity id with a
 * surrogate key value.
 */
namespace PrireNor.EntityManager
{
    using Prirenor.DA.Defs;

    public class CAttribData
    {
        private int m_idEnt;

        private int m_idAttrib;

        private object m_oValue;

        private object m_non_encrypted_oValue;

        private EDataType m_eDataType;

        /// <summary>
        /// Stays null unless the constructor that takes eADataType is used, so readers must handle
        /// the missing case.
        /// </summary>
        private EDataType? m_eAttribDataType;

        private int m_iSize;

        /// <summary>
        /// No constructor sets this, so it reads 0 until the setter is called.
        /// </summary>
        private int m_iCount;

        private string m_sSource;

        public int Id
        {
            get
            {
                return this.m_idAttrib;
            }
        }

        public int IdContainingEntity
        {
            get
            {
                return this.m_idEnt;
            }
        }

        public object Value
        {
            get
            {
                return this.m_oValue;
            }
        }

        public object NonEncryptedValue
        {
            get
            {
                return this.m_non_encrypted_oValue;
            }
        }

        public EDataType Type
        {
            get
            {
                return this.m_eDataType;
            }
        }

        public EDataType? AttribDataType
        {
            get
            {
                return this.m_eAttribDataType;
            }
        }

        public int Size
        {
            get
            {
                return this.m_iSize;
            }
        }

        public int Count
        {
            get
            {
                return this.m_iCount;
            }

            set
            {
                this.m_iCount = value;
            }
        }

        public string Source
        {
            get
            {
                return this.m_sSource;
            }

            set
            {
                this.m_sSource = value;
            }
        }

        /// <summary>
        /// Null when built through the shortest constructor.
        /// </summary>
        public string SourceContainedEntity { get; private set; }

        /// <summary>
        /// Builds an attribute with no owning entity, leaving m_idEnt at 0.
        /// </summary>
        public CAttribData(int idAttrib, object oValue, EDataType eDataType, int iSize, object nonEncryptedValue = null)
        {
            this.m_idAttrib = idAttrib;
            this.m_oValue = oValue;
            this.m_eDataType = eDataType;
            this.m_iSize = iSize;
            // Source starts as an empty string here, not null, unlike SourceContainedEntity.
            this.m_sSource = string.Empty;

            // m_non_encrypted_oValue must be last in the array so it doesnt't break other constructors
            this.m_non_encrypted_oValue = nonEncryptedValue;
        }
        
        /// <summary>
        /// With eight positional arguments whose eighth is an EDataType, C# picks this overload
        /// over the next one, because an exact enum match beats boxing the value into
        /// nonEncryptedValue.
        /// </summary>
        public CAttribData(
            string sourceContainedEntity,
            int idEnt,
            int idAttrib,
            object oValue,
            EDataType eDataType,
            int iSize,
            string sSource,
            EDataType eADataType,
            object nonEncryptedValue = null)
        {
            this.m_idEnt = idEnt;
            this.m_idAttrib = idAttrib;
            this.m_oValue = oValue;
            this.m_eDataType = eDataType;
            this.m_eAttribDataType = eADataType;
            this.m_iSize = iSize;
            this.m_sSource = sSource;
            this.SourceContainedEntity = sourceContainedEntity;

            // m_non_encrypted_oValue must be last in the array so it doesnt't break other constructors
            this.m_non_encrypted_oValue = nonEncryptedValue;
        }

        /// <summary>
        /// Same as the overload above but without an attribute data type, so AttribDataType stays
        /// null; an object passed eighth lands in nonEncryptedValue.
        /// </summary>
        public CAttribData(
            string sourceContainedEntity,
            int idEnt,
            int idAttrib,
            object oValue,
            EDataType eDataType,
            int iSize,
            string sSource,
            object nonEncryptedValue = null)
        {
            this.m_idEnt = idEnt;
            this.m_idAttrib = idAttrib;
            this.m_oValue = oValue;
            this.m_eDataType = eDataType;
            this.m_iSize = iSize;
            this.m_sSource = sSource;
            this.SourceContainedEntity = sourceContainedEntity;

            // m_non_encrypted_oValue must be last in the array so it doesnt't break other constructors
            this.m_non_encrypted_oValue = nonEncryptedValue;
        }
    }

    /// <summary>
    /// Being a struct, copies are independent: changing idEntity on a copy leaves the original
    /// untouched, though oSurrogateKeyValue still refers to the same object.
    /// </summary>
    internal struct stRefEntityInfo
    {
        public int idEntity;

        public object oSurrogateKeyValue;

        public stRefEntityInfo(int _idEntity, object _oKeyValue)
        {
            this.idEntity = _idEntity;
            this.oSurrogateKeyValue = _oKeyValue;
        }
    }
}
