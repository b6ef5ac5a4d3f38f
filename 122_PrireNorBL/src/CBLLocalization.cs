using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using Prirenor.Metadata;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the customized localization (072's web services).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLLocalization : IBLLocalization
    {
        public void UpdateCustomizedLocalizationFile(string sXmlDocument)
        {
            throw new NotImplementedException();
        }

        public DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType, ArrayList alLocalizedColumns, string sColumnIdName)
        {
            throw new NotImplementedException();
        }

        public int? GetMetadataTypeFromEntity(int idEntity)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
