using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDTaskDefinition
{
	/// <summary>
	/// Validate Metadata of a XSDTaskDefinitionValidator
	/// </summary>
	public class XSDTaskDefinitionValidator
	{
		private IPersistenceManager _persistenceManager;
		MessageTaskDef _messageTaskDef;
		AdviseDictionary _errorList;

		/// <summary>
		/// Constructor, creates a new instance of the <see cref="XSDTaskDefinitionValidator"></see>
		/// </summary>
		public XSDTaskDefinitionValidator(IPersistenceManager persistenceManager, MessageTaskDef messageTaskDef, AdviseDictionary errorList)
		{
			this._persistenceManager = persistenceManager;
			_messageTaskDef = messageTaskDef;
			this._errorList = errorList;
		}

		/// <summary>
		/// Validates metadata
		/// </summary>
		/// <param name="xsdTaskDefinitionVO">
		/// XSD Task definition
		/// </param>
		public void ValidateMetadata(XSDTaskDefinitionVO xsdTaskDefinitionVO)
		{

			// When an entity connector is set, root scope attribute nodes are checked against the
			// workflow that owns the message task, and all other root nodes are checked against
			// the connector entity.
			if(xsdTaskDefinitionVO.AppEntityDef != null){
				// Add error message data when service definition 
				foreach (AbstractNode abstractNode in xsdTaskDefinitionVO.ChildNodes)
				{
					if (abstractNode is AbstractScopeAttributeNode)
						ValidateAbstractNode(abstractNode, GetIdWorkflow(_messageTaskDef.Id));
					else
						ValidateAbstractNode(abstractNode, xsdTaskDefinitionVO.AppEntityDef.Id);
				}
			}
			else{
				IAdvise error  = new Error();
				// This error is not used by now. When entity connector is not defined this validation is ok...
               // Add error message data when service definition 
				_errorList.Add(error);
			}
		}

		/// <summary>
		/// Validate an abstract node
		/// </summary>
		/// <param name="node">Abstract node of the collaboration attribute definition</param>
		/// <param name="currentParentId">Parent id</param>
		private void ValidateAbstractNode(AbstractNode node, int currentParentId)
		{
            // Set to true only when a node's definition is missing. In that case the ISequenceNode
            // children below are not walked from this node.
            bool iterateChildren = false;

			if (node is AttributeNode)
				iterateChildren = this.ValidateAttribute((AttributeNode)node, ref currentParentId);
			else if (node is FactNode)
			{
				iterateChildren = this.ValidateFact((FactNode)node, ref currentParentId);
                // This checks the fact's child entity against the right entity id that
                // ValidateFact wrote into currentParentId, and its result replaces the one from
                // ValidateFact.
                iterateChildren = ValidateEntity(((FactNode)node).ChildNode, currentParentId);

				foreach (AbstractNode childNode in ((FactNode)node).ChildNode.ChildNodes)
				{
					// Children of the fact's entity are validated with the right entity as their
					// parent.
					this.ValidateAbstractNode(childNode, currentParentId);
				}
			}
			else if (node is AbstractScopeAttributeNode)
			{
                // currentParentId comes back as the scope attribute's entity id, so a collection's
                // child entity is checked against that entity.
                iterateChildren = ValidateScopeAttribute((AbstractScopeAttributeNode)node,ref currentParentId);
				if (node is ScopeAttributeCollectionNode)
				{
					iterateChildren = ValidateEntity(((ScopeAttributeCollectionNode)node).ChildNode, currentParentId);
					foreach (AbstractNode child in ((ScopeAttributeCollectionNode)node).ChildNode.ChildNodes)
					{
						ValidateAbstractNode(child, currentParentId);
					}
				}
			}

			// Sequence children use the parent id left by the ref call above, so they descend into
			// the related entity.
			if (node is ISequenceNode)
			{
				ISequenceNode tempNode = (ISequenceNode)node;
				if (tempNode.ChildNodes != null)
				{
					if (!iterateChildren)
					{
						foreach (AbstractNode childNodeMsgDefNode in (tempNode.ChildNodes))
						{
							ValidateAbstractNode(childNodeMsgDefNode, currentParentId);
						}
					}
				}
			}
		}

        /// <summary>
        /// Validate an entity
        /// </summary>
        /// <param name="entityNode">Entity node defintion</param>
        /// <param name="currentParentId">Parent entity id</param>
        /// <returns>True if entity is Ok, otherwise, false.</returns>
        private bool ValidateEntity(EntityNode entityNode, int currentParentId)
        {
            bool iterateChildren = false;
            IAdvise error = new Error();

            // One Error instance is created per call and may be added more than once. A
            // currentParentId of 0 or less skips the same-entity check.
            if (entityNode.EntityDef != null)
            {
                // Add error message data when service definition 
                if (entityNode.NodeError != null)
                {
                    _errorList.Add(error);
                }

                // It should be a same entity
                if (currentParentId > 0)
                {
                    if (currentParentId != entityNode.EntityDef.Id)
                    {
                        _errorList.Add(error);
                    }
                }
            }
            else
            {
                //Add error message data when service definition 
                _errorList.Add(error);
                iterateChildren = true;
            }

            return iterateChildren;
        }

		/// <summary>
		/// Validate an attribute
		/// </summary>
		/// <param name="attribNode">Attribute node</param>
		/// <param name="currentParentId">Parent entity id</param>
		/// <returns>True if attribute is Ok, otherwise, false.</returns>
		private bool ValidateAttribute(AttributeNode attribNode, ref int currentParentId)
		{
			bool iterateChildren = false;
			IAdvise error = new Error();

			if (attribNode.AttributeDef != null)
			{
				// Add error message data when service definition 
				if (attribNode.NodeError != null)
				{
					this._errorList.Add(error);
				}
				// It should be a same entity
				if (currentParentId > 0)
				{
					// The attribute must belong to the current parent. For example, an attribute
					// of entity 5 relating to entity 9 is checked against 5, and its children are
					// then checked against 9.
					int idParent = attribNode.AttributeDef.Entity.Id;
					if (currentParentId != idParent)
					{
						this._errorList.Add(error);
					}
				}
				// currentParentId is passed by ref, so the caller continues with the related
				// entity.
				currentParentId = attribNode.AttributeDef.RelatedEntity.Id; // the entity that go through!
			}
			else
			{
				//Add error message data when service definition 
				this._errorList.Add(error);
				iterateChildren = true;
			}
			return iterateChildren;
		}
		/// <summary>
		///  Validate a fact defintion
		/// </summary>
		/// <param name="factNode">Fact definition node</param>
		/// <param name="currentParentId">Current parent id</param>
		/// <returns>True if fact is Ok, otherwise, false.</returns>
		private bool ValidateFact(FactNode factNode, ref int currentParentId)
		{
			bool iterateChildren = false;
			IAdvise error = new Error();

			if (factNode.FactDef != null)
			{
				// Add error message data when service definition 
				if (factNode.NodeError != null)
				{
					this._errorList.Add(error);
				}

				// It should be a same entity
				if (currentParentId > 0)
				{
					// The fact's left entity must match the current parent, and its right entity
					// becomes the parent for what follows.
					int idParent = factNode.FactDef.LeftEntity.Id;
					if (currentParentId != idParent)
					{
						this._errorList.Add(error);
					}
				}

				currentParentId = factNode.FactDef.RightEntity.Id; // the entity that go through!
			}
			else
			{
				//Add error message data when service definition
				this._errorList.Add(error);
				iterateChildren = true;
			}

			return iterateChildren;
		}

		/// <summary>
		/// Validate a scope 
		/// </summary>
		/// <param name="scopeAttributeNode">Scope node definition</param>
		/// <param name="currentParentId">Parent entity id</param>
		/// <returns>True if scope attribute is Ok, otherwise, false.</returns>
		private bool ValidateScopeAttribute(AbstractScopeAttributeNode scopeAttributeNode, ref int currentParentId)
		{
			bool iterateChildren = false;
			IAdvise error = new Error();

			if (scopeAttributeNode.ScopeAttributeDef != null)
			{
				// Add error message data when service definition 
				if (scopeAttributeNode.NodeError != null)
				{
					this._errorList.Add(error);
				}
				// It should be a same entity
				if (currentParentId > 0)
				{
                    // Only the first workflow returned for the scope definition is used. This
                    // compares workflow ids, not entity ids, which is why root scope attributes
                    // get a workflow id as their parent.
                    Workflow processByScopeDef = _persistenceManager.Query<Workflow>(string.Format("idScopeDef = {0}", scopeAttributeNode.ScopeAttributeDef.ScopeDefinition.Id) )[0];
					int idParent = processByScopeDef.Id;
					if (currentParentId != idParent)
					{
						this._errorList.Add(error);
					}
				}
				// the entity that go through!
				currentParentId = scopeAttributeNode.ScopeAttributeDef.Entity.Id; 
			}
			else
			{
				//Add error message data when service definition 
				this._errorList.Add(error);
				iterateChildren = true;
			}

			return iterateChildren;
		}

		/// <summary>
		/// Resolves the workflow that owns the message task: through its Task when ElementType is
		/// 0, through its Transition when it is 1. Any other type throws.
		/// </summary>
		private int GetIdWorkflow(int idMessageTaskDef)
		{
			int result = 0;
			if(_messageTaskDef.ElementType == 0){
				Task task = _persistenceManager.Query<Task>(string.Format("idMessageTaskDef = {0}", _messageTaskDef.Id) )[0];
				result = task.Workflow.Id;
			}
			else if(_messageTaskDef.ElementType == 1){
				Transition transition = _persistenceManager.Query<Transition>(string.Format("idMessageTaskDef = {0}", _messageTaskDef.Id) )[0];
				result = transition.Workflow.Id;
			} else {
				throw new System.Exception("BAMESSAGETASKDEF: Item type not supported...");
			}
			return result;
		}
	}
}
