/*
 * Brings the database schema in line with a changed entity definition. It can rename the entity
 * table, its key table and its surrogate-key column, switch between Master and Parameter types,
 * and then reset constraint names. Execute compares the old and new values and runs only the steps
 * whose inputs changed. Renaming comes before the type change, so the type change works on the
 * renamed tables. For composite keys, the key table takes the place of the main table for identity
 * and parameter operations. Parameter entities also have guid, dsbl and dply columns named after
 * the source, which are renamed with it.
 */
namespace PrireNor.EntityManager.DA
{
    using Prirenor.DA;
    using Prirenor.Interfaces.Entities;
    using Prirenor.UtilCommon;
    using System;

    internal class RenameEntityTablesAndCreateDefaultColumnsCommand : IRenameEntityTablesAndCreateDefaultColumnsCommand
    {
        private IDatabaseServices _databaseServices;

        /// <summary>
        /// Prefixed to the entity source: source "Color" gives guidColor, dsblColor and dplyColor.
        /// </summary>
        private const string GuidColumnPrefix = "guid";
        private const string DisabledColumnPrefix = "dsbl";
        private const string DeploymentColumnPrefix = "dply";

        /// <summary>
        /// Constructor
        /// </summary>
        internal RenameEntityTablesAndCreateDefaultColumnsCommand(IDatabaseServices dbServices)
        {
            _databaseServices = dbServices;
        }

        public void Execute(IDataProvider m_oDataProvider, EntityType eOldType, EntityType eNewType,
            string sOldSource, string sNewSource, string sOldEntityKeySource, string sNewEntityKeySource, string sOldSurrogateKey, string sNewSurrogateKey,
            bool isOldCompositeKey, bool isNewCompositeKey)
        {
             // These stay empty for non-composite keys; for composite keys an empty key source
             // becomes null.
             string sOldSourceOverriden = String.Empty;
                string sNewSourceOverriden = String.Empty;

                if (isOldCompositeKey)
                {
                    sOldSourceOverriden = (String.IsNullOrEmpty(sOldEntityKeySource)) ? null : sOldEntityKeySource;
                }

                if (isNewCompositeKey)
                {
                    sNewSourceOverriden = (String.IsNullOrEmpty(sNewEntityKeySource)) ? null : sNewEntityKeySource;
                }

                // Sources are compared case-sensitively here, but key sources through
                // AreSourcesEqual, which ignores case.
                if (sOldSource != sNewSource || !AreSourcesEqual(sOldEntityKeySource, sNewEntityKeySource))
                {
                    ChangeEntitySourceName(m_oDataProvider, eOldType, sOldSource, sNewSource, sOldEntityKeySource,
                        sNewEntityKeySource, sOldSurrogateKey, sNewSurrogateKey, isOldCompositeKey, isNewCompositeKey,
                        sNewSourceOverriden, sOldSourceOverriden);
                }

                if (eOldType != eNewType)
                {
                    ChangeEntityType(eOldType, eNewType, sNewSource, sNewSurrogateKey, isNewCompositeKey, sNewSourceOverriden);
                }

                // && binds tighter than ||, so a key-source change alone resets names only when
                // the old key source is not blank; a type or source change always does.
                if (eOldType != eNewType ||
                    sOldSource != sNewSource ||
                    !AreSourcesEqual(sOldEntityKeySource, sNewEntityKeySource) && !string.IsNullOrWhiteSpace(sOldEntityKeySource))
                {
                    // Names the key table for composite keys, otherwise the main table.
                    CEntityDA.SetStandardNamesToEntityTableConstraints(isNewCompositeKey ? sNewSourceOverriden : sNewSource);
                }
        }

