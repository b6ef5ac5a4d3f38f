/*
 * Reads business environments through BusinessEnvironmentDA and caches three views: the single
 * current environment, a map by id, and a dictionary of all environments. Each view is loaded from
 * the database on first use and then reused. CleanCache throws all three away, so the next call to
 * each getter queries again. The class is marked for a Singleton lifetime, so these caches are
 * shared by every caller of the service.
 */
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.BAEnvironment.DA;
using PrireNor.Defs.BAEnvironment.Exceptions;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrireNor.Defs.BAEnvironment
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class BusinessEnvironmentService : IBusinessEnvironmentService
    {
        public const int DEV_ENVIRONMENT_ID = 1;
        public const int PROD_ENVIRONMENT_ID = 2;

        /// <summary>
        /// Uses the default Lazy mode, which caches an exception from the factory as well as a
        /// value. If no single current environment exists, every later call throws the same
        /// exception until CleanCache replaces the Lazy.
        /// </summary>
        private Lazy<BusinessEnvironment> _currentEnvironment = new Lazy<BusinessEnvironment>(GetCurrentEnvironmentInternal);
        /// <summary>
        /// None means the map has not been loaded yet; GetEnvironment fills it on its first call.
        /// </summary>
        private LanguageExt.Option<LanguageExt.Map<int, BusinessEnvironment>> _environmentsById = LanguageExt.Option<LanguageExt.Map<int, BusinessEnvironment>>.None;
        private BusinessEnvironmentDictionary _businessEnvironmentsDictionary = null;
        private readonly object lockObject = new object();

        public BusinessEnvironment GetEnvironment(int id)
        {
            var environmentsById = _environmentsById.IfNone(() =>
                                                        {
                                                            var newEnvironments = LanguageExt.Prelude.Map<int, BusinessEnvironment>();
                                                            // ToDictionary throws an ArgumentException if two
                                                            // rows share an id.
                                                            var result = newEnvironments.AddRange(GetEnvironmentsList().ToDictionary(e => e.Id));
                                                            _environmentsById = result;
                                                            return result;
                                                        });
            var theEnvironmentOption = environmentsById.Find(id);
            var theEnvironment = theEnvironmentOption.IfNoneUnsafe((BusinessEnvironment)null);
            // An id missing from the table raises error e126, for example "Prirenor Environment
            // id:5 does not exist." for id 5.
            if (theEnvironment == null)
            {
                throw new BusinessEnvironmentException(BaseApplicationException.ENumberError.e126, 
                    $"Prirenor Environment id:{id} does not exist."
                    );
            }
            return theEnvironment;
        }

        private static BusinessEnvironment GetCurrentEnvironmentInternal()
        {
            DataTable currentEnvironment = BusinessEnvironmentDA.GetCurrentEnvironment();
            // Exactly one row flagged as current is required: none raises e127 and two or more
            // raise e128.
            if (currentEnvironment.Rows.Count == 0)
            {
                throw new BusinessEnvironmentException(BaseApplicationException.ENumberError.e127, "There are no any Prirenor Environment marked as current.");
            }
            else if (currentEnvironment.Rows.Count > 1)
            {
                throw new BusinessEnvironmentException(BaseApplicationException.ENumberError.e128, "There are more than one Prirenor Environment marked as current.");
            }
            else
            {
                DataRow dataRow = currentEnvironment.Rows[0];
                // The idEnvType column is cast straight to EnvironmentType, so a number with no
                // matching member still becomes an enum value.
                return new BusinessEnvironment(
                 id: Convert.ToInt32(dataRow["idBAEnvironment"]),
                 name: dataRow["envName"].ToString(),
                 environmentType: (EnvironmentType)Convert.ToInt32(dataRow["idEnvType"]),
                 isCurrent: Convert.ToBoolean(dataRow["isCurrentEnv"])
                );
            }

        }

        public BusinessEnvironment GetCurrentEnvironment()
        {
            return _currentEnvironment.Value;
        }

        public BusinessEnvironmentDictionary GetAllEnvironments()
        {
            // The field is read once into a local, so a CleanCache between the null check and the
            // return cannot make this method return null.
            var businessEnvironmentsDictionary = this._businessEnvironmentsDictionary;
            if (businessEnvironmentsDictionary == null)
            {
                var environmentList = GetEnvironmentsList();
                BusinessEnvironmentDictionary result = new BusinessEnvironmentDictionary();
                foreach (var item in environmentList)
                {
                    result.Add(item);
                }
                _businessEnvironmentsDictionary = result;
                return result;
            }
            return businessEnvironmentsDictionary;
            

        }

        /// <summary>
        /// The Lazy is replaced, not reset, because a Lazy that has already produced a value or an
        /// exception cannot be run again.
        /// </summary>
        public void CleanCache()
        {
            _currentEnvironment = new Lazy<BusinessEnvironment>(GetCurrentEnvironmentInternal);
            _environmentsById = LanguageExt.Option<LanguageExt.Map<int, BusinessEnvironment>>.None;
            _businessEnvironmentsDictionary = null;
        }

        private static IEnumerable<BusinessEnvironment> GetEnvironmentsList()
        {
            List<BusinessEnvironment> result = new List<BusinessEnvironment>();
            var table = BusinessEnvironmentDA.GetAllEnvironments();
            // Columns are looked up once before the loop and reused for every row.
            DataColumn idColumn = table.Columns["idBAEnvironment"],
                nameColumn = table.Columns["envName"],
                environmentTypeColumn = table.Columns["idEnvType"],
                isCurrentColumn = table.Columns["isCurrentEnv"];
            foreach(DataRow row in table.Rows)
            {
                var environment = new BusinessEnvironment(
                    id: Convert.ToInt32(row[idColumn]),
                    name: row[nameColumn].ToString(),
                    environmentType: (EnvironmentType)Convert.ToInt32(row[environmentTypeColumn]),
                    isCurrent: Convert.ToBoolean(row[isCurrentColumn])
                );
                result.Add(environment);
            }
            return result;
        }
    }
}
