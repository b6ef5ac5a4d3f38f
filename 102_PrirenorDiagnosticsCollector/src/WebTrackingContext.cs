/*
 * Keeps one TrackingRoot per HTTP request. OpenRoot tags the current HttpContext with a new GUID
 * under "diag_req_guid", and the other methods find the root through that GUID. Outside a request,
 * OpenRoot returns null and lookups find nothing. CloseRoot can report requests that took longer
 * than 5 seconds as performance warnings before it removes the root.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Web;

namespace Prirenor.Diagnostics.Collector
{
  internal class WebTrackingContext : TrackingContextBase
  {

    private ConcurrentDictionary<Guid, TrackingRoot> roots = new ConcurrentDictionary<Guid, TrackingRoot>();
    private ConcurrentDictionary<DiagnosticEvent, Guid> rootCreators = new ConcurrentDictionary<DiagnosticEvent, Guid>();

    internal WebTrackingContext()
    {
      SourceType = SourceType.WebApplication;
    }

    public override DiagnosticEvent OpenRoot()
    {
      if (HttpContext.Current != null)
      {
        Guid requestGuid = Guid.NewGuid();
        HttpContext.Current.Items["diag_req_guid"] = requestGuid;
        TrackingRoot newroot = new TrackingRoot();
        this.roots.AddOrUpdate(requestGuid, newroot, (Guid k, TrackingRoot v) => { return newroot; });
        var newroottime = new BATime("Root");
        // The root's event is stored so that CloseRoot can measure elapsed time from its
        // StartTime.
        newroot.RootEvent = newroottime;
        return newroottime;
      }
      return null;
    }

    public override TrackingRoot GetOrCreateCurrentRoot(DiagnosticEvent evt)
    {
      TrackingRoot root = this.GetCurrentRoot();

      // When there is no request GUID, because there is no HttpContext or OpenRoot never ran, the
      // new root is returned but not stored, so each call gets a different one.
      if (root == null)
      {
        root = new TrackingRoot();
        var requestGuid = GetCurrentRequestGuid();
        if(requestGuid != null){
          this.roots.AddOrUpdate(requestGuid.Value, root, (Guid k, TrackingRoot v) => { return root; });
          // Records the event as creator so DisposeCreatedRoots can later remove this root.
          this.rootCreators.AddOrUpdate(evt, requestGuid.Value, (DiagnosticEvent k, Guid v) => { return requestGuid.Value; });
        }
      }
      return root;
    }

    public override void DisposeCreatedRoots(DiagnosticEvent evt)
    {
      if (this.rootCreators.ContainsKey(evt))
      {
        TrackingRoot root;
        this.roots.TryRemove(this.rootCreators[evt], out root);
        Guid requestGuid;
        this.rootCreators.TryRemove(evt, out requestGuid);
      }

    }

    public override void CloseRoot()
    {
      var requestGuid = GetCurrentRequestGuid();

      if (requestGuid != null)
      {
        TrackingRoot root = this.GetCurrentRoot();

        // Elapsed time runs from RootEvent.StartTime to now. For example, a root started 6200 ms
        // ago exceeds 5000 and files a warning through ErrorLogFactory when warnings are enabled.
        if (DiagnosticsSettings.PerformanceWarningsEnabled && root != null && DateTime.Now.Subtract(root.RootEvent.StartTime).TotalMilliseconds > 5000)
        {
          var errorReport = PrirenorDiagnostics.GetErrorReport();
          errorReport.EnvironmentInfo.ReportingIssue = "Performance";
          ErrorLogFactory.Create().RegisterWarning(errorReport.ToString());
        }

        // Retries every 5 ms until removal succeeds, and stops once the GUID is no longer in the
        // dictionary.
        while (!this.roots.TryRemove(requestGuid.Value, out root))
        {
          if (!this.roots.ContainsKey(requestGuid.Value))
            break;
          System.Threading.Thread.Sleep(5);
        }
      }
    }

    private Guid? GetCurrentRequestGuid(){
      // Yields null when there is no HttpContext or the item was never set.
      return (Guid?)HttpContext.Current?.Items["diag_req_guid"];
    }

    public override TrackingRoot GetCurrentRoot()
    {
      var requestGuid = GetCurrentRequestGuid();

      if (requestGuid != null)
      {
        TrackingRoot root;
        if (this.roots.TryGetValue(requestGuid.Value, out root))
          return root;
      }
      return null;
    }

  }
}
