/*
 * Fetches the actions available for one record from the IActionManager service and returns each
 * singular action as a list of six strings. The constructor only stores the record's entity guid,
 * surrogate key, case id, credential, scope and action XPath. eval parses the tag filter, runs the
 * query and flattens the results through GetActions.
 */
using System;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using Prirenor.Injection;
using PrireNor.Defs;
using System.Linq;
using Prirenor.Metadata.Entities.Actions;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class EntityActionsExpression : AbstractXPathExpression
    {
        private Guid _guidEntity;
        private int _idCase;
        private int _surrogatedKey;
        private string _tags;
        private ICredential _credential;
        private IScopeable _scope;
        private string _actionXpath;

        public EntityActionsExpression(Guid guidEntity, int idCase, int surrogatedKey, string tags, ICredential credential, object scope, string actionXpath)
        {
            _guidEntity = guidEntity;
            _idCase = idCase;
            _credential = credential;
            _tags = tags;
            _surrogatedKey = surrogatedKey;
            _scope = scope as IScopeable;
            _actionXpath = actionXpath;
        }

        public override object eval()
        {
            // Every backslash is removed before parsing, so a tag list sent with escaped quotes
            // still parses as a JSON array of strings. Backslashes inside tag values are removed
            // as well.
            _tags = _tags.Replace("\\", "");
            var tags = JsonConvert.DeserializeObject<List<string>>(_tags);
            var actions = ServiceLocator.GlobalLazyComponentForLegacyCode<IActionManager>.Service.GetActions(_guidEntity, _surrogatedKey, _credential, _scope, _idCase, tags, _actionXpath);
            var response = new ArrayList();

            if (actions != null)
            {
                // Actions with no multiplicity, or with any multiplicity other than Singular, are
                // left out. A null result from GetActions gives an empty list.
                foreach (var action in actions.Where(action => action.Multiplicity != null && (int)action.Multiplicity == (int)Prirenor.Metadata.Entities.MultiplicityType.Singular))
                {
                    response.Add(GetActions(action));
                }
            }

            return response;
        }

        private ArrayList GetActions(EntityAction action)
        {
            // Row order is reference, display name, description, action type, id and the read-only
            // flag as lowercase "true" or "false". Escaped quotes in the two texts are turned back
            // into plain quotes.
            return new ArrayList() { 
                action.Action.Reference.ToString(),
                action.DisplayName.Replace("\\\"", "\""),
                action.Description.Replace("\\\"", "\""),
                action.Action.Type.ToString(),
                action.Id.ToString(),
                action.FormReadOnly.ToString().ToLowerInvariant()
            };
        }
    }
}
