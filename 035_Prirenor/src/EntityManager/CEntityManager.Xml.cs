using System;
using System.Data;
using System.Xml;
using PrireNor.EntityManager.DA;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// The XML form of the entity manager that the SOA facade (034) and the rule helpers (075) call.
    /// The entities travel as
    /// &lt;PrireNorWSParam&gt;&lt;Entities&gt;&lt;ENTITYNAME key='k'&gt;&lt;ATTRIBUTE&gt;value&lt;/ATTRIBUTE&gt;...&lt;/ENTITYNAME&gt;&lt;/Entities&gt;&lt;/PrireNorWSParam&gt;;
    /// an element without key is a new instance.
    /// </summary>
    public partial class CEntityManager
    {
        private const string EntitiesXPath = "//Entities/*";
        private const string KeyAttribute = "key";

        /// <summary>The instances named in the request, each as the XML of the given schema, under one Entities element.</summary>
        public static XmlDocument GetEntities(XmlDocument xmlEntitiesInfo, XmlDocument xmlSchema)
        {
            XmlDocument response = new XmlDocument();
            response.XmlResolver = null;
            XmlElement root = response.CreateElement("Entities");
            response.AppendChild(root);
            foreach (XmlElement node in xmlEntitiesInfo.SelectNodes(EntitiesXPath))
            {
                CEntity instance = GetEntity(node.Name, node.GetAttribute(KeyAttribute));
                XmlDocument entityXml = instance.ToXml(null, null, xmlSchema);
                if (entityXml.DocumentElement != null)
                {
                    root.AppendChild(response.ImportNode(entityXml.DocumentElement, true));
                }
            }

            return response;
        }

        /// <summary>The first entity of the request as an instance (stored one when it has a key), its attributes set from the XML; nothing is saved.</summary>
        public static CEntity fromXmlToEntity(XmlDocument xmlEntityInfo)
        {
            XmlElement node = xmlEntityInfo.SelectSingleNode(EntitiesXPath) as XmlElement;
            return node == null ? null : FromXmlNode(node, null);
        }

        /// <summary>Saves every entity of the request (adds those without key, updates the others).</summary>
        public static void SaveEntity(XmlDocument xmlEntityInfo)
        {
            SaveEntitiesFromXml(xmlEntityInfo);
        }

        /// <summary>Saves every entity of the request and answers their keys.</summary>
        public static XmlDocument SaveEntitiesFromXml(XmlDocument xmlEntitiesInfo)
        {
            return SaveEntitiesFromXml(xmlEntitiesInfo, null, -1, -1);
        }

        /// <summary>
        /// Saves every entity of the request and answers their keys. A given key is the key of the
        /// entities that carry none; a user or work item id of -1 leaves the instance's own.
        /// </summary>
        public static XmlDocument SaveEntitiesFromXml(XmlNode xmlEntitiesInfo, object oKey, int iUserId, long idWorkitem)
        {
            XmlDocument response = new XmlDocument();
            response.XmlResolver = null;
            XmlElement root = response.CreateElement("Entities");
            response.AppendChild(root);
            foreach (XmlElement node in xmlEntitiesInfo.SelectNodes(EntitiesXPath))
            {
                CEntity instance = FromXmlNode(node, oKey);
                if (iUserId != -1)
                {
                    instance.IdUser = iUserId;
                }
                if (idWorkitem != -1)
                {
                    instance.IdWorkitem = idWorkitem;
                }

                object key = HasKey(node, oKey) ? instance.SurrogateKeyValue : null;
                if (key == null)
                {
                    key = instance.Add(true);
                }
                else
                {
                    instance.Update();
                }

                XmlElement saved = response.CreateElement(node.Name);
                saved.SetAttribute(KeyAttribute, Convert.ToString(key));
                root.AppendChild(saved);
            }

            return response;
        }

        /// <summary>The xpath log of the case, work item and task (BAXPATHLOG), as XML.</summary>
        public static XmlDocument GetXPathLog(int idCase, long idWorkitem, int idTask, bool bFormLog)
        {
            DataTable log = new CEntityDA().GetXPathLog(idCase, idWorkitem, idTask, bFormLog);
            DataSet data = log.DataSet ?? new DataSet("XPATHLOG");
            if (log.DataSet == null)
            {
                data.Tables.Add(log);
            }

            XmlDocument response = new XmlDocument();
            response.XmlResolver = null;
            response.LoadXml(data.GetXml());
            return response;
        }

        /// <summary>Replicates the entity with that name now.</summary>
        public static void ReplicateEntity(string entityName)
        {
            new CEMReplication(new ReplicationLogServices()).ReplicateEntity(CEntityDA.GetEntityIdByName(entityName));
        }

        /// <summary>Runs every replication now.</summary>
        public static void ReplicateAll()
        {
            new CEMReplication(new ReplicationLogServices()).ReplicateAll();
        }

        /// <summary>
        /// Deletes the entity data a test case's run left: its case (BATESTWFCASE) keeps its data in
        /// the row of the application's entity whose idCase is that case. Answers the rows deleted,
        /// as &lt;Entities&gt;&lt;APPNAME idCase='n'/&gt;&lt;/Entities&gt; (none when the test case has no case).
        /// </summary>
        public static XmlDocument CleanTestData(int idTestCase)
        {
            CEntityDA entityDA = new CEntityDA();
            int idCase = entityDA.getCaseId(idTestCase);
            string appEntity = idCase > 0 ? entityDA.getApplicationEntityName(idCase) : string.Empty;

            XmlDocument response = new XmlDocument();
            response.XmlResolver = null;
            XmlElement root = response.CreateElement("Entities");
            response.AppendChild(root);
            if (appEntity.Length > 0)
            {
                entityDA.CleanTestData(new System.Collections.ArrayList { appEntity + "|idCase|" + idCase });
                XmlElement cleaned = response.CreateElement(appEntity);
                cleaned.SetAttribute("idCase", Convert.ToString(idCase));
                root.AppendChild(cleaned);
            }

            return response;
        }

        private static bool HasKey(XmlElement node, object oKey)
        {
            return node.HasAttribute(KeyAttribute) || (oKey != null && Convert.ToString(oKey).Length > 0);
        }

        private static CEntity FromXmlNode(XmlElement node, object oKey)
        {
            CEntity instance = node.HasAttribute(KeyAttribute) ? GetEntity(node.Name, node.GetAttribute(KeyAttribute))
                : (HasKey(node, oKey) ? GetEntity(node.Name, oKey) : GetEntity(node.Name));
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    instance.Attributes[child.Name].Value = child.InnerText;
                }
            }

            return instance;
        }
    }
}
