/*
 * Defines one command that takes the old and new value of each entity setting as pairs (type,
 * source, entity key source, surrogate key and composite key flag), all in a single Execute call
 * on the given data provider.
 */
using PrireNor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.EntityManager;
using PrireNor.EntityManager.Entity;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager.DA
{
    internal interface IRenameEntityTablesAndCreateDefaultColumnsCommand
    {
        void Execute(IDataProvider m_oDataProvider, EntityType eOldType, EntityType eNewType, string sOldSource, string sNewSource, string sOldEntityKeySource, string sNewEntityKeySource, string sOldSurrogateKey, string sNewSurrogateKey, bool isOldCompositeKey, bool isNewCompositeKey);
    }
}
