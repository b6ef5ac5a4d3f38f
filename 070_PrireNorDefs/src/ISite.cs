using System;
using System.Globalization;

namespace PrireNor.Defs
{

	/// <summary>
	/// Page context that wraps the request, response and server objects, along with the user's
	/// culture and the business-layer services that rendering code uses.
	/// </summary>
	public interface ISite
        {

                #region Metodos Response

		/// <summary>
		/// Writes html code
		/// </summary>
		/// <param name="s">Html Source</param>
		void RespWrite(string s);

		#endregion

		#region Publics Properties

		/// <summary>
		/// Gets the request for this context
		/// </summary>
		IHttpRequest Request { get; }

		/// <summary>
		/// Gets the response for this context
		/// </summary>
		IHttpResponse Response { get; }

		/// <summary>
		/// Gets the server object for this context
		/// </summary>
		IHttpServerUtility Server { get; }

		/// <summary>
		/// returns the culture attached to the page context
		/// </summary>
		CultureInfo CurrentUICulture { get; }

		/// <summary>
		/// Gets the user's currency culture object
		/// </summary>
		CultureInfo CurrencyCulture { get; }

		/// <summary>
		/// Gets the URLEncoded string of the URL for Prirenor's Web Application
		/// </summary>
		string BAURLEncoded { get; }

		/// <summary>
		/// gets the alignment for the buttons, right for Arabic or left
		/// </summary>
		string ButtonsAlignment { get; }

		/// <summary>
		/// Gets the URL of the Prirenor Web Application
		/// </summary>
		string URL { get; }

		/// <summary>
		/// Gets the path used to upload the files
		/// </summary>
		string sPathUpLoad { get; }

		/// <summary>
		/// Gets the BL Entity
		/// </summary>
		IBLEntity oBLEntity { get; }

		/// <summary>
		/// Gets the BL WorPortal
		/// </summary>
		IBLWorkPortal oBLWorkPortal { get; }

		/// <summary>
		/// Gets the BL Authorization
		/// </summary>
		IBLAuthorization oBLAuthorization { get; }

		/// <summary>
		/// Gets the BL Globalization
		/// </summary>
		IBLGlobalization oBLGlobalization { get; }

		/// <summary>
		/// Gets the BL Content Manager
		/// </summary>
		IBLContentManager oBLContentManager { get; }
		#endregion

		/// <summary>
		/// Gets the basic user manager object
		/// </summary>
		Organization.IBasicUserManager oBasicUserManager { get; }

		/// <summary>
		/// Gets the URL of the Prirenor Web Application
		/// </summary>
		string URLEncoded { get; }

		/// <summary>
		/// Returns the User Object stored within the session
		/// </summary>
		object GetUserObject();

		/// <summary>
		/// Returns the Item object created by the user logged in
		/// </summary>
		object GetItemObject();

		/// <summary>
		/// Returns the MagicForm object by reference
		/// </summary>
		object GetMagicFormInstance();

		/// <summary>
		/// Gets a fully qualified URL of the LorbeRiaApplication
		/// </summary>
		/// <param name="sURL">Resource</param>
		string GetBAURL(string sURL);

		/// <summary>
		/// Builds encoded URLs to Prirenor's Web Application
		/// </summary>
		/// <param name="sURL">Resource</param>
		string BuildBAURLEncoded(string sURL);

		/// <summary>
		/// Backup property
		/// </summary>
		bool EnableViewState { get; set; }

		#region Functions

		/// <summary>
		/// Converts a C# DateTime object into a string that represents
		/// a short date according to the users culture preferences 
		/// If the system can not convert the date to the user culture preference then uses the server culture preference.
		/// </summary>
		/// <param name="oDate">This object should a DateTime, or it will be tried 
		/// to be converted to a DateTime object.If the oDate object can not be converted to a DateTime 
		/// then the same object in string format will be passed back.</param>
		/// <param name="bHour">Adds hour to the date if true</param>
		/// <returns>"12/31/2004"</returns>
		string ShortDate(object oDate, bool bHour);

		/// <summary>
		/// Converts a C# DateTime object into a string that represents
		/// a long date according to the users culture preferences 
		/// If the system can not convert the date to the user culture preference then uses the server culture preference.
		/// </summary>
		/// <param name="oDate">This object should a DateTime, or it will be tried 
		/// to be converted to a DateTime object.If the oDate object can not be converted to a DateTime 
		/// then the same object in string format will be passed back.</param>
		/// <param name="bHour">Adds hour to the date if true</param>
		/// <returns>"December 31 of 2004"</returns>
		string LongDate(object oDate, bool bHour);

		/// <summary>
		/// Renders a script to display a ballon help
		/// </summary>
		/// <param name="sBallonTitle">Title of the ballon</param>
		/// <param name="sBallonText">Body of the ballon</param>
		void Ballon(string sBallonTitle, string sBallonText);

		/// <summary>
		/// Renders a script to display a ballon help
		/// </summary>
		/// <param name="sHelpTitle">Title of the ballon</param>
		/// <param name="sHelpText">Body of the ballon</param>
		/// <param name="sImage">Image name or id </param>
		/// <param name="iHelpType">Type of ballon to use</param>
		void Ballon(string sHelpTitle, string sHelpText, string sImage,int iHelpType);

		/// <summary>
		/// Handler to fill data in a magic form field
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event parameters</param>
		void FieldRenderCase(object sender, CFieldRenderHookArgs e);
		#endregion

		#region Web.Config settings

		/// <summary>
		/// Returns the value of an appsetting stored in the web.config file
		/// </summary>
		/// <param name="sKey">Key name</param>
		string ReadAppSettings(string sKey);

		/// <summary>
		/// Returns the value of an appsetting stored in the web.config file
		/// </summary>
		/// <param name="sKey">Key name</param>
		/// <param name="sDefaultValue">Default value to return if the key is blank</param>
		string ReadAppSettings(string sKey, string sDefaultValue);

		#endregion

		/// <summary>
		/// Turns a virtual path into a physical file path, the same way Server.MapPath does.
		/// </summary>
		string MapPath(string input);
	}
}
