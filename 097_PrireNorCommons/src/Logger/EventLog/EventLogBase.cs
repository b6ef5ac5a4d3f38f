/*
 * Base for the event-log writers, which holds the configuration and builds the project suffix
 * appended to source names.
 */
using PrireNor.Commons.Logger.EventLogCore;
using System;

namespace PrireNor.Commons.Logger.EventLog
{
    internal abstract class EventLogBase
    {
        private readonly IConfigurationManagerTraces _configurationManager;

        public EventLogBase(IConfigurationManagerTraces configurationManager)
        {
            _configurationManager = configurationManager;
        }
        protected string GetProjectName()
        {
            string name = string.Empty;

            try
            {
                // Yields "/" plus the project name, e.g. "/Billing". If the lookup throws, the
                // result stays empty, so callers get a bare source name.
                name = name + "/" + _configurationManager.ProjectName;
            }
            catch (Exception)
            {
            }

            return name;
        }
    }
}
