/*
 * Replaces each <Rule:name> placeholder in a message text with that rule's evaluated output.
 * GetRulesNames collects the distinct names, and ProcessRule evaluates each name through
 * IRuleMessageResolve and substitutes it. A failing rule is logged and its placeholders get an
 * error marker, so later rules still run.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Logger.EventLogCore;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrireNor.WFES.Messaging.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class TagSolverService : ITagSolverService
    {
        private readonly IRuleMessageResolve _ruleMessageResolve;
        private readonly IEventLogService _eventLogService;

        public TagSolverService(IRuleMessageResolve ruleMessageResolve, IEventLogService eventLogService)
        {
            _ruleMessageResolve = ruleMessageResolve;
            _eventLogService = eventLogService;
        }

        /// <summary>
        /// Solve the tags that the text has
        /// </summary>
        /// <param name="oWorkItem"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public string SolveRule(CWorkItem oWorkItem, string text)
        {
            // The substring check skips the regex when no placeholder exists. A null text throws
            // here.
            if (text.Contains("<Rule:"))
            {
                List<IGrouping<string, Match>> rulesNames = GetRulesNames(text);
                foreach (var ruleName in rulesNames)
                {
                    text = ProcessRule(oWorkItem, text, ruleName);
                }
            }

            return text;
        }

        private string ProcessRule(CWorkItem oWorkItem, string text, IGrouping<string, Match> ruleName)
        {
            try
            {
                string solverRuleName = _ruleMessageResolve.RenderRule(ruleName.Key, oWorkItem);
                // Replace swaps every occurrence of this placeholder at once, which is why each
                // distinct name is evaluated only once.
                text = text.Replace("<Rule:" + ruleName.Key + ">", solverRuleName);
            }
            catch (System.Exception ex)
            {
                _eventLogService.WriteErrorInEventLog("An error was detected in the library rule '" + ruleName.Key + "':" + string.Format("Exeption Message: \n\n{0}\nInnerException: {1}", ex.Message, ex.InnerException?.InnerException), System.Diagnostics.EventLogEntryType.Error);
                // Swallowing the exception here lets the loop in SolveRule continue with the
                // remaining names.
                text = text.Replace("<Rule:" + ruleName.Key + ">", "*** Error processing rule ***");
            }

            return text;
        }

        /// <summary>
        /// Gets the rules names that contains the body of a message
        /// </summary>
        /// <param name="body">Message body</param>
        /// <returns>List of rules names</returns>
        private static List<IGrouping<string, Match>> GetRulesNames(string body)
        {
            // Names may be empty or contain letters, digits, underscores and dots. For example,
            // "Hi <Rule:A.b> and <Rule:A.b>" yields one group, key A.b, with two matches.
            Regex regex = new Regex("<Rule:([0-9a-zA-Z_.]*)>");
            var groups = regex.Matches(body).Cast<Match>().GroupBy(match => match.Groups[1].Value);

            // Sorting by name makes rules run in alphabetical order rather than text order.
            return groups.OrderBy(ruleName => ruleName.Key).ToList();
        }
    }
}
