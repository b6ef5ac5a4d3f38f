/*
 * Defines the base that every AJAX request handler derives from. It holds the site it was built
 * with. Callers run either execute, which returns a JSON object, or executeToString, used when
 * hasStringResult reports true. The base string path returns an empty string and hasStringResult
 * returns false, so a subclass that wants a text reply must override both. CheckUserAuthorization
 * lets a subclass gate its work before it produces any output.
 */
using System;
using System.Collections;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;
using PrireNor.UI.Authorization;
using PrireNor.UI.WFBase;
using Prirenor.Util;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Authorization.Services;

namespace PrireNor.UI.AJAX
{
	/// <summary>
	/// Description about AJAXAction
	/// </summary>
	public abstract class AJAXAction	{
		/// <summary>
		/// Site given at construction. Subclasses read request data, the response and the business
		/// managers from it, and CheckUserAuthorization reads its Request and Response.
		/// </summary>
		protected CSite context;

		/// <summary>
		/// Initializes a new instance of <see cref="AJAXAction"/> class.
		/// </summary>
		/// <param name="context">Site del cuaderno.</param>
		public AJAXAction(CSite context){
			this.context = context;
		}

	/// <summary>
	/// Executes the specificated action
	/// </summary>
	/// <param name="htParams">
	/// Hastable with received parameters
	/// </param>
	/// <returns>
	/// JSONObject with data
	/// </returns>
	public abstract JSONObject execute(Hashtable htParams );

		/// <summary>
		/// Return a String object as response, this method will be called instead of execute when hasStringResult is true
		/// </summary>
		/// <returns>
		/// String as response
		/// </returns>
		/// <param name="htParams">Params received.</param>
		public virtual string executeToString(Hashtable htParams)
		{
			return string.Empty;
		}

		/// <summary>
		/// Represents the user authorization to execute the current request process.
		/// </summary>
		/// <param name="pages">
		/// List of authorization page values that represents possible authorized
		/// execution of the request process. ALl the page must be associated with 
		/// permission to perform the request.
		/// </param>
		protected void CheckUserAuthorization(params AuthorizationPages[] pages)
		{
			// The validator is resolved through the global service locator on every call. The log
			// info is passed as a delegate, so the request path and the concrete handler's type
			// name are built only if the validator invokes it.
			ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationAjaxValidator>.Service.CheckUserAuthorization(
				context.Response,
				() => new AuthorizationPageLogInfo(context.Request.Path, this.GetType().FullName),
				pages);
		}

		/// <summary>
		/// Indica a la clase que hará cast que se debe usar el método executeToString
		/// </summary>
		/// <returns>
		/// Indica si hay un texto de respuesta
		/// </returns>
		public virtual bool hasStringResult(){return false;}
	}
}
