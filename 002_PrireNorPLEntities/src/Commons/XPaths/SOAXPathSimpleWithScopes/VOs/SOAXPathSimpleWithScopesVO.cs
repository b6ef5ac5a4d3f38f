namespace PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs
{
    using System.Collections.Generic;

    using PrireNor.PL.Entities.Commons.Interfaces;
    using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs;
    using PrireNor.PL.Entities.PrireNorObjects.Entities;
    using PrireNor.PL.Entities.PrireNorObjects.Processes;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.PL.Entities.PrireNorObjects.Scopes;

   /// <summary>
   /// Holds a path either as resolved items or as raw text that failed to resolve, together with
   /// the entity, task or workflow context it was parsed in.
   /// </summary>
   public class SOAXPathSimpleWithScopesVO : IReusableValueObject
   {
       #region Class Parameters
       /// <summary>
       /// SOAXPath's context task definition
       /// </summary>
       private Task _contextTask = null;

       /// <summary>
       /// SOAXPath's context work flow definition
       /// </summary>
       private Workflow _contextWorkflow = null;

       /// <summary>
       /// SOAXPath's context entity
       /// </summary>
       private Entity _contextEntity = null;

       /// <summary>
       /// SOAXPath's text
       /// </summary>
       private string _unparsedXpathText = null;

       /// <summary>
       /// XpathItems which forms the xpath
       /// </summary>
       private List<ISOASimpleXPathWithScopesItem> _xpathItems = null;

       /// <summary>
       /// Indicates if this instance has unparsed or parsed with errors
       /// </summary>
       private bool _isParsedWithErrors = false;
       #endregion

       #region Properties
       /// <summary>
       /// Indicates the context task definition where this xpath is built
       /// </summary>
       [ReferenceRelationUsedAttribute(false)]
       [ReferencingMethod(ReferencingMethodType.ById)]
       public Task ContextTask { get { return this._contextTask; } }

       /// <summary>
       /// Indicates the context work flow definition where this xpath is built
       /// </summary>
       [ReferenceRelationUsedAttribute(false)]
       [ReferencingMethod(ReferencingMethodType.ById)]
       public Workflow ContextWorkflow { get { return this._contextWorkflow; } }

       /// <summary>
       /// Indicates the context entity where this xpath is built
       /// </summary>
       [ReferenceRelationUsedAttribute(false)]
       [ReferencingMethod(ReferencingMethodType.ById)]
       public Entity ContextEntity { get { return this._contextEntity; } }

       /// <summary>
       /// Xpath's text
       /// </summary>
       public string UnparsedXpathText
       {
           get { return this._unparsedXpathText; }
           set { this._unparsedXpathText = value; }
       }

       /// <summary>
       /// Xpath's Xpath items
       /// </summary>
       public List<ISOASimpleXPathWithScopesItem> Items
       {
           get { return this._xpathItems; }
           set { this._xpathItems = value; }
       }

       /// <summary>
       /// Indicates if this instance was parsed or not
       /// </summary>
       public bool IsParsed
       {
           // True whenever either items or raw text were supplied. A path that failed to resolve
           // still counts as parsed here, so use IsParsedWithErrors to tell the two apart.
           get { return this._xpathItems != null || this._unparsedXpathText != null; }
       }

       ///<summary>
       /// Indicates if this instance was parsed with errors
       ///</summary>
       public bool IsParsedWithErrors
       {
           // Set only by the constructors. Those taking raw text set it to true, and those taking
           // items set it to false.
           get { return this._isParsedWithErrors; }
       }
       #endregion

       #region Constructors

       /// <summary>
       /// Simple constructor for unparsed xpath whit a context task
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="contextTask">Context task</param>
       /// <param name="unparsedXpathText">Unparsed text for xpath</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, Task contextTask, string unparsedXpathText)
           :
           this(contextEntity, unparsedXpathText)
       {
           // Chained after the entity and text constructor, so only the task is added here.
           this._contextTask = contextTask;
           // Repeats the flag already set by the chained constructor.
           this._isParsedWithErrors = true;
       }

       /// <summary>
       /// Simple constructor for parsed xpath whit a context task
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="contextTask">Context task definition</param>
       /// <param name="items">Xpath items</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, Task contextTask, List<ISOASimpleXPathWithScopesItem> items)
           :
           this(contextEntity, items)
       {
           // Chained after the entity and items constructor, so the workflow stays null whenever a
           // task is the context.
           this._contextTask = contextTask;
           this._isParsedWithErrors = false;
       }

       /// <summary>
       /// Simple constructor for unparsed xpath whit a context work flow
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="contextWorkflow">Context work flow definition</param>
       /// <param name="unparsedXpathText">Unparsed text value for the xpath</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, Workflow contextWorkflow, string unparsedXpathText)
           :
           this(contextEntity, unparsedXpathText)
       {
           // The task stays null here, so at most one of task and workflow is ever set by these
           // constructors.
           this._contextWorkflow = contextWorkflow;
           this._isParsedWithErrors = true;
       }

       /// <summary>
       /// Simple constructor for parsed xpath whit a context work flow
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="contextWorkflow">Context work flow</param>
       /// <param name="items">Xpath items</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, Workflow contextWorkflow, List<ISOASimpleXPathWithScopesItem> items)
           :
           this(contextEntity, items)
       {
           // Chained after the entity and items constructor, so only the workflow context is added
           // here.
           this._contextWorkflow = contextWorkflow;
           this._isParsedWithErrors = false;
       }

       /// <summary>
       /// Constructor for unparsed xpath
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="unparsedXpathText">Unparsed text for xpath</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, string unparsedXpathText)
       {
           // Leaves the items null, so ToString returns this text as it was given.
           this._contextEntity = contextEntity;
           this._unparsedXpathText = unparsedXpathText;
           this._isParsedWithErrors = true;
       }

       /// <summary>
       /// Constructor for xpath value object
       /// </summary>
       /// <param name="contextEntity">Context entity</param>
       /// <param name="items">Xpath items</param>
       public SOAXPathSimpleWithScopesVO(Entity contextEntity, List<ISOASimpleXPathWithScopesItem> items)
       {
           // The list is stored as given and not copied, so later changes to it show up in this
           // object.
           this._contextEntity = contextEntity;
           this._xpathItems = items;
           this._isParsedWithErrors = false;
       }
       #endregion
   }
}
