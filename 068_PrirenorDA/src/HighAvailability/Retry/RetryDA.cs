/*
 * Builds two Polly wait-and-retry policies, for connection and for query failures, each retrying
 * only exceptions that the IProviderPolicy predicate accepts. Execute returns a delegate that runs
 * an action under the chosen policy. A success after retries logs the attempt count and the query,
 * and a final failure rethrows. The retry count passes from the failure handler to that check
 * through the Polly Context key "tries".
 */
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Polly;
using System;
using System.Collections.Generic;

namespace Prirenor.DA.HighAvailability.Retry
{
    public interface IProviderPolicy
    {
        Func<Exception, bool> isExceptionValidForConnection();
        Func<Exception, bool> isExceptionValidForQuery();
    }

    public interface IRetryDA
    {
        Action<string, Action> Execute(POLICY_TYPE type);
    }

    public enum POLICY_TYPE
    {
        Connection,
        Query
    }

    public class RetryDA : IRetryDA
    {
        private Dictionary<POLICY_TYPE, Policy> m_policies;

        /// <summary>
        /// Delays double per retry: with the defaults, 4 retries wait 2, 4, 8 and 16 seconds
        /// (milliseconds when inSeconds is false), 30 in total.
        /// </summary>
        public RetryDA(IProviderPolicy provPolicy, bool inSeconds = true, int retries = 4)
        {
            m_policies = new Dictionary<POLICY_TYPE, Policy>();

            //Add Policies
            m_policies.Add(POLICY_TYPE.Connection,
                Policy.Handle<Exception>(provPolicy.isExceptionValidForConnection())
                      .WaitAndRetry(retries, inSeconds ? ExponentialInSeconds : ExponentialInMilliseconds, ConnectionFailHandler));
            m_policies.Add(POLICY_TYPE.Query,
                Policy.Handle<Exception>(provPolicy.isExceptionValidForQuery())
                      .WaitAndRetry(retries, inSeconds ? ExponentialInSeconds : ExponentialInMilliseconds, ConnectionFailHandler));
        }

        /// <summary>
        /// Runs before each retry sleep and stores the retry number in the context, overwriting the
        /// last one, so it ends at the number of retries made.
        /// </summary>
        private Action<Exception, TimeSpan, int, Context> ConnectionFailHandler
        {
            get
            {
                return (ex, tS, count, ctx) =>
                {
                    ctx["tries"] = count;
                };
            }
        }

        private static Func<int, TimeSpan> ExponentialInSeconds
        {
            get
            {
                return (attemp) => TimeSpan.FromSeconds(Math.Pow(2, attemp));
            }
        }

        private static Func<int, TimeSpan> ExponentialInMilliseconds
        {
            get
            {
                return (attemp) => TimeSpan.FromMilliseconds(Math.Pow(2, attemp));
            }
        }

        public Action<string, Action> Execute(POLICY_TYPE type)
        {
            return (query, action) =>
            {
                // ExecuteAndCapture returns the outcome instead of throwing, so the branch below
                // chooses between logging and rethrowing.
                var pR = m_policies[type].ExecuteAndCapture(action);

                if (pR.Outcome == OutcomeType.Successful)
                {
                    object tries;
                    // The key is present only if a retry happened during this call; a first-try
                    // success logs nothing.
                    if (pR.Context.TryGetValue("tries", out tries))
                    {
                        if ((int)tries > 0)
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteInformationInEventLog(
                                "Prirenor",
                                $"Retry policy executed!\nMethod action.Method.ReflectedType.FullName executed in the attempt number {tries}. \nQuery:\n {query}");
                        }
                    }
                }
                else
                {
                    // Reached when the predicate rejected the exception or every retry failed; the
                    // last exception goes to the caller.
                    throw pR.FinalException;
                }
            };
        }
    }
}
