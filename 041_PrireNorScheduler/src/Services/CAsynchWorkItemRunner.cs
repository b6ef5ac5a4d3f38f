using System;
using System.ServiceProcess;
using System.Threading;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Defs;
using PrireNor.WFES;
using Prirenor.Diagnostics.Collector;

#region
using Prirenor.Settings;
#endregion

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// Ejecuta los workitems asincronos pendientes
    /// </summary>
    public class CAsynchWorkItemRunner : BaseSchedulableJobRunner
    {
        //Cantidad de threads disponibles para usar
        int iAvailableThreads = 0;

        public CAsynchWorkItemRunner(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
        }
        /// <summary>
        /// Determina si para ejecutar las asincronos como multithread o con un workflowengine
        /// </summary>
        /// <returns></returns>
        bool ExecuteAsMultiThread()
        {
            return _configuration.CurrentConfiguration.AsynchWIConfiguration.MaxThreads > 0;
        }

        public override void RunCurrentJobs()
        {
            // Work items run only inside the allowed time ranges; outside them the whole cycle is
            // skipped.
            if (new CAllowedTimeRangesHelper().IsInAllowedTimeRange())
            {
                // An empty REMOTE_USER uses the administrator credential; otherwise the value is
                // split into a domain and a user name.
                var credential = GetSchedulerCredentials();
                //Ejecuta de acuerdo a la configuraicon por maximo threads
                if (ExecuteAsMultiThread())
                    RunThreadedAsynchWorkitems(credential);
                else
                    CWorkflowManager.WfManager.doAsynchExecutionsJob(credential, false);
            }
        }

        private static CCredential GetSchedulerCredentials()
        {
            //Crea las credenciales del usuario de prirenor con el que se ejecuta el scheduler
            var user = CSettingsFactory.Settings["REMOTE_USER"];
            CCredential credential;

            //Obtain user credential
            var authenticationService =
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>
                    .Service;

            if (String.IsNullOrEmpty(user))
                credential = authenticationService.LoadAdmonCredential() as CCredential;
            else
            {
                var domain = authenticationService.ExtractDomain(user);
                var userName = authenticationService.ExtractUsername(user);

                credential = authenticationService.LoadCredential(domain, userName) as CCredential;
            }
            return credential;
        }

        /// <summary>
        /// Ejecuta la asincronicas en threads
        /// </summary>
        private void RunThreadedAsynchWorkitems(CCredential credential)
        {
            try
            {
                // Configura el MaxThreads
                CAsynchWIRunnerThreadCounter.MaxThreads = _configuration.CurrentConfiguration.AsynchWIConfiguration.MaxThreads;

                iAvailableThreads = CAsynchWIRunnerThreadCounter.AvailableThreads;

                // Solo ejecuta si hay threads disponibles
                if (iAvailableThreads > 0)
                {
                    // Comienza el thread
                    WaitCallback runAsyncJob = RunAsyncJob;

                    // Inserta un thread por cada uno disponible
                    for (int i = 0; i < iAvailableThreads; i++)
                    {
                        // Launch the asynchronous job seeker!
                        ThreadPool.QueueUserWorkItem(runAsyncJob, credential);

                        // The pause between launches spaces out the workers; three workers make
                        // the cycle take six seconds.
                        Thread.Sleep(2000);  //Da espera de 2 segundos para evitar que se puedan duplicar Jobs
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                RegisterEventLog(ex);
            }
        }

        private void RunAsyncJob(object objCredential)
        {
            try
            {
                //Incrementa el numero de threads actuales en ejecucion
                CAsynchWIRunnerThreadCounter.IncrementCount();

                // The workflow call gets true here, while the single-thread path passes false.
                var credential = (CCredential)objCredential;
                CWorkflowManager.WfManager.doAsynchExecutionsJob(credential, true);
            }
            catch (Exception ex)
            {
                // Exceptions are logged only; the counter is still decremented in finally, so the
                // slot is freed.
                RegisterEventLog(ex);
            }
            finally
            {
                //Decrementa el numero de threads actuales en ejecucion
                CAsynchWIRunnerThreadCounter.DecrementCount();
            }
        }

        private void RegisterEventLog(Exception ex)
        {
            string strException = UtilServer.ExtractException(ex);

            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), strException);
        }

        #region Propiedades del Worker

        public override bool MustHaveExclusiveAccess => false;

        public override bool IsEnabled => _configuration.CurrentConfiguration.EnableAsynchWIProcessing;

        #endregion
    }
}
