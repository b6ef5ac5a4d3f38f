using System;
using System.Collections.Generic;
using System.Text;
using PrireNor.Cache;

namespace PrireNor.Log.Extended
{
    /// <summary>
    /// Builds one nested XML-like text per operation from paired start and end calls, with a
    /// duration in milliseconds in each closed tag. One instance is shared through the operation
    /// cache under the ELOG key.
    /// </summary>
    public class ExtendedLog
    {
        private StringBuilder sb;
        private List<DateTime> times = new List<DateTime>();
        private List<long> workItemIds = new List<long>();

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public ExtendedLog()
        {
            sb = new StringBuilder();
        }

        /// <summary>
        /// Logs a new tag with no content.
        /// </summary>
        /// <param name="tag">Tag to log</param>
        public static void Start(string tag)
        {
            Start(tag, string.Empty);
        }

        /// <summary>
        /// Logs a new tag.
        /// </summary>
        /// <param name="tag">Tag to log</param>
        /// <param name="content">Tag content</param>
        public static void Start(string tag, string content)
        {
            // End(string) does not create an instance, so an End with no earlier start call in the
            // same operation writes nothing.
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            eLog.log(tag, content);
        }

        /// <summary>
        /// Closes the tag.
        /// </summary>
        /// <param name="tag">Tag to close</param>
        public static void End(string tag)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");

            eLog?.log(tag);
        }

