/*
 * Pairs a looked-up user with any exception raised while obtaining it.
 */
using PrireNor.Organization;
using System;

namespace PrireNor.Authentication.Authenticator.Federate.Providers.Saml2
{
    public class CUserWrapper
    {
        public CUser User { get; set; }
        public Exception Exception { get; set; }
    }
}
