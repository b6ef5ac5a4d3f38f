using PrireNor.PAL;
using PrireNor.PAL.historylog;
using System.IO;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
using PrireNor.PAL.Util;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
	/// 
	/// Represents a scope of execution inside a case
	/// 

	internal
	#region class Scope
	class Scope  :  CaseScope
	{		
		#region attributes
		
		/// 
		/// _isRollBackOnly
		/// 
		private bool _isRollBackOnly = false;
        #endregion region attributes

		#region Properties

		/// 
		/// The case Id
		/// 
		public override int IdCase 
		{
			// Walks up the parent chain to the first scope whose exact runtime type is CaseScope,
			// so the id always comes from the enclosing case and never from this scope.
			get { return GetCaseScope().IdCase; }
		}
		/// 
		/// Returns _isRollBackOnly
		/// 
		internal bool IsRollBackOnly
		{
			get
			{
				return _isRollBackOnly;
			}
		}

		/// 
        /// Returns the scopeType
        /// 
        public override EScopeType ScopeType { get { return EScopeType.CASE; } }



        #endregion Properties


        /// 
        /// Internal scope manager
        /// 
        private IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;


		#region constructors

		/// 
		/// Creates a specific Scope.
		/// 
		public Scope(long idScope, ScopeDefinition scopeDefinition, IScopeable parentScope)
            : base(idScope,  scopeDefinition)
		{	
            // The parent is set before registering in the operational cache, so a lookup through
            // the cache finds a scope that already knows its parent.
            ParentScope = parentScope;
            _scopeManager.addToOperationalCache(this);
		}

		/// 
		/// This constructor is only used on deserialize a scope.
		/// It creates a scope only with ID to be filled by the
		/// deserialization.
		/// 
		protected Scope(long idScope) : base(idScope)
		{			
			// Deserialized scopes are registered as soon as they are created, before Deserialize
			// fills them, so the cache can hold a scope whose fields are still empty.
			_scopeManager.addToOperationalCache(this);
		}
		#endregion

		#region deserialization and serialization
		/// 
		/// Deserializes a Scope.
		/// 
		protected  internal override void Deserialize(BAObjectInputStream inStream)
		{
			try
			{
				base.Deserialize(inStream);
				// The version number is read and thrown away; it must still be read so the stream
				// stays aligned for whatever is read next.
				inStream.readLong(); //serialVersionUID
			}
			catch(IOException e)
			{
				// IOException is wrapped so callers only need to handle the serialization
				// exception type.
				throw new BASerializationException(e);
			}
		}

		#endregion

		#region public methods
		/// 
		/// Confirms the changes of the scope's HistoryLog into the parent scope.
		/// 
		/// If the scope is rollbackOnly it doesn't confirm.
		/// 
        public override void commit()
		{
            try
            {
                // A rollback-only scope passes nothing up; its changes stay in its own log until
                // they are rolled back.
                if (!IsRollBackOnly)
                {
                    // With no parent there is nowhere to move the actions, so the commit stops
                    // here and nothing is written.
                    if (ParentScope == null)
                    {
                        return;
                    }
                    
                    // Actions are moved first and the parent is committed afterwards, so the
                    // parent's commit includes this scope's changes; each parent repeats this step
                    // until one with no parent is reached.
                    MoveAllActionsToParentScope();

                    ParentScope.commit();
                }
            }
            catch (CommitException e)
            {
                // A CommitException raised anywhere up the chain comes out as a runtime exception.
                throw new PrireNorRuntimeException(e);
            }
            
        }

        /// 
        /// commit only the data with out move log to another scope
        /// 
        public override void commitData()
        {
            // Commits this scope's own log in place, without moving actions to the parent.
            HistoryLogManager.getCurrentLogHistory(Id, ScopeType).commit();
        }

		/// 
		/// Cancels all the changes to the scope.
		/// 
		public override void RollBackAll()
		{
            // DELETELOG discards this scope's recorded changes instead of passing them up.
            HistoryLogManager.RollBackByType(this.Id, TypeRollBack.ScopeAll, ScopeType);
		}
		#endregion public methods

        /// 
        /// Return the CaseScope according to the current scope
        /// 
        /// Case scope
        private CaseScope GetCaseScope()
        {
            // Get case scope
            IScopeable caseScope = this;            
            // The match is on the exact type, so subclasses of CaseScope are skipped. If no
            // ancestor is exactly CaseScope, ParentScope eventually returns null and the next
            // GetType call throws NullReferenceException.
            while(caseScope.GetType() != typeof(CaseScope))
                caseScope = caseScope.ParentScope;

            return (CaseScope)caseScope;
        }

        
        /// 
        /// Deserializes a specific CaseScope object.
        /// 
        /// Input stream where the object is.
        /// The scope id to deserialize.
        /// The CaseScope deserialized.
        internal static IScopeable ndeserialize(BAObjectInputStream inStream, long idScope)
        {
            // Uses the id-only constructor, so the parent and definition come only from what
            // Deserialize restores.
            Scope o = new Scope(idScope);

            o.Deserialize(inStream);

            return o;
        }
		
	}
	#endregion
}