        private void ChangeEntitySourceName(IDataProvider m_oDataProvider, EntityType eOldType, string sOldSource, string sNewSource,
            string sOldEntityKeySource, string sNewEntityKeySource,
            string sOldSurrogateKey, string sNewSurrogateKey, bool isOldCompositeKey, bool isNewCompositeKey, string sNewCompositeKeyTable, string sOldCompositeKeyTable)
        {
            // The identity constraint is dropped from the old table before any rename and
            // recreated on the target table at the end.
            var sourceTable = isOldCompositeKey ? sOldCompositeKeyTable : sOldSource;
            var targetTable = isNewCompositeKey ? sNewCompositeKeyTable : sNewSource;

            _databaseServices.DeleteIdentityConstraint(m_oDataProvider, sourceTable);

            // For parameter entities whose key is composite before and after, parameter
            // constraints are removed before a key-table rename and added back after it.
            if (eOldType == EntityType.Parameter)
            {
                if (isOldCompositeKey & isNewCompositeKey)
                {
                    if (sOldEntityKeySource != sNewEntityKeySource)
                    {
                        CEntityDA.RemoveParameterConstraintsToEntityTable(sourceTable, sOldSource, isOldCompositeKey);
                    }
                }

                if (sOldSource != sNewSource)
                {
                    // The main table names are quoted through the provider; key-table names are
                    // passed as given.
                    _databaseServices.RenameTable(m_oDataProvider, m_oDataProvider.GetQuotedName(sOldSource),
                        m_oDataProvider.GetQuotedName(sNewSource));
                }

                if (isOldCompositeKey & isNewCompositeKey)
                {
                    if (sOldEntityKeySource != sNewEntityKeySource)
                    {
                        _databaseServices.RenameTable(m_oDataProvider, sOldEntityKeySource, sNewEntityKeySource);
                    }
                }

                if (sOldSource != sNewSource)
                {
                    // The metadata columns are renamed on the target table, which is the new key
                    // table for composite keys.
                    RenameMetadataParameterColumns(sOldSource, sNewSource, m_oDataProvider, targetTable);
                }

                if (sOldSurrogateKey != sNewSurrogateKey)
                {
                    // Runs after the table renames, so the column is addressed on the target
                    // table.
                    _databaseServices.RenameColumn(m_oDataProvider, sOldSurrogateKey, sNewSurrogateKey, targetTable);
                }

                if (isOldCompositeKey & isNewCompositeKey)
                {
                    if (sOldEntityKeySource != sNewEntityKeySource)
                    {
                        CEntityDA.AddParameterConstraintsToEntityTable(targetTable, sNewSource, sNewSurrogateKey, isNewCompositeKey);
                    }
                }
            }
            else
            {
                if (sOldSource != sNewSource)
                {
                    _databaseServices.RenameTable(m_oDataProvider, m_oDataProvider.GetQuotedName(sOldSource),
                        m_oDataProvider.GetQuotedName(sNewSource));
                }

                if (isOldCompositeKey & isNewCompositeKey)
                {
                    if (sOldEntityKeySource != sNewEntityKeySource)
                    {
                        _databaseServices.RenameTable(m_oDataProvider, sOldEntityKeySource, sNewEntityKeySource);
                    }
                }

                if (sOldSurrogateKey != sNewSurrogateKey)
                {
                    _databaseServices.RenameColumn(m_oDataProvider, sOldSurrogateKey, sNewSurrogateKey, targetTable);
                }
            }

            // Uses the new surrogate key, after any renaming of that column.
            _databaseServices.CreateIdentityConstraint(m_oDataProvider, targetTable, sNewSurrogateKey);
        }

        private static void ChangeEntityType(EntityType eOldType, EntityType eNewType, string sNewSource, string sSurrogateKey,
            bool isNewCompositeKey, string sNewCompositeKeyTable)
        {
            var targetTable = isNewCompositeKey ? sNewCompositeKeyTable : sNewSource;
            // An empty surrogate key falls back to "id" plus the source, e.g. "idColor".
            var surrogateKey = UtilCommons.IsEmpty(sSurrogateKey) ? "id" + sNewSource : sSurrogateKey;
            // Only Master to Parameter and Parameter to Master change columns; any other pair does
            // nothing here.
            switch (eOldType)
            {
                case EntityType.Master:
                    if (eNewType == EntityType.Parameter)
                    {
                        // Parameter columns go on the target table, while BA columns are removed
                        // from the main table.
                        CEntityDA.AddParameterColumnsToEntityTableWhenMasterEntityChangeToParameter(
                            targetTable,
                            sNewSource,
                            surrogateKey,
                            isNewCompositeKey);
                        CEntityDA.RemoveBAColumnsFromTable(sNewSource);
                    }
                    break;
                case EntityType.Parameter:
                    if (eNewType == EntityType.Master)
                    {
                        // The reverse: parameter columns leave the target table and BA columns are
                        // added to the main table.
                        CEntityDA.RemoveParameterColumnsToEntityTable(targetTable, sNewSource, isNewCompositeKey);
                        CEntityDA.AddBAColumnsToTable(sNewSource);
                    }
                    break;
            }
        }

        private void RenameMetadataParameterColumns(string sOldSource, string sNewSource, IDataProvider m_oDataProvider, string sTable)
        {
            _databaseServices.RenameColumn(m_oDataProvider, GuidColumnPrefix + sOldSource, GuidColumnPrefix + sNewSource, sTable);
            _databaseServices.RenameColumn(m_oDataProvider, DisabledColumnPrefix + sOldSource, DisabledColumnPrefix + sNewSource, sTable);
            _databaseServices.RenameColumn(m_oDataProvider, DeploymentColumnPrefix + sOldSource, DeploymentColumnPrefix + sNewSource, sTable);
        }

        /// <summary>
        /// Treats null and "" as equal, a blank and a non-blank value as unequal, and compares
        /// others ordinally ignoring case, so "Keys" equals "KEYS".
        /// </summary>
        private bool AreSourcesEqual(string sOldSource, string sNewSource)
        {
            // Null strings are equal only if they are null-or-empty strings.
            var areSourcesEmpty = string.IsNullOrEmpty(sOldSource);
            var areTargetSourcesEmpty = string.IsNullOrEmpty(sNewSource);

            if (areSourcesEmpty && areTargetSourcesEmpty)
            {
                return true;
            }

            // Exactly one side blank means the sources differ.
            if (areSourcesEmpty ^ areTargetSourcesEmpty)
            {
                return false;
            }

            return string.Equals(sOldSource, sNewSource, StringComparison.OrdinalIgnoreCase);
        }
    }
}
