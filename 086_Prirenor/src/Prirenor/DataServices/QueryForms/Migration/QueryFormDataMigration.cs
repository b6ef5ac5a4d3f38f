/*
 * Turns the stored queries saved against one query form, found by its Guid, into StoredQueryForm
 * records whose Definition is a JSON document. MigrateQueryFormData first counts query forms with
 * that Guid, then loads the form's stored queries and hands them to the mapper. The mapper
 * resolves the owning entity once, then builds one form per query from that query's values, shared
 * users and shared groups. Each value's render becomes an XPath and a search type, read either
 * from the render itself or from tags in its RenderEx XML. The only state is the injected
 * persistence manager, which every helper uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Injection.Attributes;

using PrireNor.BusinessEntities.Entities;
using PrireNor.BusinessEntities.Forms;
using PrireNor.BusinessEntities.Reports.Runtime;

using Newtonsoft.Json;

using Vision.Persistence;
using Vision.Persistence.Parameter;
using Vision.Defs;
using Entity = Prirenor.BusinessEntities.Entities.Entity;
using StoredQuery = Prirenor.BusinessEntities.Forms.StoredQuery;
using StoredQueryForm = Prirenor.BusinessEntities.Forms.StoredQueryForm;
using StoredQueryFormGroup = Prirenor.BusinessEntities.Forms.StoredQueryFormGroup;
using StoredQueryFormUser = Prirenor.BusinessEntities.Forms.StoredQueryFormUser;
using QueryForm = Prirenor.BusinessEntities.Forms.QueryForm;
using Form = Prirenor.BusinessEntities.Forms.Form;
using FormClass = Prirenor.BusinessEntities.Forms.FormClass;
using StoredQueryFormDefinition = Prirenor.BusinessEntities.Forms.StoredQueryFormDefinition;
using StoredQueryFormParameter = Prirenor.BusinessEntities.Forms.StoredQueryFormParameter;
using StoredQueryGroup = Prirenor.BusinessEntities.Forms.StoredQueryGroup;

namespace PrireNor.DataServices.QueryForms.Migration
{
    /// <summary>
    /// Registered as the singleton default implementation; it keeps no per-call state, so one
    /// instance serves every caller.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class QueryFormDataMigration : IQueryFormDataMigration
    {
        private IPersistenceManager _persistenceManager;

        internal QueryFormDataMigration(IPersistenceManager persistenceManager)
        {
            this._persistenceManager = persistenceManager;
        }   

        /// <summary>
        /// Returns an empty list when no QueryForm has the Guid or the form has no stored queries.
        /// Otherwise it returns one StoredQueryForm per stored query, in the order the query
        /// returns them, each tagged with guidDuplicatedFrom.
        /// </summary>
        public List<StoredQueryForm> MigrateQueryFormData(Guid guidQueryFormDefinition, Guid guidDuplicatedFrom)
        {
            List<StoredQueryForm> storedQueryForms = new List<StoredQueryForm>();

            // The count check lets an unknown Guid end in an empty list instead of reaching the
            // load by Guid in GetQueryFormId.
            if (this.ExistsQueryForm(guidQueryFormDefinition))
            {
                // The filter is built by appending the integer Id that the Guid resolves to.
                var storedQueries = this._persistenceManager.Query<StoredQuery>("IdQueryForm = " + this.GetQueryFormId(guidQueryFormDefinition));

                // MapStoredQueriesToStoredQueryForms reads storedQueries[0], so it must only be
                // called with a non-empty list.
                if (storedQueries.Count > 0)
                {
                    storedQueryForms = MapStoredQueriesToStoredQueryForms(storedQueries, guidDuplicatedFrom);
                }
            }
                        
            return storedQueryForms;
        }

        private bool ExistsQueryForm(Guid guidQueryForm)
        {
            var parameters = new List<VisionParameter>();

            parameters.Add(new VisionParameter("Guid", EDataType.Guid, 16, false, guidQueryForm));
            
            // Binds the Guid as a 16-byte parameter and counts the matching QueryForm rows; any
            // count above zero means the form exists.
            var amountQueryForms = Convert.ToInt32(this._persistenceManager.Aggregate <QueryForm>(EAggregateFunction.Count, "Guid", "Guid = @Guid", parameters));

            return amountQueryForms > 0;
        }

        /// <summary>
        /// Prefers the RangeType tag over SearchType and falls back to "NONE". For example, XML
        /// holding &lt;SearchType&gt;A&lt;/SearchType&gt;&lt;RangeType&gt;B&lt;/RangeType&gt;
        /// yields "B", SearchType alone yields "A", and neither tag or no RenderEx yields "NONE".
        /// </summary>
        private string FindSearchType(int idRender)
        {
            // Only the first RenderEx row for the render is read.
            RenderEx renderEx = this._persistenceManager.Query<RenderEx>("IdRender = " + idRender).FirstOrDefault();

            if(renderEx == null)
            {
                return "NONE";
            }

            string searchType = GetTagValueInXmlRenderEx(renderEx.Xml, "SearchType");
            string rangeType = GetTagValueInXmlRenderEx(renderEx.Xml, "RangeType");

            if (string.IsNullOrWhiteSpace(searchType) && string.IsNullOrWhiteSpace(rangeType))
            {
                return "NONE";
            }

            if (!string.IsNullOrWhiteSpace(rangeType))
            {
                return rangeType;
            }

            return searchType;
        }

        /// <summary>
        /// Walks QueryForm.IdForm, then Form.IdFormClass, then FormClass.IdEntity, then Entity. If
        /// the form class has no entity, IdEntity.Value throws InvalidOperationException.
        /// </summary>
        private Entity GetQueryFormEntity(int idQueryForm)
        {
            var idForm = this._persistenceManager.Load<QueryForm>(idQueryForm).IdForm;
            
            var idFormClass = this._persistenceManager.Load<Form>(idForm, false).IdFormClass;

            var idEntity = this._persistenceManager.Load<FormClass>(idFormClass).IdEntity.Value;

            return this._persistenceManager.Load<Entity>(idEntity);
        }

        private Guid GetQueryFormGuid(int idQueryForm)
        {
            return this._persistenceManager.Load<QueryForm>(idQueryForm).Guid;
        }

        /// <summary>
        /// Resolves the integer Id of the query form loaded by its Guid.
        /// </summary>
        private int GetQueryFormId(Guid idQueryForm)
        {
            return this._persistenceManager.Load<QueryForm>(idQueryForm).Id;
        }

        private Render GetRender(int idRender)
        {
            return this._persistenceManager.Load<Render>(idRender);
        }

        /// <summary>
        /// Renders with a known type keep their own XPath; only untyped (None) renders are mapped through
        /// the InternalName tag of their extension XML.
        /// </summary>
        private string GetRenderXPath(int IdRender)
        {
            // A render with a RenderType other than None returns its own XPath, and its RenderEx
            // is never read.
            var render = GetRender(IdRender);

            if (render.RenderType != RenderType.None)
            {
                return render.XPath;
            }

            var renderEx = this._persistenceManager.Query<RenderEx>("IdRender = " + IdRender).FirstOrDefault();

            if (renderEx == null)
            {
                throw new ArgumentOutOfRangeException("Render xpath not found.");
            }
            
            string xpath = string.Empty;
            string internalName = GetTagValueInXmlRenderEx(renderEx.Xml, "InternalName");

            // Maps each known internal name to a fixed "@Metadata..." or "@Context..." path. Any
            // other name, including the empty string returned when the tag is missing, throws.
            // Because this runs for every stored value, one unmapped render aborts the whole
            // migration.
            switch (internalName)
            {
                case "IDAPPLICATION":
                    xpath = "@Metadata.Applications";
                    break;
                case "CREATIONDATE":
                    xpath = "@Metadata.Cases.CaseCreationDate";
                    break;
                case "IDCREATOR":
                    xpath = "@Metadata.Cases.CaseCreator";
                    break;
                case "IDCASE":
                    xpath = "@Metadata.Cases.CaseId";
                    break;
                case "RADNUMBER":
                    xpath = "@Metadata.Cases.CaseNumber";
                    break;
                case "SOLUTIONDATE":
                    xpath = "@Metadata.Cases.CaseSolutionDate";
                    break;
                case "PROCESSSTATE":
                    xpath = "@Metadata.Cases.CaseState";
                    break;
                case "CREATORFULLNAME":
                    xpath = "@Context.Creator.FullName";
                    break;
                case "CREATORPOSITION":
                    xpath = "@Context.Creator.Position";
                    break;
                case "CREATORLOGINNAME":
                    xpath = "@Context.Creator.UserName";
                    break;
                case "PREVASSIGNEDFULLNAME":
                    xpath = "@Context.PreviousUser.FullName";
                    break;
                case "PREVASSIGNEDPOSITION":
                    xpath = "@Context.PreviousUser.Position";
                    break;
                case "PREVASSIGNEDLOGINNAME":
                    xpath = "@Context.PreviousUser.UserName";
                    break;
                case "IDWFCLASS":
                    xpath = "@Metadata.Processes";
                    break;
                case "IDTASK":
                    xpath = "@Metadata.Task.CurrentTask";
                    break;
                case "TASKCREATIONDATE":
                    xpath = "@Metadata.Task.EntryDate";
                    break;
                case "EXPIRYDATE":
                    xpath = "@Metadata.Task.ExpiryDate";
                    break;
                case "IDPREVTASK":
                    xpath = "@Metadata.Task.PreviousTask";
                    break;
                case "TASKSTATE":
                    xpath = "@Metadata.Task.TaskState";
                    break;
                case "IDUSER":
                    xpath = "@Context.CurrentUser";
                    break;
                case "USERFULLNAME":
                    xpath = "@Context.CurrentUser.FullName";
                    break;
                case "USERPOSITION":
                    xpath = "@Context.CurrentUser.Position";
                    break;
                case "IDPREVASSIGNED":
                    xpath = "@Context.PreviousUser";
                    break;
                case "USERLOGINNAME":
                    xpath = "@Context.CurrentUser.UserName";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Render xpath not found.");
            }

            return xpath;
        }

        /// <summary>
        /// Returns the inner text of the first element with the given tag anywhere in the document.
        /// It returns empty for blank XML or when no element matches, and malformed XML makes
        /// LoadXml throw XmlException.
        /// </summary>
        private string GetTagValueInXmlRenderEx(string xmlRenderEx, string tag)
        {
            if (string.IsNullOrWhiteSpace(xmlRenderEx))
            {
                return string.Empty;
            }
                        
            var xdoc = new System.Xml.XmlDocument();
            // With a null resolver the parser fetches no external DTDs or entities while loading.
            xdoc.XmlResolver = null;

            xdoc.LoadXml(xmlRenderEx);

            var elementList = xdoc.GetElementsByTagName(tag);
            
            if (elementList.Count > 0)
            {
                return elementList.Item(0).InnerText;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the JSON definition for one stored query. Both Guids are written with
        /// Guid.ToString, in the hyphenated 36-character form. Each stored value becomes a
        /// parameter with orderType fixed to "NONE". Each value costs a Render load and two
        /// RenderEx queries, one for the XPath and one for the search type.
        /// </summary>
        private string GetStoredQueryFormDefinition(int idStoredQuery, string name, string description, Guid guidEntity, string type, Guid guidDuplicatedFrom)
        {
            StoredQueryFormDefinition definition = new StoredQueryFormDefinition
            {
                name = name,
                description = description,
                entityGuid = guidEntity.ToString(),
                type = type,
                duplicatedFrom = guidDuplicatedFrom.ToString()
            };

            var storedQueryValues = GetStoredQueryValues(idStoredQuery);

            // ToList runs the projection immediately, so any exception from GetRenderXPath
            // surfaces here before serialization.
            definition.parameters = storedQueryValues.Select(storedQueryValue => new StoredQueryFormParameter
            {
                value = storedQueryValue.Value,
                included = storedQueryValue.Include,
                xpath = this.GetRenderXPath(storedQueryValue.IdRender),
                searchType = FindSearchType(storedQueryValue.IdRender),
                orderType = "NONE"
            }).ToList();
            
            // Serialized with Newtonsoft's default settings, so the JSON keys are the lower-case
            // member names of StoredQueryFormDefinition.
            return JsonConvert.SerializeObject(definition);
        }

        /// <summary>
        /// Copies the groups the stored query was shared with. IdStoredQueryForm is -1, matching
        /// the -1 Id given to the new StoredQueryForm.
        /// </summary>
        private List<StoredQueryFormGroup> GetStoredQueryGroups(int idStoredQuery)
        {
            var storedQueryGroups = this._persistenceManager.Query<StoredQueryGroup>(string.Format("IdStoredQuery = {0}", idStoredQuery));

            return storedQueryGroups.Select(storedQueryGroup => new StoredQueryFormGroup
            {
                IdStoredQueryForm = -1,
                IdGroup = storedQueryGroup.idGroup

            }).ToList();
        }

        /// <summary>
        /// Same as the group copy, but for users; each link gets IdStoredQueryForm -1.
        /// </summary>
        private List<StoredQueryFormUser> GetStoredQueryUsers(int idStoredQuery)
        {
            var storedQueryGroups = this._persistenceManager.Query<StoredQueryUser>(string.Format("IdStoredQuery = {0}", idStoredQuery));

            return storedQueryGroups.Select(storedQueryUser => new StoredQueryFormUser
            {
                IdStoredQueryForm = -1,
                IdUser = storedQueryUser.IdUser

            }).ToList();
        }

        private List<StoredQueryValue> GetStoredQueryValues(int idStoredQuery)
        {
            return this._persistenceManager.Query<StoredQueryValue>(string.Format("IdStoredQuery = {0}", idStoredQuery));
        }

        /// <summary>
        /// Resolves the entity once from the first query and reuses it for every query. This holds
        /// because all queries were selected by the same IdQueryForm. The type is "CASES" when
        /// Entity.Type equals EEntityType.CASE and "ENTITIES" for any other type.
        /// </summary>
        private List<StoredQueryForm> MapStoredQueriesToStoredQueryForms(List<StoredQuery> storedQueries, Guid guidDuplicatedFrom)
        {
            var entity = GetQueryFormEntity(storedQueries[0].IdQueryForm.Value);

            var guidEntity = entity.Guid;

            var type = entity.Type == (int)EEntityType.CASE ? "CASES" : "ENTITIES";

            // Each form gets Id -1, the query form's Guid, and OldStoredQueryId set to the source
            // query's Id. IdUser.Value throws InvalidOperationException if a stored query has no
            // user.
            var storedQueryForms = storedQueries.Select(storedQuery => new StoredQueryForm
            {
                Id = -1,
                Guid = this.GetQueryFormGuid(storedQuery.IdQueryForm.Value),
                Definition = GetStoredQueryFormDefinition(storedQuery.Id, storedQuery.Name, storedQuery.Description, guidEntity, type, guidDuplicatedFrom),
                IdUser = storedQuery.IdUser.Value,
                UsersToShareWith = GetStoredQueryUsers(storedQuery.Id),
                GroupsToShareWith = GetStoredQueryGroups(storedQuery.Id),
                OldStoredQueryId = storedQuery.Id

            }).ToList();

            return storedQueryForms;
        }
    }
}
