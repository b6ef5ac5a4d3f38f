/*
 * Reads, writes and deletes localized text for an object and URI across two tables: BALOCALIZATION
 * holds the main content and BALOCALIZATIONOVERRIDE holds optional override text. The public write
 * and delete methods take an IDataProvider from the caller and dispose it when done. The list
 * SaveOrUpdate instead reuses one provider for every item and disposes it once at the end. The
 * Load methods create their own provider through GetDataProvider using the stored configuration.
 * They left-join the two tables and turn each row into a LocalizableProperty via
 * BuildLocalizationInstance. Each statement's parameters are added to the provider right before
 * that statement runs.
 */
using Prirenor.Catalog.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.MD.PersistenceServices.Catalog.Localization
{
    public class LocalizationPersister : Prirenor.MD.Persistence.ILocalizationPersister
    {
        /// <summary>
        /// Configuration handed to the data service factory when this class opens its own provider;
        /// only the Load methods take that path, while the other methods work on a provider passed
        /// in by the caller.
        /// </summary>
        private CConfiguration _configuration;

        public LocalizationPersister(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Passes disposeProvider as true, so the given provider is disposed when the call returns
        /// or throws, and callers must not reuse it afterwards.
        /// </summary>
        public void SaveOrUpdate(LocalizableProperty localization, IDataProvider dataProviderAux)
        {
            this.SaveOrUpdate(localization, dataProviderAux, true);
        }

        /// <summary>
        /// Upserts one localization. Row counts in both tables choose INSERT or UPDATE for each
        /// table, the main content is written first, and the override is written only when
        /// OverrideContent is not blank. With disposeProvider false, a caller can run several items
        /// on one provider.
        /// </summary>
        private void SaveOrUpdate(LocalizableProperty localization, IDataProvider dataProvider, bool disposeProvider)
        {
            if (localization == null)
            {
                throw new ArgumentNullException("localizableObject");
            }

            // A using block over null is legal in C# and disposes nothing, so the provider stays
            // alive when disposeProvider is false.
            using (disposeProvider ? dataProvider : null)
            {
                try
                {
                    string query = "SELECT COUNT(*) FROM BALOCALIZATION where idObject = @idObject AND uri = @uri";

                    dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                    dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);

                    // Any count above zero selects UPDATE. For example, a count of 1 for this
                    // object and uri gives exists true, and the main row is updated in place.
                    bool exists = Convert.ToInt32(dataProvider.RunQueryScalar(query)) > 0;

                    query = "SELECT COUNT(*) FROM BALOCALIZATIONOVERRIDE where idObject = @idObject AND uri = @uri";

                    dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                    dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);

                    // Override existence is checked on its own because a main row may have no
                    // override row, which the LEFT JOIN in Load also allows for.
                    bool existsOverride = Convert.ToInt32(dataProvider.RunQueryScalar(query)) > 0;

                    if (!exists)
                    {
                        query = @"INSERT INTO BALOCALIZATION(idObject, uri, objContent) VALUES (@idObject, @uri, @objContent)";
                    }
                    else
                    {
                        query = @"UPDATE BALOCALIZATION SET objContent = @objContent WHERE idObject = @idObject AND uri = @uri";
                    }

                    dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                    dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);
                    // Blank or whitespace-only content is rejected here, after both count queries
                    // have run; the exception passes through the catch below and is rethrown.
                    if (string.IsNullOrWhiteSpace(localization.Content))
                    {
                        throw new Exception("Invalid content localization exception");
                    }
                    // The parameter size is the content length; for example, "Hola" gives 4. The
                    // starting value of 1 keeps the size positive.
                    int size = 1;
                    if (localization.Content.Length > 0)
                    {
                        size = localization.Content.Length;
                    }
                    dataProvider.AddParameter("@objContent", EDataType.Text, size, localization.Content);

                    // Joins a transaction the caller already opened instead of starting another
                    // one; ownsTransaction records whether this call must commit.
                    bool ownsTransaction = false;
                    if (!dataProvider.InTransaction)
                    {
                        dataProvider.BeginTransaction();
                        ownsTransaction = true;
                    }

                    // Runs the chosen INSERT or UPDATE inside the transaction; the count queries
                    // above ran before the transaction began.
                    dataProvider.RunQueryScalar(query);

                    // Drops the main-row parameters so the override statement starts from an empty
                    // parameter set.
                    dataProvider.ClearParameters();

                    if (!existsOverride)
                    {
                        query = @"INSERT INTO BALOCALIZATIONOVERRIDE(idObject, uri, objOverride) VALUES (@idObject, @uri, @objOverride)";
                    }
                    else
                    {
                        query = @"UPDATE BALOCALIZATIONOVERRIDE SET objOverride = @objOverride WHERE idObject = @idObject AND uri = @uri";
                    }
                    // With blank override text nothing is written to the override table: an
                    // existing override row is kept as it is, and no new one is created.
                    if (!string.IsNullOrWhiteSpace(localization.OverrideContent))
                    {
                        dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                        dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);
                        if (string.IsNullOrWhiteSpace(localization.OverrideContent))
                        {
                            throw new Exception("Invalid content overridelocalization exception");
                        }
                        // Uses the same sizing rule as the main content; for example, an override
                        // of "Adios" gives size 5.
                        size = 1;
                        if (localization.OverrideContent.Length > 0)
                        {
                            size = localization.OverrideContent.Length;
                        }
                        dataProvider.AddParameter("@objOverride", EDataType.Text, size, localization.OverrideContent);

                        dataProvider.RunQueryScalar(query);
                    }
                    // Commits only a transaction begun by this method; a caller's transaction
                    // is left open.
                    if (ownsTransaction)
                    {
                        dataProvider.Commit();
                    }
                }
                catch (Exception)
                {
                    // Rolls back on any failure, including validation errors and cases where the
                    // transaction was opened by the caller, then rethrows the original exception.
                    dataProvider.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Each item reuses the same provider, which is disposed after the last item.
        /// </summary>
        public void SaveOrUpdate(List<Prirenor.Catalog.Entities.LocalizableProperty> localizations, IDataProvider dataProviderAux)
        {
            // The provider is disposed once, after the last item or after the first item that
            // throws. If no transaction was open, each item began and committed its own, so items
            // saved before a failure stay committed. A null list throws inside the using block, so
            // the provider is still disposed.
            using (dataProviderAux)
            {
                foreach (Prirenor.Catalog.Entities.LocalizableProperty localization in localizations)
                {
                    this.SaveOrUpdate(localization, dataProviderAux, false);
                }
            }
        }

        /// <summary>
        /// Updates existing rows only and never inserts, so a missing main row stays missing. It
        /// always begins its own transaction on the caller's provider, commits it, and disposes the
        /// provider.
        /// </summary>
        public void Update(LocalizableProperty localization, IDataProvider dataProviderAux)
        {
            if (localization == null)
            {
                throw new ArgumentNullException("localizableObject");
            }

            using (IDataProvider dataProvider = dataProviderAux)
            {
                try
                {
                    string query = "UPDATE BALOCALIZATION SET objContent = @objContent WHERE idObject = @idObject AND uri = @uri";
                    dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                    dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);
                    if (string.IsNullOrWhiteSpace(localization.Content))
                    {
                        throw new Exception("Invalid content localization exception");
                    }
                    int size = 1;
                    if (localization.Content.Length > 0)
                    {
                        size = localization.Content.Length;
                    }
                    dataProvider.AddParameter("@objContent", EDataType.Text, size, localization.Content);

                    // The transaction starts only after the parameters are built, so a
                    // blank-content exception above is raised before any transaction exists.
                    dataProvider.BeginTransaction();

                    dataProvider.RunQueryScalar(query);

                    dataProvider.ClearParameters();

                    query = "UPDATE BALOCALIZATIONOVERRIDE SET objOverride = @objOverride WHERE idObject = @idObject AND uri = @uri";

                    if (!string.IsNullOrWhiteSpace(localization.OverrideContent))
                    {
                        dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, localization.ObjectId);
                        dataProvider.AddParameter("@uri", EDataType.VarChar, localization.URI.Length, localization.URI);
                        size = 1;
                        if (localization.OverrideContent.Length > 0)
                        {
                            size = localization.OverrideContent.Length;
                        }
                        dataProvider.AddParameter("@objOverride", EDataType.Text, size, localization.OverrideContent);
                    }
                    else
                    {
                        dataProvider.AddParameter("@objOverride", EDataType.Text, 1, DBNull.Value);
                    }

                    // The override UPDATE runs only for non-blank override text; otherwise the
                    // override row is left unchanged.
                    if (!string.IsNullOrWhiteSpace(localization.OverrideContent))
                    {
                        dataProvider.RunQueryScalar(query);
                    }

                    dataProvider.Commit();
                }
                catch (Exception)
                {
                    dataProvider.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the first row that matches the object and uri, or null when none matches. It
        /// uses its own provider and DataSet, and the finally block disposes both whether the query
        /// returns or throws.
        /// </summary>
        public LocalizableProperty Load(Guid idObject, string uri)
        {
            if (idObject == Guid.Empty)
            {
                throw new ArgumentException("guidObject is empty");
            }
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentException("uri is null or empty");
            }

            IDataProvider dataProvider = this.GetDataProvider();

            DataSet resultSet = new DataSet();
            LocalizableProperty localizableLocalization = null;

            try
            {
                // The LEFT JOIN keeps a main row that has no override and returns objOverride as
                // null for it; a row that exists only in the override table is not returned.
                const string queryGet = "select BL.idObject, BL.uri, BL.objContent, objOverride from BALOCALIZATION BL LEFT join BALOCALIZATIONOVERRIDE LO ON  BL.idObject = LO.idObject  and BL.uri = LO.uri WHERE BL.idObject = @idObject and BL.uri = @uri";
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                // The uri parameter is declared with size 500 here, whereas the writers size it to
                // the actual string length.
                dataProvider.AddParameter("@uri", EDataType.VarChar, 500, uri);
                DataTable result = dataProvider.RunQuery(queryGet, "BALOCALIZATION", false, resultSet).Tables["BALOCALIZATION"];
                if (result != null && result.Rows.Count > 0)
                {
                    DataRow localizationRow = result.Rows[0];
                    localizableLocalization = this.BuildLocalizationInstance(localizationRow);
                }
                return localizableLocalization;
            }
            finally
            {
                ((IDisposable)dataProvider).Dispose();
                resultSet.Dispose();
            }
        }

        /// <summary>
        /// Returns every localization of the object, one per matching uri row. When nothing matches
        /// it returns an empty list, never null, and it disposes its provider and DataSet in the
        /// same way as the single-uri Load.
        /// </summary>
        public List<LocalizableProperty> Load(Guid idObject)
        {
            if (idObject == Guid.Empty)
            {
                throw new ArgumentException("guidObject is empty");
            }

            IDataProvider dataProvider = this.GetDataProvider();

            List<LocalizableProperty> localizations = new List<LocalizableProperty>();
            DataSet resultSet = new DataSet();

            try
            {
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                DataTable result = dataProvider.RunQuery("select BL.idObject, BL.uri, BL.objContent, objOverride from BALOCALIZATION BL LEFT join BALOCALIZATIONOVERRIDE LO ON  BL.idObject = LO.idObject  and BL.uri = LO.uri WHERE BL.idObject = @idObject", "BALOCALIZATION", false, resultSet).Tables["BALOCALIZATION"];

                if (result != null && result.Rows.Count > 0)
                {
                    foreach (DataRow localizationRow in result.Rows)
                    {
                        LocalizableProperty localizableLocalization = this.BuildLocalizationInstance(localizationRow);
                        localizations.Add(localizableLocalization);
                    }
                }
                return localizations;
            }
            finally
            {
                ((IDisposable)dataProvider).Dispose();
                resultSet.Dispose();
            }
        }

        /// <summary>
        /// Deletes one object and uri from both tables using the caller's provider, which it then
        /// disposes. No transaction is begun here, so the two deletes are grouped only by a
        /// transaction the caller already opened.
        /// </summary>
        public void Delete(Guid idObject, string uri, IDataProvider dataProviderAux)
        {
            if (idObject == Guid.Empty)
            {
                throw new ArgumentException("guidObject is empty");
            }
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentException("uri is null or empty");
            }

            using (IDataProvider dataProvider = dataProviderAux)
            {
                string query = "DELETE FROM BALOCALIZATION WHERE idObject = @idObject and uri = @uri";
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                dataProvider.AddParameter("@uri", EDataType.VarChar, 500, uri);
                dataProvider.ExecuteQuery(query);

                // Clears the first delete's parameters before the same names are added again for
                // the override table.
                dataProvider.ClearParameters();

                query = "DELETE FROM BALOCALIZATIONOVERRIDE WHERE idObject = @idObject and uri = @uri";
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                dataProvider.AddParameter("@uri", EDataType.VarChar, 500, uri);
                dataProvider.ExecuteQuery(query);
            }
        }


        /// <summary>
        /// Removes every uri of the object from both tables, with the same provider disposal and
        /// transaction behaviour as the single-uri Delete.
        /// </summary>
        public void Delete(Guid idObject, IDataProvider dataProviderAux)
        {
            if (idObject == Guid.Empty)
            {
                throw new ArgumentException("guidObject is empty");
            }

            using (IDataProvider dataProvider = dataProviderAux)
            {
                string query = "DELETE FROM BALOCALIZATION WHERE idObject = @idObject";
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                dataProvider.ExecuteQuery(query);

                dataProvider.ClearParameters();

                query = "DELETE FROM BALOCALIZATIONOVERRIDE WHERE idObject = @idObject";
                dataProvider.AddParameter("@idObject", EDataType.BigInt, 0, idObject);
                dataProvider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Creates a new provider from the global data service factory using the stored
        /// configuration; the caller owns the result and must dispose it. Throws
        /// NullReferenceException if either the factory or the provider comes back null.
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            //Connection and provider
            IDataServiceFactory factory = CDataServiceFactory.getDatabaseFactory();
            if (factory == null)
                throw new NullReferenceException("Error getting data service factory");
            IDataProvider dataProvider = factory.createDataProvider(_configuration);
            if (dataProvider == null)
                throw new NullReferenceException("Error creating dataProvider");

            return dataProvider;
        }

        /// <summary>
        /// Gets the Instance for a localization object
        /// </summary>
        /// <param name="localizationRow">prirenor localization row object</param>
        /// <returns>new instance object based on the prirenor localization row object</returns>
        private LocalizableProperty BuildLocalizationInstance(DataRow localizationRow)
        {
            //Build Instance
            Guid objectId = new Guid(Convert.ToString(localizationRow["idObject"]));
            // The Guid constructor above parses the idObject column's text and throws
            // FormatException if that text is not in a Guid format.
            string uri = Convert.ToString(Convert.ToString(localizationRow["uri"]));
            string objContent = Convert.ToString(Convert.ToString(localizationRow["objContent"]));
            string overrideContent = string.Empty;
            // overrideContent stays string.Empty unless UtilCommons.IsNull reports the objOverride
            // column as holding a value.
            if (!Prirenor.UtilCommon.UtilCommons.IsNull(localizationRow["objOverride"]))
            {
                overrideContent = Convert.ToString(Convert.ToString(localizationRow["objOverride"]));
            }
            LocalizableProperty localizationResult = new LocalizableProperty(objectId, uri, objContent, overrideContent);
            return localizationResult;
        }
    }
}