        /// <summary>
        /// Closes the current tag and logs information
        /// to the extended log table for the given id.
        /// </summary>
        /// <param name="tag">Tag to close</param>
        /// <param name="idCase">Case id</param>
        public static void End(string tag, int idCase)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            // The tag is closed before writing, so the text saved for the case includes this tag's
            // duration.
            eLog.log(tag);
            eLog.write(idCase);
        }

        /// <summary>
        /// Logs a new tag
        /// </summary>
        /// <param name="tag">Tag to log</param>
        /// <param name="attributes">Tag attributes</param>
        /// <param name="elements">Tag elements</param>
        /// <param name="idWorkitem">Workitem id</param>
        public static void StartEvent(string tag, string attributes, string elements, long idWorkitem)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            eLog.log(tag, attributes, elements, idWorkitem);
        }

        /// <summary>
        ///     Closes the current tag
        /// </summary>
        /// <param name="tag">Tag to close</param>
        /// <param name="idWorkitem">Workitem id</param>
        public static void EndEvent(string tag, long idWorkitem)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            eLog.log(tag, idWorkitem);
        }

        /// <summary>
        /// Logs a subprocess
        /// </summary>
        /// <param name="idCase">Case id</param>
        public static void logSub(int idCase)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            // Passes everything logged so far in the operation; the overload below keeps only the
            // part for this case.
            logSub(idCase, eLog.sb.ToString());
        }

        /// <summary>
        /// Logs a Subprocess into the database.
        /// </summary>
        /// <param name="idCase">Process instance</param>
        /// <param name="data">Data to log</param>
        protected static void logSub(int idCase, string data)
        {
            var tstStorage =
                CCacheManager.GlobalCache.GetData(
                        "TST",
                        idCase.ToString());

            // Nothing is written unless the global cache holds a TST entry for the case.
            if (tstStorage != null)
            {
                DA.ExtendedLogDA eLDA = new DA.ExtendedLogDA();

                // We only want to extract the information from the <createProcessInstance> to the end
                int tagStart =
                    data.IndexOf("<createProcessInstance processId=\"" + idCase + "\"");

                // IndexOf returns -1 when the tag is missing, and then nothing is written for the
                // case.
                if (tagStart < 0)
                {
                    return;
                }
                data =
                    data.Substring(
                        tagStart);
                eLDA.addToExtendedLog(idCase, data);
            }
        }

        /// <summary>
        /// Logs the exit from a Subprocess
        /// </summary>
        /// <param name="idCase">Process instance</param>
        public static void logExitSub(int idCase)
        {
            var eLog = (ExtendedLog)CCacheManager.OperationCache.GetData("ELOG", "ELogInstance");
            if (eLog == null)
            {
                eLog = new ExtendedLog();
                CCacheManager.OperationCache.Add("ELOG", "ELogInstance", eLog);
            }

            logExitSub(idCase, eLog.sb.ToString());
        }

        /// <summary>
        /// Logs exit from a Subprocess to database
        /// </summary>
        /// <param name="idCase">Process instance</param>
        /// <param name="data">Data to log</param>
        protected static void logExitSub(int idCase, string data)
        {
            var tstStorage =
                CCacheManager.GlobalCache.GetData(
                        "TST",
                        idCase.ToString());

            if (tstStorage != null)
            {
                DA.ExtendedLogDA eLDA = new DA.ExtendedLogDA();

                // We only want to extract the information from the <parentProcess> to the end
                int tagStart =
                    data.IndexOf("<parentProcess processId=\"" + idCase + "\"");

                // Same as logSub: without a parentProcess tag with this id nothing is written.
                if (tagStart < 0)
                {
                    return;
                }
                data =
                    data.Substring(
                        tagStart);

                // Change the name of the tag from <parentProcess> to <doWorkItem>
                data = replaceAll(data, "parentProcess", "doWorkItem", false);

                // The data comes without the enclosing tag <processButton>
                data = "<ProcessButton>" + data + "</ProcessButton>";

                eLDA.addToExtendedLog(idCase, data);
            }
        }


        /// <summary>
        /// Replaces all the repetitions of a given string with other in the principal one.
        /// </summary>
        /// <param name="str">The string</param>
        /// <param name="old">The old string</param>
        /// <param name="value">The new string</param>
        /// <param name="insensitive">If the replaced must be insensitive</param>
        /// <returns></returns>
        private static string replaceAll(
            string str,
            string old,
            string value,
            bool insensitive)
        {
            // The search runs on a copy, lowered when insensitive, and each replacement is made at
            // the same index in both strings so the indexes stay aligned.
            string searched = str;
            if (insensitive)
            {
                searched = str.ToLower();
                old = old.ToLower();
            }
            int movement = 0;
            while (searched.IndexOf(old, movement) > -1)
            {
                int index = searched.IndexOf(old, movement);

                // Index 0 is handled separately because there is no prefix to keep.
                if (index > 0)
                {
                    str = str.Substring(0, index) + value +
                        str.Substring(index + old.Length, str.Length - (index + old.Length));

                    searched = searched.Substring(0, index) + value +
                        searched.Substring(index + old.Length, searched.Length - (index + old.Length));
                }
                else
                {
                    str = value + str.Substring(index + old.Length, str.Length - (index + old.Length));
                    searched = value + searched.Substring(index + old.Length, searched.Length - (index + old.Length));
                }

                // The next search starts one character after the inserted value. Example: "ab" to
                // "xyz" at index 2 gives 2 + 3 + 1 = 6.
                movement = (str.Substring(0, index) + value).Length + 1;
            }

            return str;
        }

        /// <summary>
        /// Adds a new tag to the log.
        /// </summary>
        /// <param name="tag">Tag to log</param>
        /// <param name="content">Tag content</param>
        protected void log(string tag, string content)
        {
            // Each opened tag pushes a start time; the matching close pops it in getDuration, so
            // opens and closes have to nest.
            this.times.Add(System.DateTime.Now);
            this.sb.Append("<").Append(tag).Append(">").Append(content);
        }

        /// <summary>
        /// Logs a new tag with attributes.
        /// </summary>
        /// <param name="tag">Tag to log</param>
        /// <param name="attributes">Tag attributes</param>
        /// <param name="elements">Tag elements</param>
        /// <param name="workItem">Workitem Id</param>
        protected void log(string tag, string attributes, string elements, long workItem)
        {
            // A second start for a work item that is still open first closes that earlier logItem,
            // so items do not stay open without a close.
            if (this.existsWorkItem(workItem))
            {
                log("logItem");
            }
            this.times.Add(System.DateTime.Now);
            this.workItemIds.Add(workItem);
            this.sb.Append("<logItem type=\"").Append(tag).Append("\" ").Append(attributes).Append(">").Append(elements);
        }

        /// <summary>
        /// Closes the current tag.
        /// </summary>
        /// <param name="tag">Tag to close</param>
        protected void log(string tag)
        {
            // The duration is written inside the tag before it closes, and it pops the latest
            // start time, so it measures the innermost open tag.
            this.sb.Append("\t<duration>").Append(this.getDuration()).Append("</duration>");
            this.sb.Append("</").Append(tag).Append(">");
        }

        /// <summary>
        /// Closes a tag
        /// </summary>
        /// <param name="tag">Tag to close</param>
        /// <param name="workItem">Workitem id</param>
        protected void log(string tag, long workItem)
        {
            // Ends for work items with no open logItem are ignored, so repeated or unmatched ends
            // add nothing.
            if (this.existsWorkItem(workItem))
            {
                this.log("logItem");
            }
        }

        /// <summary>
        /// Saves the log to an instance id.
        /// </summary>
        /// <param name="idCase">Instance id</param>
        protected void write(int idCase)
        {
            // Writes only when the id is not zero and every opened tag has been closed; an
            // unbalanced log is not saved.
            if (!(idCase == 0 || this.times.Count != 0))
            {
                var tstStorage =
                    CCacheManager.GlobalCache.GetData(
                        "TST",
                        idCase.ToString());

                if (tstStorage != null)
                {
                    DA.ExtendedLogDA eLDA = new DA.ExtendedLogDA();
                    eLDA.addToExtendedLog(idCase, this.sb.ToString());
                    // Saving the extended log also saves the pending XPath changes of the same
                    // operation.
                    XPathLog.saveLog();
                }
            }
        }

        /// <summary>
        /// Gets the the duration of the tag that is closing.
        /// </summary>
        /// <returns></returns>
        private long getDuration()
        {
            long spentTime = 0;
            // With no start time left, the duration is 0 instead of an error.
            if (this.times != null && this.times.Count > 0)
            {
                // get the last time
                DateTime lastTime = (DateTime)times[this.times.Count - 1];
                // remove the last time in the array
                this.times.RemoveAt(this.times.Count - 1);

                // calculate the difference 
                spentTime = (long)System.DateTime.Now.Subtract(lastTime).TotalMilliseconds;
            }
            return spentTime;
        }

        /// <summary>
        /// Checks if the workitem exists.
        /// </summary>
        /// <param name="workItem">Workitem id</param>
        /// <returns></returns>
        private bool existsWorkItem(long workItem)
        {
            // Removes only the most recent entry for the id, so nested logItems for one work item
            // close one at a time.
            if (this.workItemIds.Contains(workItem))
            {
                // Removes the element to avoid repetition
                this.workItemIds.RemoveAt(this.workItemIds.LastIndexOf(workItem));
                return true;
            }
            else
            {
                return false;
            }
        }
    }
} 
