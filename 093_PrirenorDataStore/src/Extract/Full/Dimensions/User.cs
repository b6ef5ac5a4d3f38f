/*
 * Copies users into DimUser straight from the source database's wfuser table with one INSERT ...
 * SELECT on the target connection; PostProcess does nothing.
 */
using Prirenor.DA;
using Prirenor.DataStore.Extract.Full.Functions;


namespace Prirenor.DataStore.Extract.Full.Dimensions
{
    internal class User : DimensionBase, IDimension, IExtractData
    {
        #region Constants

        protected override string DimName
        {
            get { return "DimUser"; }
        }

        #endregion

        #region Methods

        private string FillDimUser(CConfiguration source)
        {
            // The placeholders differ from the other dimensions: {0} is DimName, {1} the source
            // database and {2} the default schema, giving database.schema.wfuser. Only Iduser,
            // Username, Fullname and Idlocation are copied.
            return string.Format("INSERT INTO {0} (Id, Username, Fullname, IdLocation) SELECT " +
                                                                              @"
                                                      wfu.Iduser,                                          wfu.Username,                                        wfu.Fullname,                                        wfu.Idlocation                                FROM   {1}.{2}.wfuser wfu                            ",
                DimName, source.Database, DefaultSchema);
        }

        public void ExtractData(CConfiguration source, CConfiguration target)
        {
            ExecuteSingleQuery(target, FillDimUser(source));
        }

        public void PostProcess(CConfiguration target)
        {
        }

        #endregion
    }
}
