/*
 * Reads and rewrites the Links section of a mapping XML document, and finds the entity, task and
 * workflow that a mapping's local XPaths run against. GetMappingXPaths walks doc/Mapping/Links
 * into a MappingXPathMaker. UpdateMappingXPaths rebuilds that section from the maker through
 * MakeMappingInfo and leaves the rest of the document in place. TryParserSoaMappingXPath turns one
 * stored path into a mapping item and calls GetContexts for local paths. GetContexts tries a chain
 * of fallbacks: the interface's task, the form holding the button, the application of the task or
 * workflow, and finally the object catalog, which it queries through a data provider.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Forms;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.MappingItems;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml.Parser;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

using Vision.DA;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.MappingXml{
    /// <summary>
    /// Every member is static, so the class is used only through its type name.
    /// </summary>
    public abstract class MappingXmlHelper{

        #region Common methods

        /// <summary>
        /// Expects UTF-8 XML bytes with a doc/Mapping/Links element and returns false, without
        /// calling the maker, when there is none. Otherwise it returns true after every Map child
        /// of Links that has attributes has become one path in the maker.
        /// </summary>
        public static bool GetMappingXPaths(byte[] mappingData, ref MappingXPathMaker mappingXPathMaker){
            TextReader txtReader;
            Stream strm;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, references to external resources in the document are not fetched
            // while loading.
            xmlDoc.XmlResolver = null;
            XPathNavigator navigator;

            //Convertir en Stream para poder formar el textReader para el XPath Navigator
            strm = new MemoryStream(mappingData);
            txtReader = new StreamReader(strm, Encoding.UTF8);

            // This XmlDocument copy is used only for the Function lookups in
            // IsFunctionProcessAttrib.
            xmlDoc.Load(strm);
            // Loading reads the stream to its end. Rewinding lets the StreamReader, which has not
            // read anything yet, parse the same bytes again for the XPathDocument.
            strm.Position = 0;

            XPathDocument numbersDoc = new XPathDocument(new XmlTextReader(txtReader) { XmlResolver = null });
            navigator = numbersDoc.CreateNavigator();

            //Tomar la referencia de los elementos del xml
            XPathNodeIterator it = navigator.Select(@"doc/Mapping/Links");
            if (!it.MoveNext()){
                return false;
            }

            // The code treats originalDepth, taken before the first Read, as the depth at which
            // the Links element itself is reported. Its Map children are one level deeper, and any
            // element deeper than that has its attributes ignored.
            var xmlR = it.Current.ReadSubtree();
            // Direction stays Undefined unless a Links flag parses as true. The maker's
            // MapDirection is written only in that case.
            var direction = PrireNorMapDirection.Undefined;
            if (xmlR != null){
                int originalDepth = xmlR.Depth;
                try{
                    while (xmlR.Read()){
                        switch (xmlR.NodeType){
                            case XmlNodeType.Element:
                                //Recorrer los atributos del nodo
                                int currentDepth = xmlR.Depth;

                                // currentDepth was taken before moving onto the attributes because
                                // attribute nodes report a depth one greater than their element.
                                // Elements without attributes add no path.
                                if (xmlR.HasAttributes){
                                    xmlR.MoveToFirstAttribute();

                                    // All attributes of one Map are applied to the maker's current
                                    // entry before AddCurrentPath commits it.
                                    do{
                                        string currentName = xmlR.Name;
                                        string currentValue = xmlR.Value;

                                        // Direction must be read before any child, because the Map
                                        // attributes below are routed by it. If both flags are
                                        // true, toPrireNor is applied last and wins.
                                        if (currentDepth == originalDepth){
                                            bool directioning;
                                            if (string.Compare("fromPrireNor", currentName, true) == 0 && bool.TryParse(currentValue, out directioning)){
                                                if (directioning){
                                                    // Both the maker and the local copy are set, because
                                                    // the local copy routes the Map attributes that
                                                    // follow.
                                                    mappingXPathMaker.MapDirection = direction = PrireNorMapDirection.FromPrireNor;
                                                }
                                            }

                                            if (string.Compare("toPrireNor", currentName, true) == 0 && bool.TryParse(currentValue, out directioning)){
                                                if (directioning){
                                                    mappingXPathMaker.MapDirection = direction = PrireNorMapDirection.ToPrireNor;
                                                }
                                            }
                                        }else if (currentDepth == originalDepth + 1){
                                            // Which side holds the local path depends on
                                            // direction. With FromPrireNor, fromField is the local
                                            // path. Otherwise it is the remote field, so an
                                            // Undefined direction treats both fields as remote.
                                            if (string.Compare("fromField", currentName, true) == 0){
                                                if (direction == PrireNorMapDirection.FromPrireNor)
                                                    mappingXPathMaker.SetCurrentXPath(currentValue);
                                                else
                                                    mappingXPathMaker.SetCurrentRemoteField(currentValue);
                                            }else if (string.Compare("toField", currentName, true) == 0){
                                                if (direction == PrireNorMapDirection.ToPrireNor)
                                                    mappingXPathMaker.SetCurrentXPath(currentValue);
                                                else
                                                    mappingXPathMaker.SetCurrentRemoteField(currentValue);
                                            }else if (string.Compare("fromId", currentName, true) == 0){
                                                // The id is stored in every direction, but only
                                                // FromPrireNor checks it against the Functions
                                                // section. For example, fromId="3" marks the path as
                                                // not parseable unless Function 3 is named
                                                // ProcessAttribs.
                                                mappingXPathMaker.SetCurrentFromId(currentValue);

                                                //Indicator that can not be processed the XPath
                                                if (direction == PrireNorMapDirection.FromPrireNor && !IsFunctionProcessAttrib(currentValue, xmlDoc))
                                                    mappingXPathMaker.SetNotParseableXPath();

                                            }else if (string.Compare("toId", currentName, true) == 0){
                                                // Same rule as fromId, applied to the remote id when
                                                // the direction is ToPrireNor.
                                                mappingXPathMaker.SetCurrentRemoteId(currentValue);

                                                //Indicator that can not be processed the XPath
                                                if (direction == PrireNorMapDirection.ToPrireNor && !IsFunctionProcessAttrib(currentValue, xmlDoc))
                                                    mappingXPathMaker.SetNotParseableXPath();

                                            }
                                        }

                                    } while (xmlR.MoveToNextAttribute());

                                    //Add new XPath Map
                                    if (currentDepth == originalDepth + 1)
                                        mappingXPathMaker.AddCurrentPath();

                                }
                                break;


                            case XmlNodeType.Element | XmlNodeType.EndElement:
                                break;
                        }
                    }
                }
                finally{
                    // Closing in finally releases the subtree reader even when a maker call
                    // throws.
                    xmlR.Close();
                }
            }

            txtReader.Close();
            strm.Close();

            return true;
        }

        private static bool IsFunctionProcessAttrib(string value, XmlDocument xml){
            var xpathFunction = string.Format(@"doc/Mapping/Functions/Function[@id={0}]", value);

            var node = xml.SelectSingleNode(xpathFunction);
            if (node != null && node.Attributes["name"].Value == "ProcessAttribs")
                return true;

            return false;
        }

        /// <summary>
        /// Builds a standalone Links element in the shape GetMappingXPaths reads. The direction
        /// flags come first as attributes, written as True or False, so a reader sees them before
        /// any Map. Each entry in XPathList becomes one Map child, and the returned navigator sits
        /// on the new document's root.
        /// </summary>
        private static XPathNavigator MakeMappingInfo(MappingXPathMaker mappingXPaths){
            XmlDocument xmlDoc = new XmlDocument();
            var navigador = xmlDoc.CreateNavigator();

            var xmlWriter = navigador.AppendChild();
            xmlWriter.WriteStartElement("Links");
            xmlWriter.WriteAttributeString("fromPrireNor", (mappingXPaths.MapDirection == PrireNorMapDirection.FromPrireNor).ToString());
            xmlWriter.WriteAttributeString("toPrireNor", (mappingXPaths.MapDirection == PrireNorMapDirection.ToPrireNor).ToString());

            //Write XPaths
            foreach (var xpath in mappingXPaths.XPathList){
                xmlWriter.WriteStartElement("Map");

                // FromPrireNor puts the local path in fromField and the remote field in toField.
                // Any other direction, Undefined included, uses the reverse layout. In both
                // layouts _fromId goes to fromId and _remoteFieldId to toId, and a null id leaves
                // its attribute out.
                if (mappingXPaths.MapDirection == PrireNorMapDirection.FromPrireNor){
                    xmlWriter.WriteAttributeString("fromField", xpath._xPath);
                    if (xpath._fromId != null)
                        xmlWriter.WriteAttributeString("fromId", xpath._fromId);

                    xmlWriter.WriteAttributeString("toField", xpath._remoteField);
                    if (xpath._remoteFieldId != null)
                        xmlWriter.WriteAttributeString("toId", xpath._remoteFieldId);
                }else{
                    xmlWriter.WriteAttributeString("fromField", xpath._remoteField);
                    if (xpath._fromId != null)
                        xmlWriter.WriteAttributeString("fromId", xpath._fromId);

                    xmlWriter.WriteAttributeString("toField", xpath._xPath);
                    if (xpath._remoteFieldId != null)
                        xmlWriter.WriteAttributeString("toId", xpath._remoteFieldId);
                }

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            // Closing the writer commits the written nodes to xmlDoc before the navigator is
            // returned.
            xmlWriter.Close();

            return navigador;
        }


        /// <summary>
        /// Returns the base document with its first doc/Mapping/Links element replaced by one
        /// rebuilt from mappingXPaths, keeping other sections such as Functions. Returns null when
        /// no Links element exists. The output is UTF-8 bytes without an XML declaration, which
        /// GetMappingXPaths can read back.
        /// </summary>
        public static byte[] UpdateMappingXPaths(byte[] baseMappingData, MappingXPathMaker mappingXPaths){
            TextReader txtReader;
            Stream strm;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            strm = new MemoryStream(baseMappingData);
            txtReader = new StreamReader(strm, Encoding.UTF8);
            xmlDoc.Load(txtReader);

            XPathNavigator navigator = xmlDoc.CreateNavigator();

            //Obtener el iterador de elementos del xml
            XPathNodeIterator it = navigator.Select(@"doc/Mapping/Links");
            if (!it.MoveNext()){
                return null;
            }

            var xPath = MakeMappingInfo(mappingXPaths);
            // The rebuilt Links subtree takes the place of the old node inside xmlDoc.
            it.Current.ReplaceSelf(xPath);
            txtReader.Close();
            strm.Close();

            var xws = new XmlWriterSettings();
            // A writer over a StringBuilder would declare utf-16. Leaving the declaration out
            // keeps that label off text that is returned as UTF-8 bytes.
            xws.OmitXmlDeclaration = true;
            xws.Encoding = Encoding.UTF8;

            var sb = new StringBuilder();
            var xmlW = XmlWriter.Create(sb, xws);
            xmlDoc.Save(xmlW);
            xmlW.Flush();
            xmlW.Close();

            //Convert to byte[]
            return System.Text.Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// After its (A), (R) or (RWC) marker is removed, the path must split on ':' into exactly
        /// two parts. For example, "Header:a.b" gives mappingHeader Header and the parsed path a.b.
        /// A null path or any other part count returns false, with both out values null. Local
        /// PrireNor paths become XPathSimpleMappingSoaItem bound to the resolved context, and any
        /// other path becomes FunctionXPath.
        /// </summary>
        public static bool TryParserSoaMappingXPath(MappingXPathMaker.InfoXPath info, InterfaceInstance businessEntity,
                                                         IPersistenceManager persistenceManager, AdviseDictionary errorList,
                                                         Information innerAdvise, out string mappingHeader, out IMappingItem mappingXPathItem){
            var xpath = info._xPath;
            EliminateTheRemoveAppendChar(ref xpath);

            mappingHeader = null;
            mappingXPathItem = null;
            if (xpath == null)
                return false;

            var originalXPathIt = xpath;
            var arrayXPath = originalXPathIt.Split(':');
            if (arrayXPath.Length != 2)
                return false;

            mappingHeader = arrayXPath[0];
            var parsedXPath = arrayXPath[1];

            if (info._isPrireNorXPath) {
                Entity entityContext;
                Task taskContext;
                Workflow worflowContext;

                // Context resolution queries the persistence manager on every call. A task context
                // wins over a workflow, and with neither the wrapper gets only the entity, which
                // may be null.
                GetContexts(businessEntity, persistenceManager, out entityContext, out taskContext, out worflowContext);

                if (taskContext != null)
                    mappingXPathItem = new XPathSimpleMappingSoaItem(new XPathSimpleMappingSoaWrapper(entityContext, taskContext, parsedXPath, persistenceManager, innerAdvise));
                else if (worflowContext != null)
                    mappingXPathItem = new XPathSimpleMappingSoaItem(new XPathSimpleMappingSoaWrapper(entityContext, worflowContext, parsedXPath, persistenceManager, innerAdvise));
                else
                    mappingXPathItem = new XPathSimpleMappingSoaItem(new XPathSimpleMappingSoaWrapper(entityContext, parsedXPath, persistenceManager, innerAdvise));

            } else{
                mappingXPathItem = new FunctionXPath(parsedXPath);

            }
            return true;
        }

        /// <summary>
        /// Removes every occurrence of each marker only when it is followed by a space, anywhere in
        /// the string. "(A) H:x" becomes "H:x", while "(A)H:x" is left as it is, and null stays
        /// null.
        /// </summary>
        private static void EliminateTheRemoveAppendChar(ref string mappingXPath){
            if (mappingXPath == null)
                return;

            mappingXPath = mappingXPath.Replace("(A) ", "");
            mappingXPath = mappingXPath.Replace("(R) ", "");
            mappingXPath = mappingXPath.Replace("(RWC) ", "");

        }

        #region Context methods

        /// <summary>
        /// Task is preferred, otherwise the task of TaskEventOwner is used. If neither is set, or
        /// the lookup finds nothing, the result is null. businessEntity itself must not be null.
        /// </summary>
        public static Entity GetContextEntity(InterfaceInstance businessEntity, IPersistenceManager persistenceManager){
            Entity entityContext = null;

            if (businessEntity.Task != null){
                entityContext = GetContextEntity(businessEntity.Task, persistenceManager);
            } else if (businessEntity.TaskEventOwner != null){
                entityContext = GetContextEntity(businessEntity.TaskEventOwner.Task, persistenceManager);
            }

            return entityContext;
        }

        /// <summary>
        /// Resolves the entity named after the application reached through Workflow, WorkflowClass,
        /// Category and Application, each of which must be set. A null task gives null.
        /// </summary>
        public static Entity GetContextEntity(Task task, IPersistenceManager persistenceManager){
            Entity entityContext = null;
            if (task != null){
                var appName = task.Workflow.WorkflowClass.Category.Application.Name;
                entityContext = GetEntity(appName, persistenceManager);
            }
            return entityContext;
        }

        public static Entity GetContextEntity(Workflow workflow, IPersistenceManager persistenceManager){
            Entity entityContext = null;
            if (workflow != null){
                var appName = workflow.WorkflowClass.Category.Application.Name;
                entityContext = GetEntity(appName, persistenceManager);
            }
            return entityContext;
        }

        /// <summary>
        /// Single quotes are doubled so the name stays one SQL literal: a'b is sent as 'a''b'. A
        /// null name is searched as empty. Only the first match is used, and no match gives null.
        /// </summary>
        private static Entity GetEntity(string appName, IPersistenceManager persistenceManager){
            Entity entity = null;

            var coll = persistenceManager.Query<Entity>(string.Format("entName = '{0}'", (appName ?? string.Empty).Replace("'", "''")));
            if (coll.Count > 0){
                entity = coll[0];
            }

            return entity;
        }

        #endregion

        #endregion

        public static string Utf8ToString(byte[] data){
            return data != null ? Encoding.UTF8.GetString(data) : null;
        }

        /// <summary>
        /// In both conversions null maps to null, and UTF8Encoding.GetBytes adds no byte order
        /// mark.
        /// </summary>
        public static byte[] StringToUtf8(string data){
            var encoding = new UTF8Encoding();
            return (data != null) ? encoding.GetBytes(data) : null;
        }

        /// <summary>
        /// Takes the form from the first Render whose idButtonInterface is the interface's Id. A
        /// reusable form is returned as found and leaves contextEntity null. A non-reusable form is
        /// replaced by GetContextFromForm's result, which may be null and is what supplies
        /// contextEntity. With no Render row the method returns null.
        /// </summary>
        public static Form GetFormOwner(InterfaceInstance businessEntity, IPersistenceManager persistenceManager, out Entity contextEntity){
            Form form = null;
            contextEntity = null;

            var whereClause = string.Format("idButtonInterface = {0}", businessEntity.Id);

            var render = persistenceManager.Query<Render>(whereClause);
            if (render != null && render.Count > 0){
                form = render[0].Form;
                if (form.IsReusable == false)
                {
                    form = GetContextFromForm(form, persistenceManager, out contextEntity);

                }
            }

            return form;
        }

        /// <summary>
        /// A reusable form returns null with no context. Otherwise the first Render whose
        /// idDisplayForm is form.Id supplies the returned form, and its Fact's RightEntity supplies
        /// the context when a Fact is set. Without such a row, every RenderExtended whose XML
        /// contains &lt;AddForm&gt; and points at this form sets the context from its Fact. In that
        /// case the last match wins and the returned form stays null.
        /// </summary>
        public static Form GetContextFromForm(Form form, IPersistenceManager persistenceManager, out Entity contextEntity)
        {
            Form newForm = null;
            contextEntity = null;

            if (form.IsReusable == false)
            {
                var whereClause = string.Format("idDisplayForm = {0}", form.Id);

                var render = persistenceManager.Query<Render>(whereClause);
                if (render != null && render.Count > 0)
                {
                    Render renderFirst = render[0];
                    newForm = renderFirst.Form;

                    if (contextEntity == null && renderFirst.Fact != null)
                    {
                        contextEntity = renderFirst.Fact.RightEntity;
                    }
                }
                else
                {
                    var reneders = persistenceManager.Query<RenderExtended>("rdrXML like '%<AddForm>%'");
                    foreach (RenderExtended renderf in reneders)
                    {
                        //Look for data for the render in the xml
                        var renderXmlVo = renderf.Xml.ValueObject;

                        if (renderXmlVo.AddForm.Form.Id == form.Id)
                        {
                            if (renderf.Render.Fact != null)
                            {
                                contextEntity = renderf.Render.Fact.RightEntity;
                            }
                        }
                    }
                }
            }

            return newForm;
        }

        /// <summary>
        /// When both owners are given, the workflow result replaces the task result, even if it is
        /// null. With neither owner the result is null.
        /// </summary>
        public static Entity GetContextEntity(Task taskOwner, Workflow workflowOwner, IPersistenceManager persistenceManager){
            Entity entityContext = null;
            if (taskOwner != null){
                entityContext = GetContextEntity(taskOwner, persistenceManager);
            }

            if (workflowOwner != null){
                entityContext = GetContextEntity(workflowOwner, persistenceManager);
            }

            return entityContext;
        }

        /// <summary>
        /// Each fallback runs only while the entity is still missing, except that a form without a
        /// scope always replaces the entity with its form class's entity. At the end, an unset task
        /// context falls back to the chosen task, and an unset workflow context falls back to that
        /// task's workflow.
        /// </summary>
        public static void GetContexts(InterfaceInstance interfaceInstance, IPersistenceManager persistenceManager, out Entity contextEntity, out Task taskContext, out Workflow workflowContext){
            taskContext = null;
            workflowContext = null;

            // Load contexts
            contextEntity = GetContextEntity(interfaceInstance, persistenceManager);
            var task = interfaceInstance.Task;
            Workflow workflow = null;

            Entity entityForm;
            var form = MappingXmlHelper.GetFormOwner(interfaceInstance, persistenceManager, out entityForm);

            if (contextEntity == null && entityForm != null) {
                contextEntity = entityForm;
            }

            if (form != null){
                // Se durchsucht dieser Button am Formular auf dem ein Scope definiert ist
                if (form.FormClass.IsScopeForm){
                    // This overwrites the interface's own task, so a scope with only a workflow
                    // owner leaves task null.
                    task = form.FormClass.ScopeDefinition.TaskOwner;
                    if (task == null){
                        workflow = form.FormClass.ScopeDefinition.WorkflowOwner;
                    }
                }else{
                    // Se durchsucha dieser Button an einem Formular auf dem ein Fact (render) definiert ist
                    contextEntity = form.FormClass.Entity;
                }
            }

            if (task != null){
                taskContext = task;
            }

            if (workflow != null){
                workflowContext = workflow;
            }


            if (contextEntity == null){
                contextEntity = GetContextEntity(task, workflow, persistenceManager);
            }

            if (contextEntity == null)
            {
                // The catalog search reassigns both out values and can clear contexts found above.
                // The defaults below then restore them from task.
                contextEntity = SearchContextInCatalog(interfaceInstance, persistenceManager, out taskContext, out workflowContext);
            }
            
            if (taskContext == null){
                taskContext = task;
            }

            if (workflowContext == null && task != null){
                workflowContext = task.Workflow;
            }
        }

        /// <summary>
        /// Takes the most recently modified catalog object that references the interface, then that
        /// object's parent. The parent Guid is tried as an entity, task or workflow. If no entity
        /// comes of it, the grandparent is tried for the entity only. A task with the parent's guid
        /// sets the task and its workflow, and a workflow with that guid then overrides the
        /// workflow. If no reference or parent is found, the result is null with both contexts
        /// null.
        /// </summary>
        private static Entity SearchContextInCatalog(InterfaceInstance interfaceInstance, IPersistenceManager persistenceManager, out Task taskContext, out Workflow workflowContext)
        {
            taskContext = null;
            workflowContext = null;
            Entity contextEntity = null;

            // One provider serves every query below, which is why each helper clears its
            // parameters after running.
            var router = Vision.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(persistenceManager.DatabaseConfiguration);

            Guid formContext = GetForm(interfaceInstance, router);

            if(formContext != Guid.Empty)
            {
                Guid parentContext = GetParent(formContext, router);

                if(parentContext != Guid.Empty)
                {
                    contextEntity = GetEntity(parentContext, router, persistenceManager);

                    if(contextEntity == null)
                    {
                        var temp = GetParent(parentContext, router);
                        contextEntity = GetEntity(temp, router, persistenceManager);
                    }

                    //look for the task context
                    var lc = persistenceManager.Query<Task>(string.Format("guidTask = '{0}'", parentContext));
                    if(lc != null && lc.Count > 0)
                    {
                        taskContext = lc[0];
                        workflowContext = taskContext.Workflow;
                    }

                    //look for the workflow context
                    var lc2 = persistenceManager.Query<Workflow>(string.Format("guidWorkflow = '{0}'", parentContext));
                    if(lc2 != null && lc2.Count > 0)
                    {
                        workflowContext = lc2[0];
                    }

                }
            }

            return contextEntity;
        }

        /// <summary>
        /// Rows are ordered by modifiedDate descending, so the first row is the newest reference.
        /// Its guidObjectRef is read through its string form, and Guid.Empty is returned when
        /// nothing references the interface.
        /// </summary>
        private static Guid GetForm(InterfaceInstance interfaceInstance, IDataProvider provider)
        {
            var dataset = new DataSet();
            const string Query = "SELECT guidObjectRef, guidObjectTarget, modifiedDate  \n" +
                                 "FROM BACATALOGREFERENCE R INNER JOIN BABIZAGICATALOG C  ON R.guidObjectRef = C.guidObject   \n" +
                                 "WHERE guidObjectTarget = @guidObjectTarget  \n" +
                                 "order by modifiedDate desc ";

            try
            {
                provider.AddParameter("@guidObjectTarget", EDataType.Guid, 0, interfaceInstance.Guid);
                provider.RunQuery(Query, "REFERENCES", false, dataset);
                provider.ClearParameters();

                Guid form = Guid.Empty;

                if (dataset.Tables["REFERENCES"].Rows.Count > 0)
                {
                    form = new Guid(Convert.ToString(dataset.Tables["REFERENCES"].Rows[0]["guidObjectRef"]));
                }

                return form;
            }
            finally
            {
                // Disposing in finally frees the DataSet whether the query succeeds or throws.
                dataset.Dispose();
            }
        }

        /// <summary>
        /// Tries the Guid first as an entity's own guid, then as a task's and then as a workflow's
        /// application idEntityPV. A result of zero or less moves on to the next lookup. The first
        /// positive id is loaded, and none gives null.
        /// </summary>
        private static Entity GetEntity(Guid parent, IDataProvider provider, IPersistenceManager persistenceManager)
        {
            Entity entity = null;

            int idEntityPv = SearchByFormClass(parent, provider);

            if (idEntityPv <= 0)
            {
                idEntityPv = SearchByTask(parent, provider);
            }

            if (idEntityPv <= 0)
            {
                idEntityPv = SearchByWorkflow(parent, provider);
            }

            if (idEntityPv > 0)
            {
                entity = persistenceManager.Load<Entity>(idEntityPv);
            }

            return entity;
        }

        /// <summary>
        /// Follows the workflow through its class and category to the application's idEntityPV.
        /// </summary>
        private static int SearchByWorkflow(Guid parent, IDataProvider provider)
        {
            const string Query =
            "SELECT idEntityPV FROM WORKFLOW W \n" +
            "INNER JOIN WFCLASS WF ON W.idWFClass =  WF.idWfClass \n" +
            "INNER JOIN CATEGORY C ON WF.idCategory =  C.idCategory \n" +
            "INNER JOIN APPLICATION A ON C.idApplication = A.idApplication \n" +
            "WHERE guidWorkflow = @guidWorkflow \n";

            provider.AddParameter("@guidWorkflow", EDataType.Guid, 0, parent);
            int idEntityPv = Convert.ToInt32(provider.RunQueryScalar(Query));
            provider.ClearParameters();

            return idEntityPv;
        }

        /// <summary>
        /// Follows the task to its workflow and on to the application, as SearchByWorkflow does.
        /// </summary>
        private static int SearchByTask(Guid parent, IDataProvider provider)
        {
            const string Query =
            "SELECT idEntityPV FROM TASK T \n" +
            "INNER JOIN WORKFLOW W ON T.idWorkflow = W.idWorkflow \n" +
            "INNER JOIN WFCLASS WF ON W.idWFClass =  WF.idWfClass \n" +
            "INNER JOIN CATEGORY C ON WF.idCategory =  C.idCategory \n" +
            "INNER JOIN APPLICATION A ON C.idApplication = A.idApplication \n" +
            "WHERE guidTask = @guidTask";

            provider.AddParameter("@guidTask", EDataType.Guid, 0, parent);
            int idEntityPv = Convert.ToInt32(provider.RunQueryScalar(Query));
            provider.ClearParameters();

            return idEntityPv;
        }

        /// <summary>
        /// Looks the Guid up as the entity's own guidEnt and returns its idEnt.
        /// </summary>
        private static int SearchByFormClass(Guid parent, IDataProvider provider)
        {
            const string Query = "SELECT idEnt FROM ENTITY WHERE guidEnt = @guidEnt";
            provider.AddParameter("@guidEnt", EDataType.Guid, 0, parent);
            int idEnt = Convert.ToInt32(provider.RunQueryScalar(Query));
            provider.ClearParameters();

            return idEnt;
        }

        /// <summary>
        /// Returns Guid.Empty when the object is not in the catalog or its parent column is DBNull.
        /// The DBNull check comes first because DBNull converts to an empty string, which new Guid
        /// cannot parse.
        /// </summary>
        private static Guid GetParent(Guid guid, IDataProvider provider)
        {
            var dataset = new DataSet();

            try
            {
                const string Query = "SELECT guidObjectParent FROM BABIZAGICATALOG where guidObject = @guidObject";

                provider.AddParameter("@guidObject", EDataType.Guid, 0, guid);
                provider.RunQuery(Query, "CATALOG", false, dataset);
                provider.ClearParameters();

                Guid parentGuid = Guid.Empty;
                if (dataset.Tables["CATALOG"].Rows.Count > 0 && !Convert.IsDBNull(dataset.Tables["CATALOG"].Rows[0]["guidObjectParent"]))
                {
                    parentGuid = new Guid(Convert.ToString(dataset.Tables["CATALOG"].Rows[0]["guidObjectParent"]));
                }

                return parentGuid;
            }
            finally
            {
                dataset.Dispose();
            }
        }

    }
}
