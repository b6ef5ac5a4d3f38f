using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.Entities;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// J30: starting a process from the portal: refused unless the user may create its cases; a
    /// process with a start form only tells so (the case is made when the form is sent); any
    /// other process gets a new open case at once.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeProcessesTests
    {
        private readonly List<string> _created = new List<string>();

        private IProcessesHandlerFacade Processes(bool allowed, TypeForm form)
        {
            WebServices.EnsureSettings();
            var authentication = new Fake<IAuthenticationService>().On("LoadCredential", a => null);
            var authorization = new Fake<IBLAuthorization>().On("IsCaseCreationAuthorized", a => allowed);
            var engine = new Fake<IProcessEngineManager>().On("HasStartForm", a => form);
            var cases = new Fake<ICaseHandlerFacade>().On("AddNewCase", a => { _created.Add(string.Join(",", a.Skip(1))); return null; });
            return FacadeSeams.Create<IProcessesHandlerFacade>("PrireNor.Web.Services.Rest.ProcessesHandler.Facade.ProcessesHandlerFacade",
                authentication.Object, authorization.Object, engine.Object, cases.Object);
        }

        [Theory]
        [InlineData(TypeForm.StartForm, true, "")]
        [InlineData(TypeForm.NoneStartFom, false, "12,1,,-1,<ctx/>,40")]
        [InlineData(TypeForm.GlobalForm, false, "12,1,,-1,<ctx/>,40")]
        public void A_started_process_gets_an_open_case_unless_it_has_a_start_form(TypeForm form, bool hasStartForm, string created)
        {
            var started = Processes(true, form).StartProcess(null, 12, "<ctx/>", 40);

            Assert.Equal(12, started.IdProcess);
            Assert.Equal(hasStartForm, started.HasStartForm);
            Assert.Equal(created, string.Join("|", _created));
        }

        [Fact]
        public void A_process_the_user_may_not_start_is_refused_before_any_case_is_made()
        {
            var error = Assert.Throws<ApplicationException>(() => Processes(false, TypeForm.NoneStartFom).StartProcess(null, 12, "<ctx/>", 40, 3));

            Assert.Contains("not allowed to create a new case", error.Message);
            Assert.Empty(_created);
        }
    }
}
