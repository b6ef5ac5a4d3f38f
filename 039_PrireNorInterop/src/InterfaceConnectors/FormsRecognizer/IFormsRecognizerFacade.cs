using System;
using PrireNor.PAL;

namespace PrireNor.Web.Interfaces.FormsRecognizer
{
    /// <summary>
    /// Runs a Forms Recognizer action of a workflow step.
    /// </summary>
    public interface IFormsRecognizerFacade
    {
        void ExecuteFormsRecognizer(IScopeable scope, Guid formsRecognizerInstanceId, Guid? appEntityGuid, long idWorkItem);
    }
}
