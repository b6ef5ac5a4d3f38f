/*
 * Declares the reads used by Excel entity updates: entity data, file name and system options keyed
 * by entity GUID, plus a user id lookup.
 */
using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.Entities.Model.Excel;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    public interface IEntityUpdateGetDataHandlerFacede
    {
        EntityData GetEntityDataFromDatabase(Guid guidEntity);
        string GetIdUserFromUserAndDomain(string value);
        string GetNameFile(Guid guidEntity);
        Dictionary<string, string> GetOptionsEntitySystem(Guid guidEntity);
    }
}
