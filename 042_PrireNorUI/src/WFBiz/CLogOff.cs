/*
 * Logs the current user out when the page loads, then redirects to index.html. Before the logout
 * it adjusts the configured remote-user setting, clearing it when quick login is enabled outside a
 * WLS environment or when farm nodes are defined. Services are resolved lazily and cached per page
 * instance.
 */
using System;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.Clustering;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Services.Forms;

namespace PrireNor.UI.WFBiz;

public class CLogOff : System.Web.UI.Page
{
	/// <summary>
	/// Static, so it is resolved once and shared by every request.
	/// </summary>
	private static readonly IBusinessEnvironmentService BusinessEnvironmentService = ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service;

	protected IAuthenticationService m_authenticationService;

	protected PrireNor.Defs.IBLConfiguration m_oBLConfiguration;

	/// <summary>
	/// Resolved on first use and kept in the field until Dispose clears it.
	/// </summary>
	public IAuthenticationService AuthenticationService => m_authenticationService ?? (m_authenticationService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service);

	public PrireNor.Defs.IBLConfiguration oBLConfiguration => m_oBLConfiguration ?? (m_oBLConfiguration = new PrireNor.BL.CBLConfiguration());

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		oBLConfiguration.CheckDefaultRemoteUserParam(Server);
		bool flag = false;
		PrirenorOptions authenticationOptions = AuthenticationService.GetAuthenticationOptions<PrirenorOptions>();
		if (authenticationOptions != null)
		{
			flag = authenticationOptions.EnableQuickLogin;
		}
		// Both branches make the same call: the setting is cleared when quick login is on in a
		// non-WLS environment, or otherwise when farm nodes are defined.
		if (flag && BusinessEnvironmentService.GetCurrentEnvironment().EnvType != EnvironmentType.WLS)
		{
			oBLConfiguration.OverrideDefaultRemoteUserParam("", Server);
		}
		else if (FarmNodesManager.Manager.FarmNodesDefined)
		{
			oBLConfiguration.OverrideDefaultRemoteUserParam("", Server);
		}
		// The logout runs before the redirect so the session is ended before the response is sent.
		AuthenticationService.LogOut(base.Context, SourceLogout.User, "");
		base.Response.Redirect("index.html");
	}

	protected bool NeedsAuthentication()
	{
		// Returns false for Windows and OAuth2 authentication and true for every other type.
		if (AuthenticationService.GetCurrentAuthenticationType() == EAuthenticationType.Windows || AuthenticationService.GetCurrentAuthenticationType() == EAuthenticationType.OAuth2)
		{
			return false;
		}
		return true;
	}

	public override void Dispose()
	{
		m_authenticationService = null;
		base.Dispose();
	}
}
