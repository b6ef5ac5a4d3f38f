/*
 * Declares the write side of Excel entity updates: checking and transforming entity data into
 * validation messages, and saving it under an operation id.
 */
using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Model;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    public interface IEntityUpdateSetDataHandlerFacede
    {
        void SaveData(EntityData data, Guid guidEntity, int idOperation);

        List<MessageValidation> TransformationAndValidate(EntityData data, Guid guidEntity);
    }
}
