/*
 * Builds the audit logging setup for dependency injection. The constructor creates three
 * validators, each given a label made of the client type and the machine host name. Configure
 * registers this namespace's default implementations and then one IAuditLogger instance. That
 * instance fans out to one logger service for each validator whose IsValid is true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Prirenor.Injection.Registration;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Trace.Audit.Logs.Services;
using Prirenor.Trace.Audit.Logs.Services.DA;
using Prirenor.Trace.Audit.Logs.Services.OMS;
using Prirenor.Trace.Audit.Logs.Services.TableStorage;

namespace Prirenor.Trace.Audit.Logs
{
    public class AuditLogModule : IModule
    {
        private readonly List<IAuditLogValidator> _auditLogValidators;
        private const string UNKNOWN_HOST_NAME = "Unknown Host name";

        public AuditLogModule(ClientType clientType = ClientType.None)
        {
            // Example: ClientType.Engine on host build01 gives "Engine - build01", and a failed
            // host lookup gives "Engine - Unknown Host name".
            var hostname = $"{clientType} - {GetHostName()}";
            _auditLogValidators = new List<IAuditLogValidator>()
            {
                new Services.TableStorage.TableStorage(hostname),
                new Services.OMS.OMS(hostname),
                new DataBase(hostname)
            };
        }

        /// <summary>
        /// Registers all the services to be able to do a auditory of the different system events.
        /// </summary>
        public void Configure(IBinder binder)
        {
            var assemblyType = typeof(AuditLogModule);
            binder.RegisterDefaultInterfaceImplementations(assemblyType.Assembly, assemblyType.Namespace);
            if (_auditLogValidators != null && _auditLogValidators.Any())
            {
                binder.RegisterInstance(typeof(IAuditLogger), CreateAuditLoggerManager());
            }
        }

        private IAuditLogger CreateAuditLoggerManager()
        {
            var auditLoggerServices = new List<IAuditLoggerService>();
            foreach (var auditLogValidator in _auditLogValidators)
            {
                if (auditLogValidator.IsValid)
                {
                    // The service type is found by name: the validator's full type name plus
                    // LoggerService, so ...TableStorage.TableStorage becomes
                    // ...TableStorage.TableStorageLoggerService, built with the validator as its
                    // single constructor argument. Type.GetType without an assembly name searches
                    // only the calling assembly and the core library.
                    auditLoggerServices.Add((IAuditLoggerService) Activator.CreateInstance(Type.GetType(auditLogValidator.GetType().FullName + "LoggerService"), auditLogValidator));
                }
            }
            return new AuditLogger(auditLoggerServices);

        }

        private static string GetHostName()
        {
            try
            {
                // Any exception from the DNS lookup is caught below and replaced with the fallback
                // text.
                return Dns.GetHostName() ?? UNKNOWN_HOST_NAME;
            }
            catch
            {
                return UNKNOWN_HOST_NAME;
            }
        }

        public enum ClientType
        {
            None,
            Engine,
            Scheduler,
            ManagementConsole
        }
    }
}
