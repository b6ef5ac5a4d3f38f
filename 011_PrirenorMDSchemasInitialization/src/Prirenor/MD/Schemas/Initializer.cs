/*
 * Builds the fixed, ordered list of schema registers that DefinitionRepository walks once in its
 * constructor, calling RegisterSchema with each entry's Type and Definition. The list is filled
 * entirely inside this constructor, so every register object exists as soon as an Initializer
 * does, and this class adds nothing later. Entries are consumed in list order, and RegisterSchema
 * overwrites an existing key, so when two entries report the same type the later one decides the
 * stored schema. The repository keeps schemas in a SortedList keyed by the enum, so lookups and
 * LoadAllSchemas follow numeric type value, not the order here.
 */
using System.Collections.Generic;
using Prirenor.MD.Schemas.Initialization;

namespace Prirenor.MD.Schemas
{
    ///<summary>
    /// Initializer class
    ///</summary>
    internal class Initializer : IInitializer
    {
        /// <summary>
        /// Backing list; it stays null until the Definitions getter first runs, which happens on
        /// the first Add in the constructor.
        /// </summary>
        private List<IRegister> _registeredDefinitions;

        /// <summary>
        /// Definitions
        /// </summary>
        public List<IRegister> Definitions
        {
            get
            {
                // Lazy creation: the first access, here the constructor's first Add, allocates the
                // list once. Afterwards the same instance is returned, so a caller that receives
                // it sees, and can change, the live list rather than a copy.
                if (_registeredDefinitions == null)
                {
                    _registeredDefinitions = new List<IRegister>();
                }

                return _registeredDefinitions;
            }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public Initializer()
        {
            // A register whose schema holds two tags with an equal Id, Name or Source makes
            // RegisterSchema throw. A null Definition raises ArgumentNullException. Either way the
            // repository constructor aborts, and the schemas for all entries are lost with it.
            Definitions.Add(new AuthorizationRegister() as IRegister);
            Definitions.Add(new EntityRegister() as IRegister);
            Definitions.Add(new MetadataAuthorizationRegister() as IRegister);
            Definitions.Add(new MetadataAuthorizationConfigurationRegister() as IRegister);
            Definitions.Add(new MetadataAuthorizationGroupRegister() as IRegister);
            Definitions.Add(new MetadataAuthorizationUserRegister() as IRegister);
            Definitions.Add(new PolicyRegister() as IRegister);
            Definitions.Add(new PolicyVersionRegister() as IRegister);
            Definitions.Add(new PolicyRuleRegister() as IRegister);
            Definitions.Add(new RuleTableRegister() as IRegister);
            Definitions.Add(new PolicyDocumentationRegister() as IRegister);
            Definitions.Add(new VocabularyRegister() as IRegister);
            // Each register is created with new, in list order, during this constructor, so
            // whatever its own constructor does runs before DefinitionRepository registers the
            // first schema.
            Definitions.Add(new DefinitionRegister() as IRegister);
            Definitions.Add(new ContextRegister() as IRegister);
            Definitions.Add(new DecisionTableRegister() as IRegister);
            Definitions.Add(new PreconditionRegister() as IRegister);
            Definitions.Add(new FormRegister() as IRegister);
            Definitions.Add(new SearchFormRegister() as IRegister);
            Definitions.Add(new FormClassRegister() as IRegister);
            Definitions.Add(new UserfieldDescriptorRegister() as IRegister);
            Definitions.Add(new UserfieldFileRegister() as IRegister);
            Definitions.Add(new UserfieldImageFileRegister() as IRegister);
            Definitions.Add(new UserfieldRenderDefinitionRegister() as IRegister);
            Definitions.Add(new DocumentTemplateBindingRegister() as IRegister);
            Definitions.Add(new DocumentTemplateRegister() as IRegister);
            Definitions.Add(new DocumentTemplateMappingRegister() as IRegister);
            Definitions.Add(new DocumentTemplateBindingConfigurationRegister() as IRegister);
            Definitions.Add(new ThemeRegister() as IRegister);
            // One GenericRegister object is created per Catalog.Objects value passed to it; these
            // entries differ only in that argument.
            Definitions.Add(new GenericRegister(Catalog.Objects.Menu) as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.Office) as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.ShellMenu) as IRegister);
            Definitions.Add(new ProcessPropertiesRegister() as IRegister);
            Definitions.Add(new OfflineFormRegister() as IRegister);
            // These registers are referenced by partly qualified names, Initialization.Common and
            // Initialization.Multilanguage, resolved through the enclosing namespace
            // Prirenor.MD.Schemas.
            Definitions.Add(new Initialization.Common.CollaborationControlObjectRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.LanguageObjectRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.ModuleObjectRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.SubmoduleObjectRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.ResourceObjectRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.GlobalLanguageDefinitionRegister() as IRegister);
            Definitions.Add(new Initialization.Multilanguage.PrirenorLocalizationRegister() as IRegister);
            Definitions.Add(new QueryRegister() as IRegister);
            // Both QueryRegister above and this GenericRegister are added; if they report the same
            // type, this later entry is the one the repository keeps.
            Definitions.Add(new GenericRegister(Catalog.Objects.Query) as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.BamQuery) as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.Action) as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.FormPages) as IRegister);
            // Entries without an 'as IRegister' cast compile because List<IRegister>.Add accepts
            // any type convertible to IRegister; when the type implements the interface, the cast
            // does not change which object is stored.
            Definitions.Add(new MappingRegister());
            Definitions.Add(new Initialization.Common.MappingResourceRegister());
            Definitions.Add(new InterfaceRegister() as IRegister);
            Definitions.Add(new InterfaceInstanceRegister() as IRegister);
            Definitions.Add(new InterfaceEnvironmentRegister() as IRegister);
            Definitions.Add(new InterfaceResourceRegister() as IRegister);
            Definitions.Add(new ConnectorRegister() as IRegister);
            Definitions.Add(new ConnectorConfigurationRegister() as IRegister);
            Definitions.Add(new ConnectorInstanceRegister() as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.EntityMapping));
            Definitions.Add(new TaskActionsRegister() as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.ActionTaskAccess));
            Definitions.Add(new ComponentLibraryRegister());
            // ActionEvents is added like the Register-suffixed classes, so it too must convert to
            // IRegister, since the list holds only that interface.
            Definitions.Add(new ActionEvents());
            Definitions.Add(new GenericRegister(Catalog.Objects.ActionEvent));
            Definitions.Add(new EnvironmentRegister() as IRegister);
            Definitions.Add(new BusinessRegister() as IRegister);
            Definitions.Add(new RuleRegister() as IRegister);
            Definitions.Add(new RuleFamilyRegister() as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.BusinessRuleFunctionLibrary) as IRegister);
            Definitions.Add(new EntityActionRegister() as IRegister);
            Definitions.Add(new GenericRegister(Catalog.Objects.FormMarkup));
            Definitions.Add(new VirtualCollectionRegister() as IRegister);
            Definitions.Add(new ProcessShortcutRegister() as IRegister);

            // From here the types are given as raw integers cast to Catalog.Objects. C# accepts
            // any int in such a cast without checking that the enum declares a member for it, so
            // each value is registered exactly as written.
            Definitions.Add(new GenericRegister((Catalog.Objects)155) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)156) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)8) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)487) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)51) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)161) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)489) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)490) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)491) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)488) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)494) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)492) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)493) as IRegister);

            // Most of the remaining entries are numeric GenericRegister types. Adding one means
            // one more register created at startup and one more key in the repository's
            // SortedList, unless it reports a type already added.
            Definitions.Add(new ECMRegister() as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)5000) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)82) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)81) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)101) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)5030) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)5031) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)5040) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)5041) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)56) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)157) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)175) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)176) as IRegister);
            // Position here does not decide listing order. For example, (Catalog.Objects)1 is
            // added after 5000, yet the SortedList compares underlying values, so 1 comes ahead of
            // 5000 in LoadAllSchemas.
            Definitions.Add(new GenericRegister((Catalog.Objects)1) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)90) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)3200) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)3210) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)484) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)485) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)77) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)88) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)121) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)135) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)136) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)89) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)253) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)207) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)3000) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)20) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)127) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)162) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)77) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)158) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)159) as IRegister);
            // A negative value is legal in an enum cast; because keys are compared by underlying
            // value, -2 sorts before every other key added in this list.
            Definitions.Add(new GenericRegister((Catalog.Objects)(-2)) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)601) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)234) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)14) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)174) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)48) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1003) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1005) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1006) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1007) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1015) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1022) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1023) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1029) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1028) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1030) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1031) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1021) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1025) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1027) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)177) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)1032) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)50) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)9001) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)7001) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)7002) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)2487) as IRegister);
            Definitions.Add(new GenericRegister((Catalog.Objects)2008) as IRegister);
            // Last entry; when the constructor returns the list is complete, and
            // DefinitionRepository reads it right after constructing this object.
            Definitions.Add(new GenericRegister((Catalog.Objects)2051) as IRegister);
        }
    }
}
