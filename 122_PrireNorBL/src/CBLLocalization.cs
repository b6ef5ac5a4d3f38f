using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using PrireNor.Defs;
using Prirenor.Metadata;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the customized localization (072's web services): hands on to 088's
    /// resource catalog.
    /// </summary>
    public class CBLLocalization : IBLLocalization
    {
        public void UpdateCustomizedLocalizationFile(string sXmlDocument)
        {
            // The customized texts the web service received go to the project's resources folder, where every
            // program of the project reads them; the catalog (088) then loads them again.
            string folder = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Resources);
            Directory.CreateDirectory(folder);
            XmlDocument document = new XmlDocument { XmlResolver = null };
            document.LoadXml(sXmlDocument);
            document.Save(Path.Combine(folder, "PrireNor.UI.resources.xml"));
            ResourceCatalog.ReleaseResources();
        }

        public DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType, ArrayList alLocalizedColumns, string sColumnIdName)
        {
            return ResourceCatalog.LocalizeDataTable(dtNeutralTable, eMDType, alLocalizedColumns, sColumnIdName);
        }

        public int? GetMetadataTypeFromEntity(int idEntity)
        {
            // The entities whose rows are localized as metadata are the tables of that name (070's eMetadataType).
            object source = BLData.Scalar("SELECT entSrc FROM ENTITY WHERE idEnt = @idEnt", "@idEnt", idEntity);
            eMetadataType metadataType;
            return source != null && Enum.TryParse(source.ToString(), true, out metadataType) ? (int?)metadataType : null;
        }

        public void Dispose()
        {
        }

        private static PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog ResourceCatalog
        {
            get { return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service; }
        }
    }
}
