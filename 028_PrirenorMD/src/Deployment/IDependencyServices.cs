/*
 * Computes the dependency content for a list of object ids under advanced options, reporting
 * progress, and hands back some ids through toReview. The results are then read from Content and
 * Advises.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.ProgressStatus;
using Prirenor.Catalog.API.V2.metadataSchema;
using PrireNor.PL.Entities.Validations.Advise;

namespace Prirenor.MD.Deployment
{
    /// <summary>
    /// Contains the result of a service e.g getDependents,
    /// </summary>
    public interface IDependencyServices
    {
        IDependencyContent Content { get; }

        AdviseDictionary Advises { get; }

        void CalculateDependenciesContent(List<Guid> ids, IAdvancedOptions advanceOptions, out List<Guid> toReview,
            IProgressStatus progress);

    }
}
