/*
 * Maps each render-model control to its XML renderer by testing the control's runtime type in a
 * fixed order and returning the first match. The factory is a singleton created on first access to
 * Instance. Page, form, group and tab renderers are handed to the inherited DecorateContainer
 * after they are built. Query-form controls go to QFXMLControlFactory. When no branch matches, the
 * caller gets null.
 */
using PrireNor.Render.View.Xml.QueryForm;
using PrireNor.Render.Controls.QueryForm;
using PrireNor.Render.Controls;
using XMLControlFactory = PrireNor.Render.View.Xml.XMLControlFactory;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class is the one in charge to create XML Controls
	/// Singleton
	/// </summary>
	public class XMLControlFactory : ControlFactory
	{
		private XMLControlFactory()
		{
		}
		/// <summary>
		/// Stays null until Instance is first read.
		/// </summary>
		private static XMLControlFactory instance;
		public static XMLControlFactory Instance
		{
			get
			{
				// The assignment inside the conditional stores the new factory, so later reads
				// return the same object.
				return (instance == null) ? instance = new XMLControlFactory() : instance;
			}
		}
		/// <summary>
		/// Creates the XML renderer for the given control
		/// </summary>
		/// <param name="control">Control to render</param>
		/// <returns>The renderer, or null when the control is not supported</returns>
		public override ControlRender GetControl(GenericControl control)
		{
			if (control is BasicPage)
			{
				BasicPage basicPage = (BasicPage) control;
				XMLPage page = new XMLPage(basicPage);
				// DecorateContainer's result is cast back to XMLPage, so for a page it must return
				// an XMLPage or the cast throws.
				page = (XMLPage) DecorateContainer(basicPage, page);
				return page;
			}
			else if (control is QFInternalField || control is QFControl)
			{
				// Both query-form kinds are tested before the general control types below.
				return QFXMLControlFactory.GetControl(control);
			}
			else if (control is Button)
			{
				return new XMLButton((Button) control);
			}
			else if (control is Check)
			{
				return new XMLCheck((Check) control);
			}
			else if (control is DateTime)
			{
				return new XMLDateTime((DateTime) control);
			}
			else if (control is Date)
			{
				return new XMLDate((Date) control);
			}
			else if (control is FormControl)
			{
				XMLForm form = new XMLForm((FormControl) control);
				DecorateContainer((FormControl) control, form);
				return form;
			}
			else if (control is Hidden)
			{
				return new XMLHidden((Hidden) control);
			}
			else if (control is Label)
			{
				return new XMLLabel((Label) control);
			}
			else if (control is Money)
			{
				return new XMLMoney((Money) control);
			}
			else if (control is Numeric)
			{
				return new XMLNumeric((Numeric) control);
			}
			else if (control is ExtendedText)
			{
				return new XMLExtendedText((ExtendedText) control);
			}
			else if (control is Text)
			{
				return new XMLText((Text) control);
			}
			else if (control is YesNo)
			{
				return new XMLYesNo((YesNo) control);
			}
			else if (control is Container)
			{
				Container container = (Container) control;
				XMLContainer result = null;
				// Only Group and Tab construct a renderer here.
				switch (container.ContainerType)
				{
					case EContainerType.Group: 
						result = new XMLGroup(container);
						break;
					case EContainerType.Tab: 
						result = new XMLTab(container);
						break;
				}
				DecorateContainer((Container) control, result);
				return result;
			}
			else if (control is List)
			{
				List list = (List) control;
				XMLControl result = null;
				// RenderType picks the renderer. For Dynamic and Favorites the control must really
				// be a DynamicCombo or FavoritesCombo, or the cast throws. Any other RenderType
				// leaves the result null.
				switch (list.RenderType)
				{
					case EComboType.ComboIDescription: 
						result = new XMLComboBox((Control) control);
						break;
					case EComboType.ComboRadio: 
						result = new XMLComboInput((Control) control);
						break;
					case EComboType.Radio: 
						result = new XMLRadio((Control) control);
						break;
					case EComboType.Dynamic: 
						result = new XMLDynamicCombo((DynamicCombo) control);
						break;
					case EComboType.Favorites: 
						result = new XMLFavoritesCombo((FavoritesCombo) control);
						break;
				}
				return result;
			}
			else if (control is Association)
			{
				return new XMLAssociation((Association) control);
			}
			else if (control is JoinSearch)
			{
				return new XMLJoinSearch((JoinSearch) control);
			}
			else if (control is JoinSearchDialog)
			{
				return new XMLJoinSearchDialog((JoinSearchDialog) control);
			}
			else if (control is Letter)
			{
				return new XMLLetter((Letter) control);
			}
			else if (control is Link)
			{
				return new XMLLink((Link) control);
			}
			else if (control is Upload)
			{
				return new XMLUpload((Upload) control);
			}
			else if (control is SearchList)
			{
				return new XMLSearchList((SearchList) control);
			}
			else if (control is UserField)
			{
				return new XMLUserField((UserField) control);
			}
			else if (control is JoinGrid)
			{
				// Only these two JoinGrid subtypes have renderers.
				if (control is JoinGridSM)
				{
					return new XMLJoinGridSM((JoinGrid) control);
				}
				if (control is JoinGridMM)
				{
					return new XMLJoinGridMM((JoinGrid) control);
				}
			}
			// This is a separate if, not an else-if, so a JoinGrid that is neither subtype still
			// falls through to this test and then to null.
			if (control is CaseSummary)
			{
				return new XMLCaseSummary((CaseSummary) control);
			}
			return null;
		}
	}
}
