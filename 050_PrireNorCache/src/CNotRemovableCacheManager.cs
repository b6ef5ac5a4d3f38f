using PrireNor.Cache.Storages;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
#region Imports
using System;
using System.Text;
using System.Diagnostics;
using System.Web;
using System.Reflection;
using System.Collections;
#endregion

namespace PrireNor.Cache
{
   /// <summary>
   /// Prirenor Cache Manager
   /// </summary>
   public sealed class CNotRemovableCacheManager : CCacheManagerBase
   {

      /// <summary>
      /// Initializes a new instance of the <see cref="CNotRemovableCacheManager"/> class.
      /// </summary>
      public CNotRemovableCacheManager()
      {
         // Set the singleton cache storage
         ICacheStorage storage = new CSingletonCacheStorage();
         storage.Init(null);
         cacheStorage = storage;
      }

      /// <summary>
      /// Ignores the removal request; items in this cache are not removable.
      /// </summary>
      /// <param name="prefix">Type prefix</param>
      /// <param name="key">Item key</param>
      public override void Remove(string prefix, string key)
      { }

      /// <summary>
      /// Removes the item
      /// </summary>
      /// <param name="prefix">Type prefix</param>
      /// <param name="key">Item key</param>
      public void ForceRemove(string prefix, string key)
      {
         // Calls the base removal directly, because this class's own Remove override does nothing;
         // this is the only way to delete a single entry.
         base.Remove(prefix, key);
      }

      /// <summary>
      /// Flushes data.
      /// </summary>
      public override void Flush()
      {
         // The event-log entry is written only after the base flush returns, so a flush that
         // throws leaves no log entry.
         base.Flush();

         // Trace the information.
         string strMessage = string.Empty;
         // The date uses local time formatted with the current culture, so the text varies by
         // server settings.
         strMessage += "Date Time:\r\n" + DateTime.Now.ToString() + "\r\nMessage:\r\nPrirenor Not Removable Cache has been flushed!\r\nCall Stack:\r\n" + this.GetCallStack() + "\r\n-------------------------------------------------------";
         ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Commons.Logger.EventLogCore.IEventLogService>.Service.WriteInformationInEventLog("PrireNor", strMessage);

      }

      /// <summary>
      /// Gets the current call stack.
      /// </summary>
      /// <returns>the current call stack.</returns>
      private string GetCallStack()
      {
         StringBuilder builder = new StringBuilder();
         StackTrace trace = new System.Diagnostics.StackTrace();

         // Frame 0 is GetCallStack itself and frame 1 is Flush, so the logged stack starts with
         // these two methods before the actual caller.
         for (int i = 0; i < trace.FrameCount; i++)
         {
            System.Reflection.MethodBase method = trace.GetFrame(i).GetMethod();

            builder.AppendFormat(string.Format("{0}.{1} : {2}",
                        method.DeclaringType,
                        method.Name,
                        method),
                   new object[] { });
            // Each frame goes on its own line, matching the CRLF line breaks used in the log
            // message.
            builder.Append("\r\n");
         }

         return builder.ToString();
      }

   }
}
