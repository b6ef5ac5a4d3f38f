/*
 * Turns a message-template binding record into an evaluable binding whose conditions are
 * message-template conditions. The constructor first stores the scope and assignee e-mail, then,
 * in fact mode, resolves the first To XPath into vocabulary contexts and a destination vocabulary
 * item held in templateData. It then wraps every condition record as a CMessageTemplateCondition,
 * passing that templateData. The order matters because the condition loop reads templateData,
 * which stays null unless the To path was resolved first.
 */
using PrireNor.Defs.Templates;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.UI.Util;
using Prirenor.BusinessEntities.Rules.Policies;

namespace PrireNor.Rules.Templates
{
	public class CMessageTemplateBinding: CTemplateBinding
	{
		#region Properties

		/// <summary>
		/// Gets or sets the current assignee e mail.
		/// </summary>
		/// <value>The current assignee e mail.</value>
		public string CurrentAssigneeEMail
		{
			get { return this.currentassigneeemail; }
			set { this.currentassigneeemail = value; }
		}

		/// <summary>
		/// Gets the X paths that refers to the destination 
		/// </summary>
		public string[] ToXPaths
		{
			get { return ((MessageTemplateBindingVO)TemplateBinding).ToXPaths; }
		}

		/// <summary>
		/// Gets the current scope.
		/// </summary>
		/// <value>The current scope.</value>
		public IXPathable CurrentScope
		{
			get{ 
				return currentscope;
			}
		}

		public int IdBaseEntity
		{
			get{
				return this.idBaseEntity;
			}
		}

		private IXPathable currentscope;
		string currentassigneeemail;
		#endregion

		#region Constructors

		public CMessageTemplateBinding(MessageTemplateBindingVO messageTemplateBinding, int idBaseEntity, IXPathable currentScope, string currentEMail) : base(messageTemplateBinding, idBaseEntity)
		{
			this.currentscope = currentScope;
			this.currentassigneeemail = currentEMail;

			// The To path is resolved only when a fact entity id is positive and at least one To
			// XPath exists, and only the first path is used; otherwise templateData stays null and
			// every condition gets an empty xpath.
			if (messageTemplateBinding.IdFactEntity > 0)
			{
				if (messageTemplateBinding.ToXPaths.Length > 0)
				{
					loadVocabularyContexts(messageTemplateBinding.ToXPaths [0]);
				}
			}

			foreach (MessageTemplateConditionVO condition in messageTemplateBinding.Conditions)
			{
				string xpath = "";
				// The xpath handed to each condition is the destination data key only when that
				// data has a context flagged as a fact; in every other case it is empty.
				if (this.templateData != null)
					if (this.templateData.VocabularyContext != null)
						xpath = ((VirtualVocabularyContext)this.templateData.VocabularyContext).IsFact ? this.templateData.Key : string.Empty;

				CMessageTemplateCondition messageTemplateCondition = new CMessageTemplateCondition(condition, xpath, this.templateData, this);
				this.templateConditions.Add(messageTemplateCondition);
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// The base walk returns the path tail left after the last segment that matched a fact,
		/// e.g. "Customer.Email" yields "Email" if "Customer" resolves to a fact. That tail becomes
		/// an NVarChar read item tied to lastContext. Any exception falls back to the full input
		/// path with no context.
		/// </summary>
		protected override string loadVocabularyContexts (string xPath)
		{
			try {
				string xpath = base.loadVocabularyContexts (xPath);
				templateData = new VirtualVocabularyData (xpath, Prirenor.DA.Defs.EDataType.NVarChar, EDestinationUse.Get, lastContext);
				return xpath;
			} catch {
				templateData = new VirtualVocabularyData (xPath, Prirenor.DA.Defs.EDataType.NVarChar, EDestinationUse.Get, null);
				return xPath;
			}
		}
		/// <summary>
		/// Retrieve Vocabulary for MessageTemplate
		/// </summary>
		/// <returns>String with XPath</returns>
		private string LoadDefaultVocabulary ()
		{
			// With an empty path the base walk has no segments, so it only resets
			// vocabularyContexts to an empty list; templateData then gets an empty key and no
			// context.
			string xpath = base.loadVocabularyContexts ("");
			templateData = new VirtualVocabularyData ("", Prirenor.DA.Defs.EDataType.NVarChar, EDestinationUse.Get, null);
			return "";
		}

		#endregion
	}
}
