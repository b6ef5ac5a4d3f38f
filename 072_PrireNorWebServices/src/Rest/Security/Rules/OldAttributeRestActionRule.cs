/*
 * Takes a one-time snapshot of the authorization attributes on a RestActionContext's class
 * (ClassContainer) and method. It exposes that snapshot as read-only flags plus the distinct
 * OAuth2 scopes declared at each level. The constructor stores its arguments and runs Init, which
 * reads the attributes by reflection once and never recomputes them. That fixed state is what lets
 * the filter cache one instance per action key. The rule classes and OldRuleTool combine these
 * flags to choose between anonymous, authenticated, OAuth2 and hybrid access.
 */
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.CustomAttributes;
using Prirenor.Web.RestServices.Framework.UrlResolution.Definitions.Models;
using Prirenor.DA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Http;
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rest context rule. Check if context has authenticate attribute.
    /// </summary>
    public class OldAttributeRestActionRule : IOldAttributeRestActionRule
    {
        /// <summary>
        /// Method information.
        /// </summary>
        private readonly RestActionContext _actionContext;

        /// <summary>
        /// Request stored in UnitWork
        /// </summary>
        private readonly HttpContext _httpContext;

        /// <summary>
        /// Indicates wether method has the AllowAnonymousAttribute
        /// </summary>
        private bool _hasAllowAnonymousMethodAttribute;

        /// <summary>
        /// Indicates wether class has the AllowAnonymousAttribute
        /// </summary>
        private bool _hasAllowAnonymousClassAttribute;

        /// <summary>
        /// Indicates wether class has the AllowUserAuthenticatedAttribute
        /// </summary>
        private bool _hasAllowUserAuthenticatedClassAttribute;

        /// <summary>
        /// Indicates wether method has the AllowUserAuthenticatedAttribute
        /// </summary>
        private bool _hasAllowUserAuthenticatedMethodAttribute;

        /// <summary>
        /// Indicates wether class has the AllowOAuth2Attribute
        /// </summary>
        private bool _hasAllowOAuth2ClassAttribute;

        /// <summary>
        /// Indicates wether method has the AllowOAuth2Attribute
        /// </summary>
        private bool _hasAllowOAuth2MethodAttribute;

        /// <summary>
        /// Indicates wether class has the OAuth2ScopeAttribute
        /// </summary>
        private bool _hasOAuth2ScopeClassAttribute;

        /// <summary>
        /// Indicates wether method has the OAuth2ScopeAttribute
        /// </summary>
        private bool _hasOAuth2ScopeMethodAttribute;

        /// <summary>
        /// Indicates wether Class has the authorization attribute
        /// </summary>
        private bool _classWhitoutAttribute;

        /// <summary>
        /// Indicates wether method has the authorization attribute
        /// </summary>
        private bool _methodWhitoutAttribute;

        /// <summary>
        /// Provides the scopes defined for allowing to acceess only resources with exact permissions
        /// </summary>
        private List<OAuth2Scope> _classOAuth2Scopes;

        /// <summary>
        /// Provides the scopes defined for allowing to acceess only resources with exact permissions
        /// </summary>
        private List<OAuth2Scope> _methodOAuth2Scopes;

        /// <summary>
        /// RestActionContextRule constructor.
        /// </summary>
        /// <param name="actionContext">
        /// Action context that has the request.
        /// </param>
        /// <param name="httpContext">
        /// Request stored in UnitWork
        /// </param>
        public OldAttributeRestActionRule(RestActionContext actionContext, HttpContext httpContext)
        {
            _actionContext = actionContext;
            // The HTTP context is only stored: none of the flags or scope lists read it.
            _httpContext = httpContext;
            // Init has to run after _actionContext is assigned, because every evaluator it calls
            // reads that field.
            Init();
        }

        /// <summary>
        /// Indicates wether class has the AllowAnonymousAttribute
        /// </summary>
        public bool HasAllowAnonymousClassAttribute
        {
            get
            {
                return _hasAllowAnonymousClassAttribute;
            }
        }

        /// <summary>
        /// Indicates wether method has the AllowAnonymousAttribute
        /// </summary>
        public bool HasAllowAnonymousMethodAttribute
        {
            get
            {
                return _hasAllowAnonymousMethodAttribute;
            }
        }

        /// <summary>
        /// Indicates wether class has the AllowUserAuthenticatedAttribute
        /// </summary>
        public bool HasAllowUserAuthenticatedClassAttribute
        {
            get
            {
                return _hasAllowUserAuthenticatedClassAttribute;
            }
        }

        /// <summary>
        /// Indicates wether method has the AllowUserAuthenticatedAttribute
        /// </summary>
        public bool HasUserAuthenticatedMethodAttribute
        {
            get
            {
                return _hasAllowUserAuthenticatedMethodAttribute;
            }
        }

        /// <summary>
        /// Indicates whether class has the AllowOAuth2Attribute
        /// </summary>
        public bool HasAllowOAuth2ClassAttribute
        {
            get
            {
                return _hasAllowOAuth2ClassAttribute;
            }
        }

        /// <summary>
        /// Indicates wether method has the AllowOAuth2Attribute
        /// </summary>
        public bool HasAllowOAuth2MethodAttribute
        {
            get
            {
                return _hasAllowOAuth2MethodAttribute;
            }
        }

        /// <summary>
        /// Indicates whether class has the OAuth2ScopeAttribute
        /// </summary>
        public bool HasOAuth2ScopeClassAttribute
        {
            get
            {
                return _hasOAuth2ScopeClassAttribute;
            }
        }

        /// <summary>
        /// Indicates wether method has the OAuth2ScopeAttribute
        /// </summary>
        public bool HasOAuth2ScopeMethodAttribute
        {
            get
            {
                return _hasOAuth2ScopeMethodAttribute;
            }
        }

        /// <summary>
        /// Indicates wether Method with authorization attribute
        /// </summary>
        public bool MethodWhitoutAttribute
        {
            get
            {
                // True when the method has neither AllowUserAuthenticatedAttribute nor
                // AllowOAuth2Attribute, which includes the case of no method at all.
                // AllowAnonymousAttribute and OAuth2ScopeAttribute do not affect this flag.
                return _methodWhitoutAttribute;
            }
        }

        /// <summary>
        /// Indicates wether Class with authorization attribute
        /// </summary>
        public bool ClassWhitoutAttribute
        {
            get
            {
                // True when the class has neither AllowUserAuthenticatedAttribute nor
                // AllowOAuth2Attribute. Anonymous and scope attributes are ignored here as well.
                return _classWhitoutAttribute;
            }
        }

        /// <summary>
        /// Provides the scopes defined for allowing to acceess only resources with exact permissions
        /// </summary>
        public List<OAuth2Scope> GetClassOAuth2Scopes
        {
            get
            {
                // Returns the instance's own list rather than a copy, so every later reader of
                // this snapshot sees any change made to it.
                return _classOAuth2Scopes;
            }
        }

        /// <summary>
        /// Provides the scopes defined for allowing to acceess only resources with exact permissions
        /// </summary>
        public List<OAuth2Scope> GetMethodOAuth2Scopes
        {
            get
            {
                return _methodOAuth2Scopes;
            }
        }

        /// <summary>
        /// Init the RestActionContextRule
        /// </summary>
        private void Init()
        {
            // All eight attribute flags are computed before the two derived flags below, which
            // read them.
            _hasAllowAnonymousClassAttribute = EvalHasClassAnonymousAttribute();
            _hasAllowAnonymousMethodAttribute = EvalHasMethodAnonymousAttribute();
            _hasAllowUserAuthenticatedClassAttribute = EvalHasClassAllowUserAuthenticatedAttribute();
            _hasAllowUserAuthenticatedMethodAttribute = EvalHasMethodAllowUserAuthenticatedAttribute();
            _hasAllowOAuth2ClassAttribute = EvalHasClassOAuth2Attribute();
            _hasAllowOAuth2MethodAttribute = EvalHasMethodOAuth2Attribute();
            _hasOAuth2ScopeClassAttribute = EvalHasClassOAuth2ScopeAttribute();
            _hasOAuth2ScopeMethodAttribute = EvalHasMethodOAuth2ScopeAttribute();
            // This derived flag must stay after the method flags it reads. For example, a method
            // carrying only OAuth2ScopeAttribute has both Allow flags false, so
            // _methodWhitoutAttribute is true.
            _methodWhitoutAttribute = !_hasAllowUserAuthenticatedMethodAttribute && !_hasAllowOAuth2MethodAttribute;
            // The class counterpart: a class carrying only AllowAnonymousAttribute also counts as
            // having no authorization attribute.
            _classWhitoutAttribute = !_hasAllowUserAuthenticatedClassAttribute && !_hasAllowOAuth2ClassAttribute;

            // The scope lists are built separately from the Has*Scope flags but stay consistent
            // with them. A true flag means at least one scope in the list, and a false flag means
            // an empty list, never null.
            _classOAuth2Scopes = GetClassAuth2ScopesList();
            _methodOAuth2Scopes = GetMethodAuth2ScopesList();
        }

        /// <summary>
        /// Evaluates if method has the attribute AllowAnonymousAttribute
        /// </summary>
        /// <returns>
        /// Whether method has the attribute AllowAnonymousAttribute
        /// </returns>
        private bool EvalHasMethodAnonymousAttribute()
        {
            bool hasAllowAnonymousMethodAttribute = false;

            // A null Method makes the flag false, as happens for handler contexts. Passing false
            // to GetCustomAttributes ignores attributes on base or overridden methods.
            if (_actionContext.Method != null && _actionContext.Method.GetCustomAttributes(typeof(AllowAnonymousAttribute), false).Length > 0)
            {
                hasAllowAnonymousMethodAttribute = true;
            }

            return hasAllowAnonymousMethodAttribute;
        }

        /// <summary>
        /// Evaluates whether class has the attribute AllowAnonymousAttribute
        /// </summary>
        /// <returns>
        /// Whether class has the attribute AllowAnonymousAttribute
        /// </returns>
        private bool EvalHasClassAnonymousAttribute()
        {
            bool hasAllowAnonymousClassAttribute = false;

            // The check reads ClassContainer, not Method.DeclaringType, and with inherit set to
            // false it skips attributes declared on base classes.
            if (_actionContext.ClassContainer != null && _actionContext.ClassContainer.GetCustomAttributes(typeof(AllowAnonymousAttribute), false).Length > 0)
            {
                hasAllowAnonymousClassAttribute = true;
            }

            return hasAllowAnonymousClassAttribute;
        }

        /// <summary>
        /// Evaluates whether method has the attribute AllowUserAuthenticatedAttribute
        /// </summary>
        /// <returns>
        /// Whether method has the attribute AllowUserAuthenticatedAttribute
        /// </returns>
        private bool EvalHasMethodAllowUserAuthenticatedAttribute()
        {
            bool hasAllowUserAuthenticatedMethodAttribute = false;

            // This follows the same pattern as the anonymous check: no method or no attribute
            // gives false.
            if (_actionContext.Method != null && _actionContext.Method.GetCustomAttributes(typeof(AllowUserAuthenticatedAttribute), false).Length > 0)
            {
                hasAllowUserAuthenticatedMethodAttribute = true;
            }

            return hasAllowUserAuthenticatedMethodAttribute;
        }

        /// <summary>
        /// Evaluates whether class has the attribute AllowUserAuthenticatedAttribute
        /// </summary>
        /// <returns>
        /// Whether class has the attribute AllowUserAuthenticatedAttribute
        /// </returns>
        private bool EvalHasClassAllowUserAuthenticatedAttribute()
        {
            bool hasAllowUserAuthenticatedClassAttribute = false;

            // Only attributes placed directly on ClassContainer count.
            if (_actionContext.ClassContainer != null && _actionContext.ClassContainer.GetCustomAttributes(typeof(AllowUserAuthenticatedAttribute), false).Length > 0)
            {
                hasAllowUserAuthenticatedClassAttribute = true;
            }

            return hasAllowUserAuthenticatedClassAttribute;
        }

        /// <summary>
        /// Evaluates whether method has the attribute AllowOAuth2Attribute
        /// </summary>
        /// <returns>
        /// Whether the method has the AllowOAuth2Attribute
        /// </returns>
        private bool EvalHasMethodOAuth2Attribute()
        {
            bool hasAllowOAuth2MethodAttribute = false;

            // A method's AllowOAuth2Attribute also sets MethodWhitoutAttribute to false, which
            // stops class-level attributes from applying in the rules.
            if (_actionContext.Method != null && _actionContext.Method.GetCustomAttributes(typeof(AllowOAuth2Attribute), false).Length > 0)
            {
                hasAllowOAuth2MethodAttribute = true;
            }

            return hasAllowOAuth2MethodAttribute;
        }

        /// <summary>
        /// Evaluates whether class has the attribute AllowOAuth2Attribute
        /// </summary>
        /// <returns>
        /// Whether class has the AllowOAuth2Attribute
        /// </returns>
        private bool EvalHasClassOAuth2Attribute()
        {
            bool hasAllowUserAuthenticatedClassAttribute = false;

            // This reads AllowOAuth2Attribute on the class even though the local variable is named
            // for the user-authenticated attribute.
            if (_actionContext.ClassContainer != null && _actionContext.ClassContainer.GetCustomAttributes(typeof(AllowOAuth2Attribute), false).Length > 0)
            {
                hasAllowUserAuthenticatedClassAttribute = true;
            }

            return hasAllowUserAuthenticatedClassAttribute;
        }

        /// <summary>
        /// Evaluates whether class has the attribute OAuth2ScopeAttribute
        /// </summary>
        /// <returns>
        /// Whether class has the attribute OAuth2ScopeAttribute
        /// </returns>
        private bool EvalHasClassOAuth2ScopeAttribute()
        {
            bool hasOAuth2ScopeClassAttribute = false;

            // This flag only reports that the attribute is present; the scopes themselves are
            // collected in GetClassAuth2ScopesList.
            if (_actionContext.ClassContainer != null && _actionContext.ClassContainer.GetCustomAttributes(typeof(OAuth2ScopeAttribute), false).Length > 0)
            {
                hasOAuth2ScopeClassAttribute = true;
            }

            return hasOAuth2ScopeClassAttribute;
        }

        /// <summary>
        /// Evaluates whether method has the attribute OAuth2ScopeAttribute
        /// </summary>
        /// <returns>
        /// Whether method has the attribute OAuth2ScopeAttribute
        /// </returns>
        private bool EvalHasMethodOAuth2ScopeAttribute()
        {
            bool hasOAuth2ScopeMethodAttribute = false;

            // When this flag is true, the OAuth2 rule uses the method's scopes instead of the
            // class's.
            if (_actionContext.Method != null && _actionContext.Method.GetCustomAttributes(typeof(OAuth2ScopeAttribute), false).Length > 0)
            {
                hasOAuth2ScopeMethodAttribute = true;
            }

            return hasOAuth2ScopeMethodAttribute;
        }

        /// <summary>
        /// Collects the distinct scopes of the OAuth2ScopeAttribute defined in the class
        /// </summary>
        /// <returns>Scopes defined in the class</returns>
        private List<OAuth2Scope> GetClassAuth2ScopesList()
        {
            List<OAuth2Scope> scopes = new List<OAuth2Scope>();

            if (_actionContext.ClassContainer != null)
            {
                // Each OAuth2ScopeAttribute applied to the class contributes its single Scope
                // value.
                foreach (OAuth2ScopeAttribute auth2ScopeAttribute in _actionContext.ClassContainer.GetCustomAttributes(typeof(OAuth2ScopeAttribute), false))
                {
                    scopes.Add(auth2ScopeAttribute.Scope);
                }
            }

            // Distinct drops repeats under OAuth2Scope's equality, so declared scopes A, A, B
            // become A, B while keeping their first-seen order.
            return scopes.Distinct().ToList();
        }

        /// <summary>
        /// Collects the distinct scopes of the OAuth2ScopeAttribute on the method, the same way as
        /// the class version. With no method it returns an empty list.
        /// </summary>
        private List<OAuth2Scope> GetMethodAuth2ScopesList()
        {
            List<OAuth2Scope> scopes = new List<OAuth2Scope>();

            if (_actionContext.Method != null)
            {
                foreach (OAuth2ScopeAttribute auth2ScopeAttribute in _actionContext.Method.GetCustomAttributes(typeof(OAuth2ScopeAttribute), false))
                {
                    scopes.Add(auth2ScopeAttribute.Scope);
                }
            }

            return scopes.Distinct().ToList();
        }
    }
}
