using System.Collections.Generic;

using Prirenor.BusinessEntities;
using Prirenor.DA.Defs;
using Prirenor.Persistence;
using Prirenor.Persistence.Parameter;

namespace Prirenor.DataServices.Templates
{
    public sealed partial class TemplateDataFacade : BaseDataFacade
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="persistenceManager"></param>
        /// <param name="parentDataContext"></param>
        internal TemplateDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        #endregion Constructor

        #region Methods

        
        /// <summary>
        /// Returns a collection of LetterBindings filtered by entity and type
        /// </summary>
        /// <param name="queryFilter"></param>
        public System.Collections.Generic.List<Prirenor.BusinessEntities.Templates.LetterBinding> GetLetterBinding(string queryFilter)
        {
            // The filter text is passed straight to Query, so callers build the whole condition.
            return _persistenceManager.Query<Prirenor.BusinessEntities.Templates.LetterBinding>(queryFilter);
        }

        /// <summary>
        /// Returns if there are any letters
        /// </summary>        
        public bool HasLetters()
        {
            // Loads every letter just to test whether the count is above zero.
            return _persistenceManager.Query<Prirenor.BusinessEntities.Templates.Letter>(string.Empty).Count>0;
        }


        #endregion Methods
    }
}
