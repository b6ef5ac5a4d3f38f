using PrireNor.PAL;
using System;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    /// <summary>
    /// Interface IFormsRecognizerManager
    /// </summary>
    public interface IFormsRecognizerManager
    {
        /// <summary>
        /// Executes the connector action.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="appEntityGuid"></param>
        /// <param name="idFormsRecognizerInstance"></param>
        void ExecuteFormsRecognizerAction(IScopeable scope, Guid? appEntityGuid, Guid idFormsRecognizerInstance);
    }
}
