/*
 * Declares entity lookups: converting between entity integer ids and Guids, reading one attribute
 * of an instance by surrogate key, and hashing picture bytes into an int.
 */
using System;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.Entities.Model;

namespace PrireNor.Web.Interfaces.Entities
{
    public interface IEntityHelper
    {
        List<CasesImagesVO> GetImageFormXpath(string entityParams);
        int GetPictureHashCode(byte[] bytes);
        int GetEntityIdFromGuid(Guid guidEntity);
        Guid GetEntityGuidFromId(int idEntity);
        object GetEntity(int idEntity);
        object GetEntityInstanceAttibValue(int idEntity, long surrogateKey, string attributeName);
        Guid GetGuidById(Guid entityGuid, long surrogateKeyValue);
    }
}
