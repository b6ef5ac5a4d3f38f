/*
 * Data facade for letter and message template bindings: queries bindings by a caller-supplied
 * filter, checks whether any letter exists, and deletes bindings together with their dependent
 * rows.
 */
using System.Collections.Generic;

using Vision.Persistence;

using PrireNor.BusinessEntities.Templates;

namespace PrireNor.DataServices.Templates
{
	public sealed class TemplateDataFacade : BaseDataFacade
	{
		#region Constructor
		internal TemplateDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region Methods/Functions

        /// <summary>
        /// The filter string is passed to the persistence manager unchanged.
        /// </summary>
        public List<LetterBinding> GetLetterBinding(string queryFilter)
        {
            return _persistenceManager.Query<LetterBinding>(queryFilter);
        }

		/// <summary>
		/// Loads every letter just to test the count, so the cost grows with the number of letters.
		/// </summary>
		public bool HasLetters()
		{
			List<Letter> letters = _persistenceManager.Query<Letter>(string.Empty);
			
			return letters.Count > 0;
		}

		public void DeleteLetterBinding(LetterBinding letterBinding)
		{
			// Deletes dependent:
			// 1. Delete conditions
			_persistenceManager.Delete<LetterCondition>(
				string.Format("IdLetterBinding = {0}", letterBinding.IdLetterBinding));

			// 2. Delete letter Bindings
			_persistenceManager.Delete(letterBinding);
		}
		/// <summary>
		/// Dependents are removed by a filter on the binding id before the binding itself; the
		/// binding's own Delete comes last in both delete methods.
		/// </summary>
		public void DeleteMessageTemplateBinding(MessageTemplateBinding templateBinding)
		{
			// Deletes dependent:
			// 1. Delete conditions
			_persistenceManager.Delete<MessageTemplateCondition>(
				string.Format("IdMessageTemplateBinding = {0}", templateBinding.IdMessageTemplateBinding));
			// 2. Delete Message template
			_persistenceManager.Delete<MessageTemplate>(
				string.Format("IdMessageTemplateBinding = {0}", templateBinding.IdMessageTemplateBinding));

			// 3. Delete message template binding
			_persistenceManager.Delete(templateBinding);
		}
		#endregion
	}
}
