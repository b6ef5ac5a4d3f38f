/*
 * Checks whether a workflow row with a given guid exists. It runs a parameterized count query
 * through a data provider created for the injected configuration, and any count above zero means
 * true.
 */
using System;
using Prirenor.Injection.Attributes;
using Vision.DA;
using Vision.Defs;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class ProcessById : IProcessById
    {
        CConfiguration _db;

        public ProcessById(CConfiguration db)
        {
            _db = db;
        }

        public bool ExistsById(Guid id)
        {
            int result = 0;

            // The using block disposes the provider after the scalar query, whether or not the
            // query throws.
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@guidWorkflow", EDataType.Guid, 0, id);

                result = Convert.ToInt32(dataProvider.RunQueryScalar(
                    @"select count(*) from workflow where guidWorkflow = @guidWorkflow"));
            }

            return result > 0;
        }

        // Private methods
        private IDataProvider GetDataProvider()
        {
            // A missing factory or provider surfaces as a NullReferenceException with a message,
            // before any query runs.
            IDataServiceFactory dataServiceFactory = CDataServiceFactory.getDatabaseFactory();
            if (dataServiceFactory == null)
            {
                throw new NullReferenceException("Error getting data service factory");
            }

            IDataProvider dataProvider = dataServiceFactory.createDataProvider(_db);
            if (dataProvider == null)
            {
                throw new NullReferenceException("Error creating dataProvider");
            }

            return dataProvider;
        }
    }
}
