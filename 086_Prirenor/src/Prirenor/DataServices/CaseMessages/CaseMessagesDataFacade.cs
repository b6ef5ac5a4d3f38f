/*
 * Reads, creates and updates case messages and category colors through the persistence manager,
 * and fills the category color table with six default rows the first time a read finds it empty.
 * Both GetCategoryColor overloads go through that seeding check, so any color read can insert
 * rows. The inserts use a separate data provider rather than the persistence manager.
 */
using System;
using System.Collections.Generic;
using Vision.DA;
using Vision.Persistence.Exceptions;
using Vision.Persistence;
using Vision.Trace;

using PrireNor.BusinessEntities.CaseMessages;
using Vision.Defs;

namespace PrireNor.DataServices.CaseMessages
{
	public class CaseMessagesDataFacade:BaseDataFacade
	{
		internal CaseMessagesDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext) : base(persistenceManager, parentDataContext)
		{ 
		}

		public CaseMessage GetCaseMessage(string radNumber)
		{
			CaseMessage caseMessage = null;
			try
			{
				// Single quotes are doubled so the value stays inside the quoted literal of the
				// filter; a null number formats as empty text.
				string safeRadNumber = radNumber == null ? null : radNumber.Replace("'", "''");
				List<CaseMessage> messages = _persistenceManager.Query<CaseMessage>(string.Format("radNumber = '{0}'", safeRadNumber));
				// Only the first match is returned; when nothing matches, or the query throws
				// InstanceNotFoundException, the result is null.
				if (messages != null && messages.Count > 0)
				{
					caseMessage = messages[0];
				}
			}
			catch (InstanceNotFoundException)
			{
			}

			return caseMessage;
		}

		/// <summary>
		/// Create case message
		/// </summary>
		/// <param name="message"></param>
		public void CreateMessage(CaseMessage message)
		{
			// The key is assigned before Create so the new row carries it; any key already on the
			// message is overwritten.
			message.IdCaseComment = CKeyGenerator.GetKey("CASECOMMENTS");
			_persistenceManager.Create(message);
		}

		public void UpdateMessage(CaseMessage message)
		{
			_persistenceManager.Update(message);
		}

		public List<CategoryColor> GetCategoryColor()
		{
			List<CategoryColor> categoryColor = _persistenceManager.Query<CategoryColor>(string.Empty);
			// An empty table is seeded with the six default colors and then queried again.
			if (categoryColor == null || categoryColor.Count == 0)
			{
				InitializeCategoryColor();
				categoryColor = _persistenceManager.Query<CategoryColor>(string.Empty);
			}
			return categoryColor;
		}

		public CategoryColor GetCategoryColor(int idCategoryColor)
		{
			List<CategoryColor> categoryColor = GetCategoryColor();
			// The argument is a position in the returned list, not matched against a stored id: 2
			// picks the third element in query order, and a value outside 0..Count-1 throws
			// ArgumentOutOfRangeException.
			return categoryColor[idCategoryColor];
		}

		public void UpdateCategoryColor(CategoryColor categoryColor)
		{
			_persistenceManager.Update(categoryColor);
		}

		private void InitializeCategoryColor()
		{
			CreateCategoryColor(0, "ORANGE");
			CreateCategoryColor(1, "RED");
			CreateCategoryColor(2, "YELLOW");
			CreateCategoryColor(3, "BLUE");
			CreateCategoryColor(4, "PURPLE");
			CreateCategoryColor(5, "GREEN");
		}

		private void CreateCategoryColor(int idCategoryColor, string categoryColorName)
		{
			// Values are inserted positionally, id first and then name.
			IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
			string query = string.Format("insert into COMMENTCATEGORY values ({0}, '{1}')", idCategoryColor, categoryColorName);
			dataProvider.ExecuteQuery(query);
		}
	}
}
