/*
 * Writes entity rows from string-to-string attribute maps, either updating one row by primary key
 * and id or creating a row; both return a bool.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.PAL;
using Aspose.Cells;

namespace PrireNor.EntityManager.EntityUpdateExcel
{
    public interface IEntityUpdateExcel
    {
        bool UpdateEntity(string nameEntity, string primaryKey, int idEntity, Dictionary<string, string> htAttributes, bool dsbl);

        bool CreateEntity(string nameEntity, Dictionary<string, string> htAttributes, bool dsbl);
        
    }
}
