/*
 * Turns the raw command line into an AutoTestingOptions in three passes over one queue of tokens.
 * The first token gives the start mode, the next gives an action or a scenario path, and each
 * later token is a flag, most of them followed by a value. Load runs the passes in that order,
 * each dequeuing what it consumes, then appends a trailing slash to the host URL. On failure Load
 * returns null and may leave a reason in FailureReason; only a full success sets IsValid and keeps
 * the result.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.AutoTesting.UI
{
    /// <summary>
    ///     Parser for application parameters
    /// </summary>
    public class ArgsParser
    {
        /// <summary>
        /// Holds the last successfully parsed options; it is set only at the end of a successful
        /// Load.
        /// </summary>
        private AutoTestingOptions _autoTestingOptions;

        /// <summary>
        /// Only ever set to true, and only by a successful Load, so callers use a fresh parser for
        /// each command line, as Launcher does.
        /// </summary>
        public bool IsValid { get; set; }

        public string FailureReason { get; set; }

        public AutoTestingOptions Load(string[] args)
        {
            // A null or empty array fails before any token is read, which also keeps the first
            // Dequeue in ReadMode from running on an empty queue.
            if (args == null || args.Length == 0)
            {
                FailureReason = "Missing arguments";
                return null;
            }

            var queue = new Queue<string>(args);
            // The AutoTestingOptions constructor fills defaults from configuration, so each flag
            // parsed below overrides a configured value.
            var result = new AutoTestingOptions();
            try
            {
                if (!ReadMode(queue, result))
                {
                    FailureReason = "Invalid mode";
                    return null;
                }

                if (!ReadActionAndPath(queue, result))
                {
                    FailureReason = "Could not read action or path";
                    return null;
                }

                // When a flag lacks its value this returns false without setting FailureReason, so
                // the caller gets null with whatever reason was there before.
                if (!ReadOtherParameters(queue, result))
                {
                    return null;
                }

                CheckInput(result);
            }
            catch (Exception ex)
            {
                // Exceptions from the flag pass, such as an unknown option or unparsable number,
                // and from CheckInput end up here, so their message becomes the failure reason.
                FailureReason = ex.Message;
                return null;
            }

            IsValid = true;
            _autoTestingOptions = result;

            return _autoTestingOptions;
        }

        private bool ReadMode(Queue<string> queue, AutoTestingOptions result)
        {
            // Dequeuing cannot hit an empty queue here because Load has already rejected empty
            // argument arrays.
            var modeAsString = queue.Dequeue();
            if (string.IsNullOrEmpty(modeAsString))
            {
                return false;
            }

            modeAsString = modeAsString.ToLowerInvariant();
            // Drops one leading slash so "/Win", "/win" and "win" all map to the same name, which
            // then parses as StartMode.Win.
            if (modeAsString.StartsWith("/")) modeAsString = modeAsString.Substring(1);

            AutoTestingOptions.StartMode mode;
            // Enum.TryParse ignores case here and also accepts numeric text, so "2" parses as the
            // member with value 2.
            if (!Enum.TryParse(modeAsString, true, out mode))
            {
                return false;
            }

            result.Mode = mode;
            return true;
        }

        private bool ReadActionAndPath(Queue<string> queue, AutoTestingOptions result)
        {
            // With nothing left after the mode, every mode except Console is accepted; e.g. "/win"
            // alone succeeds with Action still NotSet, while "/console" alone fails.
            if (queue.Count < 1)
            {
                return result.Mode != AutoTestingOptions.StartMode.Console;
            }

            var action = queue.Dequeue();
            if (string.IsNullOrEmpty(action))
            {
                return false;
            }

            // Only slash-prefixed tokens are uppercased, so the keyword checks below match any
            // case while a plain path keeps its own case.
            if (action.StartsWith("/")) action = action.ToUpperInvariant();

            if (action.Equals("/ALL") || action.Equals("/RUNALL"))
            {
                result.Action = AutoTestingOptions.StartAction.RunAll;
                return true;
            }

            if (action.Equals("/BUILDALL"))
            {
                result.Action = AutoTestingOptions.StartAction.BuildAll;
                return true;
            }

            if (action.Equals("/RUNSELECTED"))
            {
                result.Action = AutoTestingOptions.StartAction.RunSelected;

                // "/RUNSELECTED" must be followed by the path token; without it the parse fails.
                if (queue.Count < 1)
                {
                    return false;
                }

                result.Path = queue.Dequeue();
            }
            else
            {
                // A token that matches no keyword is taken as the path to run, e.g.
                // "tests\login.xml" gives RunSelected with that path.
                result.Action = AutoTestingOptions.StartAction.RunSelected;
                result.Path = action;
            }

            return true;
        }

        private bool ReadOtherParameters(Queue<string> queue, AutoTestingOptions result)
        {
            // Declared outside the loop so the catch below can name the flag that was being
            // processed when the failure happened.
            var text = "";
            try
            {
                while (queue.Count > 0)
                {
                    // Flags are compared uppercased, so "/i" and "/I" are the same option.
                    text = queue.Dequeue().ToUpperInvariant();

                    switch (text)
                    {
                        case "/I":
                        case "/ITERATIONS":
                            // Each option that takes a value checks the queue first; a value flag
                            // at the end of the line makes the whole parse fail.
                            if (queue.Count == 0) return false;
                            var iterationsText = queue.Dequeue();
                            // int.Parse throws on non-numeric or out-of-range text, and the catch
                            // below wraps that exception.
                            result.Iterations = int.Parse(iterationsText);
                            // /I and /R write the same Iterations field and flip the mode flags,
                            // so when both appear the later one wins, e.g. "/I 5 /R 10" ends time
                            // based with Iterations 10.
                            result.IsSequential = true;
                            result.IsTimeBased = false;
                            break;

                        case "/R":
                        case "/RECURRENT":
                            if (queue.Count == 0) return false;
                            var recurrentText = queue.Dequeue();
                            // In time-based mode the number is also stored in Iterations.
                            result.Iterations = int.Parse(recurrentText);
                            result.IsSequential = false;
                            result.IsTimeBased = true;
                            break;

                        case "/T":
                        case "/TIMEOUT":
                            if (queue.Count == 0) return false;
                            var timeoutText = queue.Dequeue();
                            result.Timeout = int.Parse(timeoutText);
                            break;

                        case "/C":
                        case "/CONTINUEONERROR":
                            result.ContinueOnError = true;
                            break;

                        case "/P":
                        case "/PROCESSES":
                            if (queue.Count == 0) return false;
                            // Giving a process count also turns threading on; without /P the
                            // constructor's limit of 1 stays and ThreadsEnabled stays false.
                            result.ThreadsEnabled = true;
                            var processText = queue.Dequeue();
                            result.ThreadsLimit = int.Parse(processText);
                            break;

                        case "/H":
                        case "/HOST":
                            if (queue.Count == 0) return false;
                            result.HostUrl = queue.Dequeue();
                            break;

                        case "/DB":
                        case "/DSN":
                            if (queue.Count == 0) return false;
                            result.ConnectionString = queue.Dequeue();
                            break;

                        case "/PROVIDER":
                            if (queue.Count == 0) return false;
                            result.Provider = queue.Dequeue();
                            break;

                        case "/EXECLOGDIR":
                            if (queue.Count == 0) return false;
                            result.FolderForExecutionLog = queue.Dequeue();
                            break;

                        case "/RECLOGDIR":
                            if (queue.Count == 0) return false;
                            result.FolderForRecordingLog = queue.Dequeue();
                            break;

                        // /D is accepted and takes no value, but changes nothing in the options.
                        case "/D":
                            break;
                        default:
                            // Any other token fails the parse, and the message names it as the
                            // parameter.
                            throw new ArgumentException("Option not recognized", text);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rewraps every failure, including the one from the default case, with the current
                // token as parameter name and the first exception as the inner one.
                throw new ArgumentException("Invalid parameters", text, ex);
            }

            return true;
        }

        /// <summary>
        ///     Checks the input for inconsistencies
        /// </summary>
        /// <param name="autoTestingOptions">The autoTestingOptions</param>
        private void CheckInput(AutoTestingOptions autoTestingOptions)
        {
            // Adds traling "/" to URL
            if (!autoTestingOptions.HostUrl.EndsWith("/"))
            {
                autoTestingOptions.HostUrl += @"/";
            }
        }
    }
}
