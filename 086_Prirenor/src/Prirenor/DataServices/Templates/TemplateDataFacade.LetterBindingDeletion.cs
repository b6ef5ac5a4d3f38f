using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Templates;
using Prirenor.Persistence.Parameter;


namespace Prirenor.DataServices.Templates
{
    public sealed partial class TemplateDataFacade
    {

       
        /// <summary>
        /// Deletes the LetterBinding from the DB
        /// </summary>
        /// <param name="letterBinding">element to be erased</param>
        public void DeleteLetterBinding(LetterBinding letterBinding)
        {

            // Conditions that reference the binding are deleted before the binding itself, so no
            // condition row is left pointing at a removed binding.
            _persistenceManager.Delete<Prirenor.BusinessEntities.Templates.LetterCondition>(string.Format("IdLetterBinding = {0}",letterBinding.IdLetterBinding));
            _persistenceManager.Delete(letterBinding);
        }
    }
}
