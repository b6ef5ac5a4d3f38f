using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines an Working Time Schema like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: ws.tt the first item is a WorkingTimeSchemaItem
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "ws.tt");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[0];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.WorkingTimeSchema
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class WorkingTimeSchemaItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// Working time schema of type <see cref="WorkingTimeSchema"/>
        /// </summary>
        private WorkingTimeSchema _workingTimeSchema;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the working time schema associated to this class.
        /// </summary>
        /// <value>The <see cref="WorkingTimeSchema"/> associated to the WorkingTimeSchemaItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public WorkingTimeSchema WorkingTimeSchema
        {
            get
            {
                // Returns the wrapped schema itself, so changes made through it reach the shared
                // record.
                return _workingTimeSchema;
            }
            set
            {
                // Replacing the schema also changes which record Id reads and writes.
                _workingTimeSchema = value;

            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                // Maps Id onto idWorkingTimeSchema; throws NullReferenceException if the schema is
                // null.
                return _workingTimeSchema.idWorkingTimeSchema;
            }
            set
            {
                // Changes the id on the shared schema record itself.
                _workingTimeSchema.idWorkingTimeSchema = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkingTimeSchemaItem"/> class.
        /// </summary>
        /// <param name="workingTimeSchema">Type <see cref="WorkingTimeSchema"/></param>
        public WorkingTimeSchemaItem(WorkingTimeSchema workingTimeSchema)
        {
            // A null schema is stored as given; Id is where it then fails.
            _workingTimeSchema = workingTimeSchema;
        }
        #endregion
    }
}
