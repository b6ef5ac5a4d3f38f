/*
 * Job parameters that name a case id and an application. Each new instance sets NumberOfRetries to
 * 10 after the BaseJob constructor has run.
 */
using Prirenor.Interfaces.Scheduler;

namespace PrireNor.Web.Interfaces.WorkflowEngine
{
    public class CloseProcessParam : BaseJob
    {
        public int IdCase;
        public string AppName;

        public CloseProcessParam() : base()
        {
            NumberOfRetries = 10;
        }
    }
}
