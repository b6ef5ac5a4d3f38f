/*
 * Exposes two static read-only strings, "loginexternal" and "loginprincipal", for other code to
 * share.
 */
using System;
namespace PrireNor.Authentication.Util
{
	public class ReadUserCookiesSource
	{
		public static readonly String LoginExternal = "loginexternal";
		public static readonly String LoginPrincipal = "loginprincipal";
		public ReadUserCookiesSource()
		{
		}
	}
}
