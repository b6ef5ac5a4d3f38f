/*
 * Backs the decision-table editing page by loading a decision table through the business-policy
 * layer and saving it back. On load, business-key arguments are turned into values a user can
 * read, and the table is serialized into XmlCode for the client. On save, the arguments are turned
 * back into business-key form, and the table is then either added or updated. The overridden
 * members work on fields inherited from CBusinessPolicyItem: policyItem, isNew, the policy ids and
 * oUser. The class also emits HTML for three context menus and a script that fills an operator
 * combo.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Metadata.BusinessRules.Policies;
using System;
using System.Collections;
using System.Web.UI;

namespace PrireNor.UI.BusinessPolicies
{
	public class CBusinessDecisionTable : CBusinessPolicyItem
	{
		/// <summary>
		/// Typed view of the inherited policyItem; the cast throws if policyItem holds another
		/// PolicyItemVO kind.
		/// </summary>
		public DecisionTableVO DecisionTable 
		{
			get
			{
				return (DecisionTableVO)policyItem;
			}
		}
		protected override void SavePolicyItem() 
		{
			// The serializer is built from the table and the posted XmlCode before the translation
			// below changes the arguments.
			var DTSeria = new DecisionTableSerializer(SerializerFactoryManager.Instance.GetSerializerFactory(0), (DecisionTableVO)policyItem) { XmlCode = this.policyItem.XmlCode };
			// TranslateToSavable edits the cells in place and returns the same instance, so this
			// assignment keeps policyItem on that object.
			policyItem = BusinessKeyTranslator.TranslateToSavable((DecisionTableVO)policyItem);
			// A new item is inserted and the browser is redirected to this page with the generated
			// idPolicyItem added to the query string.
			if(isNew)
			{
				Guid idPolicyItem = this.oBLBusinessPolicy.addPolicyItem(this.idPolicy,this.idPolicyVersion,this.idParentPrecondition,this.policyItem,this.oUser.idUser);
				Response.Redirect("BusinessDecisionTable.aspx?idPolicy=" + this.idPolicy + "&idPolicyVersion=" + this.idPolicyVersion + "&idParentPrecondition=" + idParentPrecondition + "&idPolicyItem=" + idPolicyItem);
			}
			else
			{
				this.oBLBusinessPolicy.updatePolicyItem(this.policyItem,this.oUser.idUser);
			}
		}

		protected override PolicyItemVO LoadPolicyItem()
		{
			PolicyItemVO dtVO = this.oBLBusinessPolicy.getDecisionTable(this.idPolicyItem,this.idPolicy, this.oUser.Credential);
			var serializerFactory = SerializerFactoryManager.Instance.GetSerializerFactory(0);

			// Translation runs before serialization, so the XmlCode sent to the page carries the
			// readable values and not surrogate keys.
			dtVO = BusinessKeyTranslator.TranslateToDisplayable((DecisionTableVO)dtVO);

			var DTSerialize = new DecisionTableSerializer(serializerFactory, (DecisionTableVO)dtVO);
			dtVO.XmlCode = DTSerialize.XmlCode;
			return dtVO;
		}
		protected override PolicyItemVO CreatePolicyItem()
		{
			return new DecisionTableVO();
		}
		
		// Agregadas para establecer el menu contextual
		protected string GetColumnContextMenu()
		{
			// Each menu has a fixed client id and width 200; item labels come from the resource
			// manager, and a click calls the named client-side JavaScript function.
			PrireNor.Render.Util.WPContextMenu Menu = new PrireNor.Render.Util.WPContextMenu("popupMenuColumn", 200);
			Menu.AddItem(new PrireNor.Render.Util.WPContextMenuItem(PrireNor.Render.Util.CResourceManager.RM.GetString("BusinessPolicies_DecisionTable_DeleteColumn"), this.PathToBaseDirectory + "img/WorkPortal/ContextMenu/CMDelete.png", "deleteColumn();"));
			return Menu.GetHTML();
		}
		protected string GetCellContextMenu()
		{
			PrireNor.Render.Util.WPContextMenu Menu = new PrireNor.Render.Util.WPContextMenu("popupMenuCell", 200);
			Menu.AddItem(new PrireNor.Render.Util.WPContextMenuItem(PrireNor.Render.Util.CResourceManager.RM.GetString("BusinessPolicies_DecisionTable_DeleteRow"), this.PathToBaseDirectory + "img/WorkPortal/ContextMenu/CMDelete.png", "deleteCell();"));
			return Menu.GetHTML();
		}
		protected string GetDuplicableCellContextMenu()
		{
			// Unlike the other two menus, this one offers two items: add a new cell and delete the
			// row.
			PrireNor.Render.Util.WPContextMenu Menu = new PrireNor.Render.Util.WPContextMenu("popupMenuDuplicableCell", 200);
			Menu.AddItem(new PrireNor.Render.Util.WPContextMenuItem(PrireNor.Render.Util.CResourceManager.RM.GetString("BusinessPolicies_DecisionTable_AddNewCell"), this.PathToBaseDirectory + "img/WorkPortal/ContextMenu/CMCreate.png", "duplicateCell();"));
			Menu.AddItem(new PrireNor.Render.Util.WPContextMenuItem(PrireNor.Render.Util.CResourceManager.RM.GetString("BusinessPolicies_DecisionTable_DeleteRow"), this.PathToBaseDirectory + "img/WorkPortal/ContextMenu/CMDelete.png", "deleteCell();"));
			return Menu.GetHTML();
		}

		/// <summary>
		/// Emits one block per operator that creates an OPTION and adds it to the element with id
		/// operatorComboName. For example, Id 3 with Expression '=' yields oOption3.text='=' and
		/// oOption3.value='3'.
		/// </summary>
		protected override string GetOperatorComboScript(string operatorComboName)
		{
			ArrayList operators = OperatorManager.getInstance().getOperators();
			string script = "";
			foreach(OperatorVO crt_operator in  operators)
			{
				string auxName = "oOption" + crt_operator.Id;
				script += auxName + " = document.createElement('OPTION');\r\n";
				script += auxName + ".text='" + crt_operator.Expression + "';\r\n";
				script += auxName + ".value='" + crt_operator.Id + "';\r\n";
				script += "document.getElementById('" + operatorComboName + "').options.add(" + auxName + ");\r\n";
			}
			return script;
		}
	}
}
