/*
 * Drives the entity update handler facade through an Excel upload, with every service faked:
 * credential, administrable entities, the Excel reader, operation status, log and the setter that
 * validates and saves. The Fakes record saves, statuses and log lines into lists on the test
 * instance, which xUnit creates anew for each test. One facade call reads the file, validates the
 * rows, then either saves them under operation 77 or throws, and it ends the operation in both
 * cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Interfaces.Rest.EntityUpdate;
using PrireNor.Web.Services.Rest.EntityUpdateExcel;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Model;
using PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// An entity's rows uploaded from Excel are validated and saved under one operation whose
    /// status and log follow the run; a file with errors or without rows saves nothing.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeEntityUpdateTests
    {
        /// <summary>
        /// The one administrable entity that allows editing; the other listed entity refuses edits.
        /// </summary>
        private static readonly Guid Entity = Guid.NewGuid();
        private readonly List<string> _log = new List<string>();
        private readonly List<string> _status = new List<string>();
        private readonly List<string> _saved = new List<string>();

        /// <summary>
        /// rows sets how many empty rows the reader returns, and messages is what validation
        /// answers. Status lines record arguments 1 and 2, and log lines record argument 4, a
        /// colon, then argument 2.
        /// </summary>
        private IEntityUpdateHandlerFacade Facade(int rows, params MessageValidation[] messages)
        {
            var credential = new Fake<ICredential>().On("get_UserName", a => "ann");
            var authentication = new Fake<IAuthenticationService>().On("GetCurrentCredential", a => credential.Object);
            var entities = new Fake<IEntityDataManager>().On("GetAdministrableEntities", a => new List<EntityInfoVo>
            {
                new EntityInfoVo { Guid = Entity, AllowEdit = true }, new EntityInfoVo { Guid = Guid.NewGuid(), AllowEdit = false }
            });
            var data = new EntityData { NameEntity = "Customer", EntitiesDataRows = Enumerable.Range(0, rows).Select(i => new EntityDataRow()).ToList() };
            var reader = new Fake<IProcessorExcelFile>().On("ReadExcelFile", a => data);
            var operations = new Fake<IOperationFacade>()
                .On("StartOperationStatus", a => new Operation { IdOperation = 77 })
                .On("UpdateOperationStatus", a => { _status.Add(a[1] + " " + a[2]); return 1; });
            var log = new Fake<ILogUpdateEntity>().On("AddLogMessage", a => { _log.Add(a[4] + ": " + a[2]); return null; });
            var setter = new Fake<IEntityUpdateSetDataHandlerFacede>()
                .On("TransformationAndValidate", a => messages.ToList())
                .On("SaveData", a => { _saved.Add(((EntityData)a[0]).NameEntity + " op " + a[2]); return null; });
            return FacadeSeams.Create<IEntityUpdateHandlerFacade>("PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade.EntityUpdateHandlerFacade",
                authentication.Object, entities.Object, reader.Object, operations.Object, log.Object, setter.Object);
        }

        [Fact]
        public void Valid_rows_are_saved_under_the_operation_that_ends_finished()
        {
            // A Warning alone does not block saving.
            var response = Facade(2, new MessageValidation { Type = "Warning", Message = "empty cell B3" })
                .UploadExcelData(null, Entity.ToString());

            Assert.True(response.Result);
            Assert.Equal(new[] { "Customer op 77" }, _saved);
            // The start log line carries the entity name Customer and the row count 2 under the
            // InProgress state.
            Assert.Contains("InProgress: Start Update 'Customer' with 2 register in the file", _log);
            Assert.Equal("Finished 100", _status.Last());
        }

        [Theory]
        [InlineData(2, true)]
        [InlineData(0, false)]
        public void A_file_with_errors_or_without_rows_saves_nothing_and_says_to_review_the_errors(int rows, bool withErrors)
        {
            // The error case sends one Error and one Warning; the zero-row case sends no messages
            // at all.
            var facade = withErrors
                ? Facade(rows, new MessageValidation { Type = "Error", Message = "B2 is not a date" }, new MessageValidation { Type = "Warning", Message = "C2 empty" })
                : Facade(rows);

            // Both failures raise the same exception message, whatever their cause.
            var error = Assert.Throws<CEntityUpdateExcelException>(() => facade.UploadExcelData(null, Entity.ToString()));

            Assert.Equal("The process did not finish, review the errors", error.Message);
            Assert.Empty(_saved);
            if (withErrors)
                Assert.Contains("Validating: Total errors: 2", _log);
            else
                Assert.Contains("Error: The loaded file does't have entries to update", _log);
            // The operation still ends Finished at 100 after a failed run.
            Assert.Equal("Finished 100", _status.Last());
        }
    }
}
