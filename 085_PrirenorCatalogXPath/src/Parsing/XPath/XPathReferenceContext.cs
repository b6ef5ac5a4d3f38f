using System;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
	/// <summary>
	/// Tracks where the next step of a path is resolved; -1 in any id means none is set.
	/// </summary>
	public class XPathReferenceContext
	{

		/// <summary>
		/// Global context 
		///			-1 No global context
		///			0 Entity context
		///			1 Known free code context
		/// </summary>
		private int _idGlobalContext = -1;
		/// <summary>
		/// Context for global known code
		/// </summary>
		public int IdGlobalContext
		{
			get { return _idGlobalContext; }
			set { _idGlobalContext = value; }
		}

		/// <summary>
		/// Entity id context
		/// </summary>
		private int idcontextentity = -1;
		/// <summary>
		/// Entity id context
		/// </summary>
		public int IdContextEntity
		{
			get { return idcontextentity; }
			set { idcontextentity = value; }
		}

		/// <summary>
		/// Scope device context
		/// </summary>
		private int idscopedef = -1;
		/// <summary>
		/// Scope device context
		/// </summary>
		public int IdScopeDef
		{
			get { return idscopedef; }
			set { idscopedef = value; }
		}

		/// <summary>
		/// Context XPATH
		/// </summary>		
		private string contextxpath = string.Empty;
		/// <summary>
		/// Context XPATH
		/// </summary>		
		public string ContextXPath
		{
			get { return contextxpath; }
			set { contextxpath = value; }
		}


		/// <summary>
		/// Initialize information about the symbol table 
		/// </summary>
		internal XPathReferenceContext()
		{
		}

		/// <summary>
		/// Initialize information about the symbol table 
		/// </summary>
		/// <param name="idGlobalContext">Prirenor Generic Object ID</param>
		/// <param name="idScopeDefinition">Scope definition ID</param>
		/// <param name="idContextEntity">Entity Object ID</param>
		public XPathReferenceContext(int idGlobalContext, int idScopeDefinition, int idContextEntity) 
		{
			_idGlobalContext = idGlobalContext;
			this.idscopedef = idScopeDefinition;
			this.idcontextentity = idContextEntity;
		}

		/// <summary>
		/// Only one of the three ids is set; the rest stay at -1.
		/// </summary>
		public XPathReferenceContext(ContextTypes contextType , int identifier)
		{
			if (contextType == ContextTypes.ScopeDefinitionContext)
			{
				this.idscopedef = identifier;
			}
			else if (contextType == ContextTypes.EntityContext)
			{
				this.idcontextentity = identifier;
			}
			else
			{
				this.IdGlobalContext = identifier;
			}
		}

		/// <summary>
		/// Leaves entity and global context at -1, so names resolve only against the scope
		/// definition.
		/// </summary>
		public XPathReferenceContext(int idScopeDefinition, string contextXPath)
		{
			this.idscopedef = idScopeDefinition;
			this.contextxpath = contextXPath;
		}
	}
}
