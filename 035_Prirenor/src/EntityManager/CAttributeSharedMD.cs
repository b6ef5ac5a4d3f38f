/*
 * Plain holder of an attribute's metadata as fields, created and filled only from code in its own
 * assembly, since its constructor is internal.
 */
using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
using System;

namespace PrireNor.EntityManager
{
	public class CAttributeSharedMD
	{
        //Atributos estándar
		internal int m_idAttrib;
		internal Guid? m_idContentType;
		internal string m_sName;
		internal string m_sDisplayName;
		internal string m_sDescription;
		internal string m_sHelpText;
		internal PrireNor.Defs.EntityManager.MD.IAttributeTypeMD _attributeType;
		internal PrireNor.Defs.EntityManager.MD.IAttributeTypeMD _attributeDataType;
		internal int m_iMaxLength;
		internal string m_sSource;
		internal int m_idEntity;
		internal int m_idRelatedEntity;
		/// <summary>
		/// Stored as Object, so any value type is boxed and readers must cast it back.
		/// </summary>
		internal Object m_oDefaultValue;

        //Atributos extendidos (Atributo Derivado)
		internal string m_sExternalSource;
		internal bool m_bExcludeFromExternalSource;
		internal bool m_bAutoFillFromExternalSource;

        //{> Derived Attribute support <}
	    internal string[] _externalSourceAsQuotedColumnArray;
	    internal string[] _localKeyMappingAsQuotedColumnArray;

        //Atributos para el Migrator
        internal bool _automapped = false;

	    /// <summary>
	    /// Public, unlike the other fields, so code outside the assembly can read and write it.
	    /// </summary>
	    public Guid _guidAttrib;

        /// <summary>
        /// Sets nothing, so every field keeps its type default: null, zero, false or Guid.Empty.
        /// </summary>
        internal CAttributeSharedMD()
		{
		}

    }
}
