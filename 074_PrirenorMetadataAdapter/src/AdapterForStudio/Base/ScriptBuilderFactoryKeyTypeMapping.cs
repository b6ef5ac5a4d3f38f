/*
 * Maps each pairing of a database provider (SQL Server or Oracle) and a relational entity type to
 * the Studio script builder class bound for it. The entities covered are calendars and holidays,
 * applications and categories, scope definitions and their items, and the process and workflow
 * entities. The class hands this table to FactoryBase through the overridden Types property and
 * passes the dependency injector straight to the base constructor. Each key is an AdapterAction
 * with both ProviderType and RelationalType set, and each value is a To<T>() binding. Each of the
 * nineteen relational types listed has one SQL Server entry and one Oracle entry, so the table
 * holds thirty-eight pairs and names no other provider.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders;
using Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.ScriptBuilders;
using CategoryRelational = Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities.CategoryRelational;
namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    using Prirenor.Metadata.Adapter.AdapterForStudio.ScopeDefinition.ScriptBuilders;

    /// <summary>
    /// The attribute sets LifetimeScope to Singleton. The class declares no fields of its own, so
    /// nothing in this class changes between calls made through a shared instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScriptBuilderFactoryKeyTypeMapping : FactoryBase<AdapterAction, IScriptBuilderStudio>, IScriptBuilderFactory
    {
        /// <summary>
        /// The constructor only forwards the injector to FactoryBase; no code in this class reads
        /// it.
        /// </summary>
        public ScriptBuilderFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Types is the only member this class overrides, and the whole provider-to-builder table
        /// lives here. A lookup made with a newly built AdapterAction finds an entry only if
        /// AdapterAction's equality compares ProviderType and RelationalType rather than object
        /// references.
        /// </summary>
        protected override Dictionary<AdapterAction, TypeBinding<IScriptBuilderStudio>> Types
        {
            // The getter builds a new dictionary and new AdapterAction keys on every read instead
            // of caching one. Each read therefore allocates thirty-eight keys and bindings, and no
            // caller can see changes another caller made to a returned dictionary.
            get
            {
                // The collection initializer calls Add once per pair, so two keys that compare
                // equal make the getter throw ArgumentException on its first read. A new builder
                // must use a provider and type pair that is not already in the table.
                return
                new Dictionary<AdapterAction, TypeBinding<IScriptBuilderStudio>>
                {
                    // Calendar and holidays
                    {
                        new AdapterAction
                        {
                            // Worked case: a key with SqlServer and WorkCalendarRelationalAdapter
                            // selects WorkCalendarScriptBuilderStudioSql. The same type paired
                            // with Oracle further down selects
                            // WorkCalendarScriptBuilderStudioOracle, so ProviderType is the only
                            // thing that tells these two entries apart.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType =typeof(WorkCalendarRelationalAdapter)
                        },
                        To<WorkCalendarScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // HolidayRelationalAdapter gets a key separate from the work calendar,
                            // so holiday rows go to their own SQL Server builder even though both
                            // belong to the calendar group.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType =typeof(HolidayRelationalAdapter)
                        },
                        To<HolidayScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle counterpart of the SQL Server work calendar entry; dropping
                            // either one leaves that provider with no calendar builder in the
                            // table.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType =typeof(WorkCalendarRelationalAdapter)
                        },
                        To<WorkCalendarScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle holiday entry; with it, all four combinations of the two
                            // calendar types and the two providers are present.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType =typeof(HolidayRelationalAdapter)
                        },
                        To<HolidayScriptBuilderStudioOracle>()
                    },
                    //Application
                    {
                        new AdapterAction
                        {
                            // ApplicationRelacional is the type name exactly as declared, and the
                            // key must carry that same Type object for the entry to match.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType =typeof(ApplicationRelacional)
                        },
                        To<ApplicationScriptBuilderStudioSql>()
                    },
                    {
                         new AdapterAction
                         {
                            // The category entry pairs with the application entry above it; each
                            // entity type gets its own builder rather than sharing the application
                            // one.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(CategoryRelational)
                         },
                            To<CategoryScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle application entry, mirroring the SQL Server one with only
                            // ProviderType changed.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(ApplicationRelacional)
                        },
                        To<ApplicationScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle category entry; it closes the four application and category
                            // combinations.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(CategoryRelational)
                        },
                            To<CategoryScriptBuilderStudioOracle>()
                    },
                     // Scope and item scope  
                    {
                        new AdapterAction {
                            // The scope builders are named with a SqlServer or Oracle suffix
                            // instead of StudioSql or StudioOracle, but the table treats them like
                            // every other binding.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(ScopeDefinitionRelational)
                        },
                            To<ScopeDefinitionScriptBuilderSqlServer>()
                    },
                    {
                        new AdapterAction {
                            // ScopeDefinitionItemRelational is a separate key from
                            // ScopeDefinitionRelational, so the scope and its items are bound to
                            // different builders.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(ScopeDefinitionItemRelational) },
                            To<ScopeDefinitionItemScriptBuilderSqlServer>()
                    },
                    {
                        new AdapterAction {
                            // Oracle scope definition entry, matching the SQL Server one above
                            // with only the provider changed.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(ScopeDefinitionRelational)
                        },
                            To<ScopeDefinitionScriptBuilderOracle>()
                    },
                    {
                        new AdapterAction {
                            // Oracle scope item entry; with it, all four scope combinations are
                            // present.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(ScopeDefinitionItemRelational)
                        },
                            To<ScopeDefinitionItemScriptBuilderOracle>()
                    },

                    #region Process

                    //SQL server
                    {
                        new AdapterAction
                        {
                            // The process region lists thirteen relational types for SQL Server
                            // and then the same thirteen, in the same order, for Oracle. A new
                            // process entity needs an entry in both blocks, or one provider has no
                            // builder for it.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(TaskRelational)
                        },
                        To<TaskScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // The multi-instance property and multi-instance group types each get
                            // their own SQL Server builder; these two keys differ only in
                            // RelationalType.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(BaMultiInstancePropertyRelational)
                        },
                        To<BaMultiInstancePropertyScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(BaMultiInstanceGroupRelational)
                        },
                        To<BaMultiInstanceGroupScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // FunctionalAreaRelational and FunctionalAreaPositionRelational are
                            // distinct keys, so an area and its positions resolve to different
                            // builders.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(FunctionalAreaRelational)
                        },
                        To<FunctionalAreaScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(FunctionalAreaPositionRelational)
                        },
                        To<FunctionalAreaPositionScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Phase entry for SQL Server; its place in the initializer has no
                            // effect on lookups, since dictionary order plays no part in matching.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(PhaseRelational)
                        },
                        To<PhaseScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Transition, TransitionDiagram and TransitionCondition are three
                            // separate keys, each with its own SQL Server builder.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(TransitionRelational)
                        },
                        To<TransitionScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(TransitionDiagramRelational)
                        },
                        To<TransitionDiagramScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(TransitionConditionRelational)
                        },
                        To<TransitionConditionScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Workflow entry; the WfConfig, WfClass and BaWfClassEntity entries
                            // that follow are bound separately even though they belong to the same
                            // workflow area.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(WorkflowRelational)
                        },
                        To<WorkflowScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(WfConfigRelational)
                        },
                        To<WfConfigScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(WfClassRelational)
                        },
                        To<WfClassScriptBuilderStudioSql>()
                    },
                    {
                        new AdapterAction
                        {
                            // Last SQL Server process entry; its Oracle counterpart is the final
                            // entry of the table.
                            ProviderType = DA.Defs.EProviderType.SqlServer,
                            RelationalType = typeof(BaWfClassEntityRelational)
                        },
                        To<BaWfClassEntityScriptBuilderStudioSql>()
                    },

                    // Oracle
                    {
                        new AdapterAction
                        {
                            // Start of the Oracle process block, which pairs one for one with the
                            // SQL Server block above.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(TaskRelational)
                        },
                        To<TaskScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(BaMultiInstancePropertyRelational)
                        },
                        To<BaMultiInstancePropertyScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(BaMultiInstanceGroupRelational)
                        },
                        To<BaMultiInstanceGroupScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle functional area entry; the position entry after it is a
                            // separate key, just as it is for SQL Server.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(FunctionalAreaRelational)
                        },
                        To<FunctionalAreaScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(FunctionalAreaPositionRelational)
                        },
                        To<FunctionalAreaPositionScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(PhaseRelational)
                        },
                        To<PhaseScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle transition entry; the diagram and condition entries that
                            // follow complete the three transition types for this provider.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(TransitionRelational)
                        },
                        To<TransitionScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(TransitionDiagramRelational)
                        },
                        To<TransitionDiagramScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(TransitionConditionRelational)
                        },
                        To<TransitionConditionScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Oracle workflow entry; the next three entries cover the remaining
                            // workflow types for Oracle.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(WorkflowRelational)
                        },
                        To<WorkflowScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(WfConfigRelational)
                        },
                        To<WfConfigScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(WfClassRelational)
                        },
                        To<WfClassScriptBuilderStudioOracle>()
                    },
                    {
                        new AdapterAction
                        {
                            // Final pair in the initializer. A new entry added after it needs a
                            // comma after this closing brace and must still be inside the region
                            // and the initializer braces.
                            ProviderType = DA.Defs.EProviderType.Oracle,
                            RelationalType = typeof(BaWfClassEntityRelational)
                        },
                        To<BaWfClassEntityScriptBuilderStudioOracle>()
                    }                    
                    #endregion
                };
            }
        }
    }
}
