/*
 * Builds a fixed, in-memory list of WebPage entries, each pairing a hard-coded Guid with one
 * AuthorizationPages value. Init fills the list through Add, which is inherited from
 * InternalSourceBase<WebPage>, so these literals are the only place the ids are set and changing
 * one changes the id every user of this source gets. The attribute registers the class with
 * singleton lifetime, so a single instance holds the list. Some page values are added twice under
 * different Guids, and one entry has no literal Guid at all.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.MD.Services.Persistence.Internal;
using System;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Generates Memory resources for AuthorizationPage enumeration
    /// </summary>
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class WebPageSource : InternalSourceBase<WebPage>
    {
        /// <summary>
        /// Overrides the base initialisation hook. Every entry is built from a literal Guid string,
        /// so a malformed literal would make the Guid constructor throw FormatException when Init
        /// runs. Entries are appended in the order written.
        /// </summary>
        public override void Init()
        {
            // The Guid literal is the entry's identifier and the AuthorizationPages member is the
            // page it belongs to. Nothing in this method derives the id, so keep each literal
            // exactly as it is.
            Add(new WebPage(new Guid("c800bcf7-db34-4711-bfce-57ab795a18e3"), AuthorizationPages.modNewCaseHeader));
            Add(new WebPage(new Guid("ec8306a8-3b01-4345-98be-b2e8391f055b"), AuthorizationPages.modSolveCaseHeader));
            Add(new WebPage(new Guid("1faf1309-74cb-488e-991d-cbd6ccac6144"), AuthorizationPages.modFollowCaseHeader));
            Add(new WebPage(new Guid("e0b604c2-f1ee-4161-886b-80249c567089"), AuthorizationPages.modCasesHeader));
            Add(new WebPage(new Guid("f112619a-b391-46a6-8db7-6060afe96ef7"), AuthorizationPages.modOptionsHeader));
            Add(new WebPage(new Guid("4fda6386-66c8-457e-8bbd-c2117212b5c8"), AuthorizationPages.modProfileHeader));
            Add(new WebPage(new Guid("829e1bca-74d7-4199-8478-ec453df7912c"), AuthorizationPages.modPartnerConfigurationHeader));
            Add(new WebPage(new Guid("2729b022-2a53-4e76-83d6-6446120c9f83"), AuthorizationPages.modAdministrativeHeader));
            Add(new WebPage(new Guid("05ab93c9-94f8-4a93-a4ed-4480d106f4e6"), AuthorizationPages.modNewmdmHeader));
            Add(new WebPage(new Guid("794d76cf-a750-44e7-b461-24001086943e"), AuthorizationPages.modWorkportalFavorites));
            Add(new WebPage(new Guid("2e799e7c-abc7-4aa9-af75-a3c75df13f82"), AuthorizationPages.modCalendars));
            Add(new WebPage(new Guid("7ff9551b-69ef-4fb9-a13e-f0bf894951b7"), AuthorizationPages.modSchedules));
            Add(new WebPage(new Guid("37657238-4f16-4394-b871-1e10b9d80463"), AuthorizationPages.modExceptions));
            Add(new WebPage(new Guid("27742780-b491-4e3e-b546-01e73e355878"), AuthorizationPages.modHolidays));
            Add(new WebPage(new Guid("580ac374-d36a-4342-9330-1559f79491df"), AuthorizationPages.modTimezones));
            Add(new WebPage(new Guid("949b6e16-99e7-49b1-ba1f-61abc683ff47"), AuthorizationPages.modEntities));
            Add(new WebPage(new Guid("e7561676-e57e-4e37-9c1c-dc83b1d7fd14"), AuthorizationPages.modAttributes));
            // modAttributesProperties is added again further down with a second, different Guid,
            // so this page value ends up in two entries.
            Add(new WebPage(new Guid("4d8ac7cb-b0dd-4f9a-b4c6-043d0495705f"), AuthorizationPages.modAttributesProperties));
            Add(new WebPage(new Guid("48d45af9-4ce5-4501-9ba5-32fb818a2142"), AuthorizationPages.modRelations));
            // modStructure is likewise added a second time further down with another Guid.
            Add(new WebPage(new Guid("9865ebec-6563-445c-b1c6-7578f70393cb"), AuthorizationPages.modStructure));
            Add(new WebPage(new Guid("f7ea844b-ae5d-454a-9da5-d44341df1429"), AuthorizationPages.modValueLists));
            Add(new WebPage(new Guid("bb793154-87fa-444e-b443-5cd9da82541b"), AuthorizationPages.modAccess));
            Add(new WebPage(new Guid("476b35d0-e954-4a4f-963c-5af063f2a674"), AuthorizationPages.modDynamicForms_Title));
            Add(new WebPage(new Guid("35870c39-4eaf-44c9-95e0-3f9deea8cf20"), AuthorizationPages.modDynamicForms));
            Add(new WebPage(new Guid("e2a1534b-9c92-405f-a8a8-061bc9073baa"), AuthorizationPages.modRest));
            // Guid parsing ignores letter case, so upper-case literals like this one are valid
            // alongside the lower-case ones. Compare ids as Guid values rather than as strings.
            Add(new WebPage(new Guid("8DD5F1D1-5073-4A67-BEB8-FBF2AF8AE60B"), AuthorizationPages.modRestAccess));
            Add(new WebPage(new Guid("a5acba78-53c4-4eaa-b21e-a67201fce872"), AuthorizationPages.modRoles));
            Add(new WebPage(new Guid("328b6e63-c479-4473-a330-19fa5942c024"), AuthorizationPages.modUsers));
            Add(new WebPage(new Guid("831c885c-2118-4682-9564-cedf6d964fad"), AuthorizationPages.modReports));
            Add(new WebPage(new Guid("79325410-5040-460c-aa33-5925a0adafa5"), AuthorizationPages.modDashboards));
            Add(new WebPage(new Guid("d7293a4f-f374-4c52-9110-105961d63058"), AuthorizationPages.modFilters));
            Add(new WebPage(new Guid("dfb1c6f5-bb80-4bd5-897d-7f1bd16e3522"), AuthorizationPages.modActiveDirectory));
            Add(new WebPage(new Guid("28c8efeb-0005-444e-b0d8-d673d20e7dc9"), AuthorizationPages.modParameters));
            Add(new WebPage(new Guid("d975674e-bb00-44ea-a3c5-daa3a8228f0c"), AuthorizationPages.modTranslation));
            Add(new WebPage(new Guid("69ad7a60-5388-454e-aa17-f16b26400ced"), AuthorizationPages.modArchived));
            Add(new WebPage(new Guid("3ab6cd03-f570-4da0-9432-4614470b0d7c"), AuthorizationPages.modNotification));
            Add(new WebPage(new Guid("b9ef9ee4-f879-4f69-9fd4-3bfcb998fb6b"), AuthorizationPages.modProperties));
            Add(new WebPage(new Guid("ccf02a83-ea02-4dc4-aa38-2d5274c24660"), AuthorizationPages.modControls));
            Add(new WebPage(new Guid("b8c7e1ce-814f-4701-b5b8-a50b56f36602"), AuthorizationPages.modMenu));
            Add(new WebPage(new Guid("9c030dc6-a354-4c9f-97cc-717884044dd2"), AuthorizationPages.modObjects));
            Add(new WebPage(new Guid("915225e8-ab24-4fbc-b701-0770428a3973"), AuthorizationPages.modChainControls));
            // This is the second entry for modAttributesProperties, with a Guid distinct from the
            // earlier one; both entries are kept.
            Add(new WebPage(new Guid("1f05bf3d-cc1c-447a-bdff-c710ff58a036"), AuthorizationPages.modAttributesProperties));
            // This is the second entry for modStructure, again under its own Guid.
            Add(new WebPage(new Guid("4fc24399-74ae-44ff-b4e8-10a64bd19cb8"), AuthorizationPages.modStructure));
            Add(new WebPage(new Guid("9ab9eefe-1ee6-4f2a-9fac-555834bb5df2"), AuthorizationPages.modFiles));
            // From here on the calls are split across two lines, and html-prefixed pages appear
            // alongside the mod-prefixed ones. Each call still adds exactly one WebPage.
            Add(new WebPage(new Guid("5DC3251E-F865-43FA-B10E-50069E37E119"),
                AuthorizationPages.modSchedulerAdmin));
            Add(new WebPage(new Guid("a460534b-1e79-46ed-93eb-342ac4d7d5f5"),
                AuthorizationPages.htmlParameters));
            Add(new WebPage(new Guid("D90BA958-0C1E-4D33-94A5-E8A6EB50AF7A"),
                AuthorizationPages.htmlTranslations));
            Add(new WebPage(new Guid("68C08C49-2D80-470A-83F0-6BDB7C3742E0"),
                AuthorizationPages.htmlAppDiagnostics));
            Add(new WebPage(new Guid("195A5843-3FE7-4318-ACBF-ECBF8E35D046"),
                AuthorizationPages.htmlProcessDesigner));
            // Unlike every other entry, All is given Guid.Empty instead of a literal Guid, and it
            // is added after all individual pages.
            Add(new WebPage(Guid.Empty, AuthorizationPages.All));
        }
    }
}
