/*
 * Holds an object id paired with a ServiceType value stored as ReviewByService; the constructor
 * sets both, and both stay settable.
 */
using System;
using Prirenor.MD.Deployment;

namespace Prirenor.MD.CatalogServices.Deployment
{
    internal class AnalyzedObject
    {
        public AnalyzedObject(Guid id, ServiceType state)
        {
            Id = id;
            ReviewByService = state;
        }

        public Guid Id { get; set; }
        public ServiceType ReviewByService { get; set; }
    }
}
