/*
 * Holds the fixed list of handler bindings, one per redirection class, each made with Bind.To,
 * from which AshxHandlersFactory builds its lookup.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.AshxRedirection.Letter;
using PrireNor.Web.Services.AshxRedirection.Metadata;
using PrireNor.Web.Services.AshxRedirection.MetaDataFile;
using PrireNor.Web.Services.AshxRedirection.MultiAction;
using PrireNor.Web.Services.AshxRedirection.Query;
using PrireNor.Web.Services.AshxRedirection.QuickAction;
using PrireNor.Web.Services.AshxRedirection.Render;
using PrireNor.Web.Services.AshxRedirection.RenderFile;
using PrireNor.Web.Services.AshxRedirection.RenderUpload;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;

namespace PrireNor.Web.Services.AshxRedirection
{
    internal static class AshxHandlersTypes
    {
        /// <summary>
        /// Each Type may appear here only once, because the factory adds entries by key with
        /// Dictionary.Add. A handler class missing from this list cannot be resolved through the
        /// factory, so new redirection handlers must be added here.
        /// </summary>
        internal static readonly List<TypeBinding<IAshxHandler>> HandlerTypes =
            new List<TypeBinding<IAshxHandler>>
                {
                    To<RenderRedirection>(),
                    To<MultiActionRedirection>(),
                    To<QuickActionRedirection>(),
                    To<LetterRedirection>(),
                    To<RenderFileRedirection>(),
                    To<QueryRedirection>(),
                    To<MetadataRedirection>(),
                    To<MetadataMultiActionRedirection>(),
                    To<RenderUploadRedirection>(),
                    To<MetadataFileRedirection>()
        };
    }
}
