using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs.VocabularyXPathItem;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.CSubprocessMultiInstanceDep.VOs
{
    /// <summary>
    /// Task Multi Instance XPath value object definition
    /// </summary>
    public class TaskMultiInstanceXPathVO : IValueObject
    {
        #region Fields
        private  ITaskMultiInstanceXPathItem _multiInstanceXPath;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Multi-Instance Target XPath
        /// </summary>
        public ITaskMultiInstanceXPathItem MultiInstanceXPath
        {
            get 
            {
                return _multiInstanceXPath; 
            }
            set 
            { 
                _multiInstanceXPath = value; 
            }
        }

        /// <summary>
        /// Indicates if the value is empty
        /// </summary>
        public bool IsEmptyValue
        {
            get
            {
                return _multiInstanceXPath == null;
            }
        }

        #endregion Properties

         /// <summary>
        /// Initializes a new instance of the <see cref="TaskMultiInstanceXPathVO"/> class.
        /// </summary>
        /// <param name="multiInstanceXPathValue">Multi instance XPath value</param>
        public TaskMultiInstanceXPathVO(ITaskMultiInstanceXPathItem multiInstanceXPathValue)
        {
            _multiInstanceXPath = multiInstanceXPathValue;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskMultiInstanceXPathVO"/> class.
        /// </summary>
        public TaskMultiInstanceXPathVO()
        {
            _multiInstanceXPath = null;
        }        
    }
}
