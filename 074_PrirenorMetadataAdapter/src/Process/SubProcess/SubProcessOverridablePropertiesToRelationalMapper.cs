/*
 * Copies four optional task settings from a sub-process's JSON onto its task row: retries, retry
 * interval, feedback flag and asynchronous timeout. A value is written only when the JSON supplies
 * one, so absent keys leave earlier values in place. Both Map overloads apply the same four rules.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;

namespace Prirenor.Metadata.Adapter.Process.SubProcess
{
    internal class SubProcessOverridablePropertiesToRelationalMapper : ITaskOverridablePropertiesToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            // The values are read as nullable types, so a missing key becomes null and is skipped
            // by the HasValue checks below.
            int? retries = jsonObject.GetPropertyValue<int?>("numberOfRetries");
            int? delay =  jsonObject.GetPropertyValue<int?>("retryInterval");
            bool? showFeedback = jsonObject.GetPropertyValue<bool?>("showFeedback");
            int? asyncTimeout = jsonObject.GetPropertyValue<int?>("asynchronousTimeOut");

            // For example, JSON with numberOfRetries 3 and no retryInterval sets
            // tskNumberOfRetries to 3 and leaves tskRetryInterval as it was.
            if (retries.HasValue)
            {
                taskRelational.tskNumberOfRetries = retries;
            }

            if (delay.HasValue)
            {
                taskRelational.tskRetryInterval = delay;
            }

            if (showFeedback.HasValue)
            {
                taskRelational.tskShowFeedBack = showFeedback;
            }

            if (asyncTimeout.HasValue)
            {
                taskRelational.tskAsynchTimeout = asyncTimeout;
            }
        }

        public void Map(TaskRelational taskRelational, IJsonObject jsonObject, IOverwritePropertiesUtil overridablePropertiesUtil)
        {
            // Same reading and same conditional writes as the two-argument overload.
            int? retries = jsonObject.GetPropertyValue<int?>("numberOfRetries");
            int? delay = jsonObject.GetPropertyValue<int?>("retryInterval");
            bool? showFeedback = jsonObject.GetPropertyValue<bool?>("showFeedback");
            int? asyncTimeout = jsonObject.GetPropertyValue<int?>("asynchronousTimeOut");

            if (retries.HasValue)
            {
                taskRelational.tskNumberOfRetries = retries;
            }

            if (delay.HasValue)
            {
                taskRelational.tskRetryInterval = delay;
            }

            if (showFeedback.HasValue)
            {
                taskRelational.tskShowFeedBack = showFeedback;
            }

            if (asyncTimeout.HasValue)
            {
                taskRelational.tskAsynchTimeout = asyncTimeout;
            }
        }
    }
}
