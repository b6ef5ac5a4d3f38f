/*
 * Deploys the given workflow ids under advanced options and returns a list of dependency contents,
 * with progress reported through IProgressStatus.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.ProgressStatus;
using Prirenor.Catalog.API.V2.metadataSchema;

namespace Prirenor.MD.Deployment
{

    public interface IDeploymentServices
    {
        List<IDependencyContent> Deploy(List<Guid> idWorkflow, IAdvancedOptions advanceOptions, IProgressStatus progress);
    }

}
