using Prirenor.DA;
using Microsoft.WindowsAzure.Storage.Core.Util;
using System;
using System.Collections.Generic;

namespace PrireNor.Log.DA.LocalSQL
{
    public class LocalSQLUtils
    {
        /// <summary>
        /// Performs the given <paramref name="action"/> between the <paramref name="setup"/>
        /// and <paramref name="cleanup"/> steps.
        /// <br/><br/>
        /// If any of the steps fails, an exception flows upwards.
        /// </summary>
        /// <param name="setup">Function to be executed before <paramref name="action"/></param>
        /// <param name="action">Function performing the core logic.</param>
        /// <param name="cleanup">Function to be executed after <paramref name="action"/></param>
        public static void ChainedAction(Action setup, Action action, Action cleanup)
        {
            try
            {
                // If setup throws, action is skipped but cleanup still runs in the finally block,
                // so cleanup must tolerate a setup that never completed.
                setup.Invoke();
                action.Invoke();
            }
            catch { throw; }
            finally
            {
                // Runs on success and on failure; an exception thrown here replaces any exception
                // from setup or action.
                cleanup.Invoke();
            }
        }
        /// <summary>
        /// Performs the given <paramref name="action"/> between the <paramref name="setup"/>
        /// and <paramref name="cleanup"/> steps.
        /// <br/><br/>
        /// If any of the steps fails, an exception flows upwards.
        /// </summary>
        /// <param name="setup">Function to be executed before <paramref name="action"/></param>
        /// <param name="action">Function performing the core logic.</param>
        /// <param name="cleanup">Function to be executed after <paramref name="action"/></param>
        public static T ChainedAction<T>(Action setup, Func<T> action, Action cleanup)
        {
            try
            {
                setup.Invoke();
                // The value is returned only after cleanup in the finally block has run.
                return action.Invoke();
            }
            catch { throw; }
            finally
            {
                // If cleanup throws, the caller gets that exception instead of the value from
                // action.
                cleanup.Invoke();
            }
        }

        /// <summary>
        /// Performs some functions atomically, rolling back the context if any of them fails.
        /// <br/><br/>
        /// Minimum functions performed are success:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath1.xml</includepath>
        /// minimum functions with initial fail:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath2.xml</includepath>
        /// and maximum functions performed on fail:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath3.xml</includepath>
        /// </summary>
        /// <typeparam name="T">Type T to use as return type</typeparam>
        /// <param name="tail"> Function encapsulating final logic to be executed in 
        ///                     the typical path</param>
        /// <param name="actions">A collection of functions representing the context to be atomically
        ///                     executed</param>
        /// <returns> The return value of the <paramref name="tail"/> function.</returns>
        public static T AtomicAction<T>(RollbackableFunction<T> tail, params RollbackableAction[] actions)
        {
            // Holds only actions that completed, in execution order; the rollback helper walks
            // this same order.
            List<RollbackableAction> successfulExecutions = new List<RollbackableAction>();
            foreach(RollbackableAction action in actions)
            {
                try
                {
                    // Each action runs at most once, in the order given; with no actions, only the
                    // tail runs.
                    action.action.Invoke();
                    successfulExecutions.Add(action);
                }
                catch
                {
                    // The failing action is not added to the list, so its own rollback runs last,
                    // after the rollbacks of all earlier successes. The exception is then rethrown,
                    // so later actions and the tail do not run.
                    doRollback(action.rollback, successfulExecutions);
                    throw;
                }
            }
            try
            {
                // The tail runs only after every earlier action has succeeded.
                return tail.action.Invoke();
            }
            catch
            {
                // The tail's rollback is passed as the last rollback, after every recorded success
                // is rolled back.
                doRollback(tail.rollback, successfulExecutions);
                // A failing tail's exception flows upwards to the caller.
                throw;
            }
        }

        /// <summary>
        /// Performs some functions atomically, rolling back the context if any of them fails.
        /// <br/><br/>
        /// Minimum functions performed are success:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath1.xml</includepath>
        /// minimum functions with initial fail:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath2.xml</includepath>
        /// and maximum functions performed on fail:
        /// <includepath>Prirenor.Log/Resources/IncludeFiles/LocalSQLUtils.AtomicActionPath3.xml</includepath>
        /// </summary>
        /// <param name="tail"> Function encapsulating final logic to be executed in 
        ///                     the typical path</param>
        /// <param name="actions">A collection of functions representing the context to be atomically
        ///                     executed</param>
        public static void AtomicAction(RollbackableAction tail, params RollbackableAction[] actions)
        {
            List<RollbackableAction> successfulExecutions = new List<RollbackableAction>();
            foreach (RollbackableAction action in actions)
            {
                try
                {
                    // Same ordering as the generic overload: actions run in array order, each at
                    // most once.
                    action.action.Invoke();
                    successfulExecutions.Add(action);
                }
                catch
                {
                    // The failed action's rollback runs after those of the actions already
                    // recorded; the exception is then rethrown.
                    doRollback(action.rollback, successfulExecutions);
                    throw;
                }
            }
            try
            {
                tail.action.Invoke();
            }
            catch
            {
                // A failing tail is rolled back and its exception flows upwards to the caller.
                doRollback(tail.rollback, successfulExecutions);
                throw;
            }
        }

        /// <summary>
        /// Executes a rollback action, after an exception has been thrown. Exceptions thrown
        /// by the rollback functions are collected and not rethrown.
        /// </summary>
        /// <param name="lastRollback">Last rollback to be executed. (received as
        ///                             the <see cref="RollbackableAction.rollback"/> field.</param>
        /// <param name="successfulExecutions">A list containing every succesfully executed
        ///                     action.</param>
        private static void doRollback(Action lastRollback, List<RollbackableAction> successfulExecutions)
        {
            // Rollback failures are gathered here so one failing rollback does not stop the rest
            // from running.
            List<Exception> exceptions = new List<Exception>();
            foreach (RollbackableAction action in successfulExecutions)
            {
                try
                {
                    // Rollbacks run in the same order the actions succeeded, first to last, not in
                    // reverse.
                    action.rollback.Invoke();
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }
            }
            try
            {
                // Runs even when every earlier rollback threw.
                lastRollback.Invoke();
            }
            catch (Exception e)
            {
                exceptions.Add(e);
            }
        }

        /// <summary>
        /// Pairs a step with the action that undoes it; both fields must be set before use, since
        /// they are invoked directly.
        /// </summary>
        public class RollbackableAction
        {
            public Action action;
            public Action rollback;
        }

        /// <summary>
        /// Like RollbackableAction, but the step produces the value returned by AtomicAction.
        /// </summary>
        public class RollbackableFunction<T>
        {
            public Func<T> action;
            public Action rollback;
        }
    }
}
