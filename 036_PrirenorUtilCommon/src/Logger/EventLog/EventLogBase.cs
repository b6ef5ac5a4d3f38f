/*
 * Base for event-log classes that need the configured project name. GetProjectName returns that
 * name prefixed with "/", or the unprefixed initial value if reading the configuration throws.
 */
using System;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    abstract class EventLogBase
    {
        private readonly IConfigurationManagerTraces _configurationManager;

        public EventLogBase(IConfigurationManagerTraces configurationManager)
        {
            _configurationManager = configurationManager;
        }

        protected string GetProjectName()
        {
            string parameter = string.Empty;

            try
            {
                parameter = parameter + "/" + _configurationManager.ProjectName;
            }
            catch (Exception)
            {
            }

            return parameter;
        }
    }
}
