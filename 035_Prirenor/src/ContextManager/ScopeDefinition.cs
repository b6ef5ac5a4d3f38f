using System.Collections;
using PrireNor.PAL.BeanUtils;
using PrireNor.Web.Interfaces.ContextManager;

namespace PrireNor.ContextManager
{
	/// <summary>
	/// Definition of a process scope (BAScopeDef) with its items, as ScopeDA builds it.
	/// </summary>
	public class ScopeDefinition : IScopeDefinition
	{
		private int id;
		private string application;
		private int idWorkflow;
		private ArrayList items = new ArrayList();

		public int getId() { return id; }
		public void setId(int id) { this.id = id; }

		public string getApplication() { return application; }
		public void setApplication(string application) { this.application = application; }

		public int getIdWorkflow() { return idWorkflow; }
		public void setIdWorkflow(int idWorkflow) { this.idWorkflow = idWorkflow; }

		public ArrayList getItems() { return items; }
		public void addItem(ScopeItemDefinition item) { items.Add(item); }

		/// <summary>
		/// Reads a definition written as id, application, workflow id, item count and the items.
		/// No writer of this format is in the tree; the order follows the fields above.
		/// </summary>
		public static ScopeDefinition ndeserialize(BAObjectInputStream ois)
		{
			ScopeDefinition definition = new ScopeDefinition();
			definition.id = ois.readInt();
			definition.application = (string)ois.readObject();
			definition.idWorkflow = ois.readInt();
			int count = ois.readInt();
			for (int i = 0; i < count; i++)
			{
				ScopeItemDefinition item = ScopeItemDefinition.ndeserialize(ois);
				item.setScopeDefinition(definition);
				definition.addItem(item);
			}
			return definition;
		}
	}
}
