using System;
using System.Collections;
using PrireNor.Cache;
using PrireNor.Log.Extended.DA;

namespace PrireNor.Log.Extended
{
    /// <summary>
    /// Collects XPath changes for one operation and writes them together. The instance lives in the
    /// operation cache under XLOG, and the stop flag lives in the global cache under NL.
    /// </summary>
    public class XPathLog
    {
        private ArrayList logs = null;

        /// <summary>
        /// Static, so once any instance is built the flag stays true for every later operation in
        /// the process.
        /// </summary>
        public static bool registerLog = false;

        public static bool logIsStopped()
        {
            // A missing flag means logging is on; only a stored true stops it.
            if (CCacheManager.GlobalCache.GetData("NL", "LOGXPATH") != null
                && ((bool)CCacheManager.GlobalCache.GetData("NL", "LOGXPATH")))
            {
                return true;
            }
            else
            {
                return false;

            }
        }
        public static void stopLog(bool b)
        {
            // Stored in the global cache, so stopping applies to every operation, not just the
            // current one.
            CCacheManager.GlobalCache.Add("NL", "LOGXPATH", b);
        }

        private long _idWorkItem;

        private Object parentEntity;

        private string xpathTargetEntity;

        private bool formData;

        private XPathLog()
        {
            logs = new ArrayList();
            registerLog = true;
        }

        /// <summary> Logs an element with XPath in the list.</summary>
        public static void logXPath(string pBeanClass, long pBeanId, string xpath, object oldValue, object newValue, bool bForceUpdate)
        {
            XPathLog xpLog = getXPathLog();
            // Checked before log so that no Element is created while logging is stopped.
            bool stopLog = false;
            if (CCacheManager.GlobalCache.GetData("NL", "LOGXPATH") != null)
            {
                stopLog = ((bool)CCacheManager.GlobalCache.GetData("NL", "LOGXPATH"));
            }
            if (!stopLog)
            {
                xpLog.log(pBeanClass, pBeanId, xpath, oldValue, newValue, bForceUpdate);
                // Writes the instance back after each change because getXPathLog makes a new one
                // whenever the cache has none.
                CCacheManager.OperationCache.Add("XLOG", "LOGXPATH", xpLog);
            }
        }

        /// <summary> Set the workitem id to take the XPath elements.</summary>
        public static void startWorkItem(long idWorkItem)
        {
            XPathLog xpLog = getXPathLog();
            xpLog.setIdWorkItem(idWorkItem);
            CCacheManager.OperationCache.Add("XLOG", "LOGXPATH", xpLog);
        }

        /// <summary> Set the data from form flag.</summary>
        public static void setDataFromForm(bool formData)
        {
            XPathLog xpLog = getXPathLog();
            xpLog.setFormData(formData);
            CCacheManager.OperationCache.Add("XLOG", "LOGXPATH", xpLog);
        }

        /// <summary> Sets the form data flag.</summary>
        protected void setFormData(bool formData)
        {
            this.formData = formData;
        }

        /// <summary> Start the execution of the widget that changes the parent entity.</summary>
        public static void startFormParentEntity(Object parentEntity, string xPathTargetEntity)
        {
            XPathLog xpLog = getXPathLog();
            xpLog.setParentEntity(parentEntity);
            xpLog.setXpathTargetEntity(xPathTargetEntity);
            CCacheManager.OperationCache.Add("XLOG", "LOGXPATH", xpLog);
        }

        /// <summary> Save the XPath that varied.</summary>
        public static void saveLog()
        {
            XPathLog xpLog = getXPathLog();
            xpLog.save();
            CCacheManager.OperationCache.Add("XLOG", "LOGXPATH", xpLog);
        }

        /// <summary> Logs an element with XPath in the list.</summary>
        private void log(string pBeanClass, long pBeanId, string xpath, object oldValue, object newValue, bool bForceUpdate)
        {
            // Elements are dropped until a constructor has set the flag; getXPathLog always builds
            // one first when the cache is empty.
            if (registerLog == false) return;

            // If force update is true we know that the the data comes from form 
            if (bForceUpdate)
                this.formData = bForceUpdate;

            // Copies the current work item, parent entity, target and form flag, so a later setter
            // does not change elements already logged.
            Element element = new Element(pBeanClass, pBeanId, xpath, oldValue, newValue, _idWorkItem, parentEntity, xpathTargetEntity, formData, bForceUpdate);

            // Update the log list
            logs.Add(element);
        }

        /// <summary> Save the Element information which varied in the database.</summary>
        private void save()
        {
            try
            {
                XPathLogDA da = new XPathLogDA();
                // The list is cleared only after da.save returns; if saving throws, the elements
                // stay and are sent again on the next save.
                lock (this)
                {
                    da.save(this.logs);
                    this.logs.Clear();
                }
            }
            catch (Exception exception)
            {
                throw new LogExtendedException(exception);
            }
        }

        /// <summary> Sets the current workitem id.</summary>
        public void setIdWorkItem(long idWorkItem)
        {
            _idWorkItem = idWorkItem;
        }

        /// <summary> Gets the current workitem id.</summary>
        public long getIdWorkItem()
        {
            return _idWorkItem;
        }

        /// <summary> Gets the current parent entity.</summary>
        public Object getParentEntity()
        {
            return parentEntity;
        }

        /// <summary> Sets the parent entity.</summary>
        public void setParentEntity(Object parentEntity)
        {
            this.parentEntity = parentEntity;
        }

        /// <summary> Gets the xpath of the target entity.</summary>
        public string getXpathTargetEntity()
        {
            return xpathTargetEntity;
        }

        /// <summary> Sets the xpath of the target entity.</summary>
        public void setXpathTargetEntity(string xpath)
        {
            xpathTargetEntity = xpath;
        }

        /// <summary> Gets the XPath log from the OperationCache</summary>
        private static XPathLog getXPathLog()
        {
            XPathLog xpathLog;
            CCacheItem cacheItem = CCacheManager.OperationCache.GetItem("XLOG", "LOGXPATH");

            // A new instance is not stored here; each public caller adds it to the cache
            // afterwards.
            if (cacheItem == null || cacheItem.Value == null)
                xpathLog = new XPathLog();
            else
                xpathLog = (XPathLog)cacheItem.Value;

            return xpathLog;
        }

        /// <summary> Delete the Element information which varied in the database.</summary>
		public static void removeXPathLog(string Path, long idWorkitem)
        {
            try
            {
                XPathLogDA da = new XPathLogDA();
                // Clears the form flag on rows whose xpath contains Path anywhere, because the
                // value is wrapped in % for LIKE.
                da.removeXPathLogDA(Path, idWorkitem);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
} 
