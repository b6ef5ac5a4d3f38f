using System;
using System.Data;
using System.Web.UI;

namespace PrireNor.Defs
{
	/// <summary>
	/// Defines the contract of any Magic Form
	/// </summary>
	public interface IMagicForm
	{
		
		/// <summary>
		/// Renders all components necessaries form the Magic Form 
		/// </summary>
		void RenderForm();

		/// <summary>
		/// Gets the Magic Form values entered
		/// </summary>
		void ProcessForm();

		/// <summary>
		/// Gets the Magic Form values entered
		/// </summary>
		/// <param name="bDefaultForm">Indicates if the form contains default behavior or get the input from another source</param>
		void ProcessForm(bool bDefaultForm);

		/// <summary>
		/// Renders the Application selector control
		/// </summary>
		/// <param name="idOrg">organization Id</param>
		/// <param name="PageContext"> page context to render the control</param>
		void dApplicationInternal(int idOrg, ISite PageContext);		

		/// <summary>
		/// Renders the category selector control
		/// </summary>
		/// <param name="idApplication">Application ID</param>
		/// <param name="bRedirectOnSingleCat">Redirect to the existing category of the application</param>
		/// <param name="PageContext">PageContext to render the control</param>
		void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext);

		/// <summary>
		/// Renders the category selector control
		/// </summary>
		/// <param name="idApplication">Application ID</param>
		/// <param name="bRedirectOnSingleCat">Redirect to the existing category of the application</param>
		/// <param name="PageContext">PageContext to render the control</param>
		/// <param name="processTypes">Type of Processes to display</param>
		void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, EProcessType processTypes);

		/// <summary>
		/// Render a Date time properties control
		/// </summary>
		/// <param name="sDisplay">Description Caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Datate value</param>
		/// <param name="bHour">Include hour</param>
		void dDateTime( object sDisplay, object sName, object sValue, bool bHour );

		/// <summary>
		/// Renders a text render controls
		/// </summary>
		/// <param name="sDisplay">Description caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Inner text</param>
		/// <param name="iLong">Text's max length. If set to 0, no limit will be apply to the length</param>
		/// <param name="sDesc">Strings used in validation message when the required property is set to true</param>
		void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc);

		/// <summary>
		/// Renders a text render controls set to a particular form
		/// </summary>
		/// <param name="sDisplay">Description caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Control's inner text</param>
		/// <param name="iLong">Text's max length. If set to 0, no limit will be apply to the length</param>
		/// <param name="sDesc">Strings used in validation message when the required property is set to true</param>
		/// <param name="sNamePrefix">Prefix to be added to sName to fix it into the Magic Form</param>
		void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc, object sNamePrefix);

		/// <summary>
		/// Renders a numeric input control
		/// </summary>
		/// <param name="sDisplay">Description caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Control's inner text</param>
		void dNumeric(object sDisplay, object sName, object sValue);

		/// <summary>
		/// Renders a numeric input control set to a particular form
		/// </summary>
		/// <param name="sDisplay">Description caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Control's inner text</param>
		/// <param name="sNamePrefix">Prefix to be added to sName to fix it into the Magic Form</param>
		void dNumeric(object sDisplay, object sName, object sValue, object sNamePrefix);

		/// <summary>
		/// Renders a money input setting
		/// </summary>
		/// <param name="sDisplay">Description caption</param>
		/// <param name="sName">Control's ID</param>
		/// <param name="sValue">Control's inner text</param>
		void dMoney(object sDisplay, object sName, object sValue);

		/// <summary>
		/// Render a required JS
		/// </summary>
		/// <param name="sPF">Property Form structure to apply</param>		
		string RequiredJS(SPropertyForm sPF);

		/// <summary>
		/// Gets the controls ID
		/// </summary>
		string GetItemSeparator(string sTagContent, string sCaption);

		/// <summary>
		/// Obtains the required information to render a property
		/// </summary>
		/// <param name="drPD">Data row wich contains the property information</param>
		/// <param name="isInGrid">Specify if the property is in a grid</param>
		/// <param name="bEditable">Specify if the property is editable</param>
		/// <param name="sEntityContext">Saves the entity name for which the record should be created.
		/// if the record is created statically, only the parameters draw and sName are needed</param>
		SPropertyForm FillPropertyVars(DataRow drPD, bool isInGrid, bool bEditable, string sEntityContext);

		/// <summary>
		/// Append the specific property comparation
		/// </summary>
		/// <param name="sPF">Property form information</param>
		void AppendVerifyScript(ref SPropertyForm sPF);

		/// <summary>
		/// Renders the property descriptions for edition
		/// </summary>
		/// <param name="dtPD">DataTable with the property descriptions</param>
		/// <param name="bEditable">Specify if the properties are editable</param>
		/// <param name="sEntityContext">Entity name for which the record is rendered</param>
		void RenderPropertyDescEdit(DataTable dtPD, bool bEditable, string sEntityContext);

		/// <summary>
		/// Renders the property descriptions to add a record
		/// </summary>
		/// <param name="dtPD">DataTable with the property descriptions</param>
		/// <param name="bEditable">Specify if the properties are editable</param>
		/// <param name="sEntityContext">Entity name for which the record is rendered</param>
		void RenderPropertyDescAdd(DataTable dtPD, bool bEditable, string sEntityContext);

		/// <summary>
		/// Renders the property descriptions
		/// </summary>
		void RenderPropertyDesc();

		/// <summary>
		/// Renders the property descriptions
		/// </summary>
		/// <param name="dtPD">DataTable with the property descriptions</param>
		/// <param name="bEditable">Specify if the properties are editable</param>
		/// <param name="sEntityContext">Entity name for which the record is rendered</param>
		void RenderPropertyDesc(DataTable dtPD, bool bEditable, string sEntityContext);
	}
}
