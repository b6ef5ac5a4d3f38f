using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Interfaces.Templates.Model;
using Prirenor.Metadata.Entities;
using Form = Prirenor.Metadata.Forms.Form;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.BL.EntityTemplates
{
    /// <summary>
    /// The entity templates of the metadata catalog: a template is a catalog object of type Template
    /// (OData ones of type ODataTemplate) under its entity, whose content is a form of type
    /// "template" (031 renders it) with the time of its last change (035's EntityTemplateExpression
    /// reads it). Its XPaths are those of its layout controls, each of the element kind its render
    /// type names. An entity without a template of its own gets its default template: its display
    /// attribute (or else its first attribute) as text. The catalog ties templates to nothing but
    /// their entity, so the user, template type and process flags the callers pass choose nothing.
    /// </summary>
    public class Templates : ITemplates
    {
        /// <summary>The layout render types (030's RenderType names) and the element kinds they show.</summary>
        private static readonly Dictionary<string, EElementType> ElementTypes = new Dictionary<string, EElementType>(StringComparer.OrdinalIgnoreCase)
        {
            { "layoutText", EElementType.Text }, { "layoutLabel", EElementType.Label }, { "layoutImage", EElementType.Image },
            { "layoutLink", EElementType.Link }, { "layoutplaceholder", EElementType.Placeholder }, { "layoutDateTime", EElementType.Datetime },
            { "layoutMoney", EElementType.Money }, { "layoutNumber", EElementType.Number }, { "layoutBoolean", EElementType.Boolean },
            { "layoutUpload", EElementType.Upload }, { "entitytemplate", EElementType.Entity }
        };

        private readonly ICatalogQLClientServices _catalog;
        private readonly IMetadataSerializer _serializer;
        private readonly IMetadataManager _metadataManager;

        public Templates(ICatalogQLClientServices catalog, IMetadataSerializer serializer, IMetadataManager metadataManager)
        {
            _catalog = catalog;
            _serializer = serializer;
            _metadataManager = metadataManager;
        }

        public Form GetTemplate(Guid templateGuid)
        {
            CatalogObject template = _catalog.Load(Objects.Template, templateGuid);
            return template == null ? null : _serializer.Deserialize<Form>(template);
        }

        public Form GetEntityTemplate(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType, bool showInProcesses)
        {
            return EntityTemplates(entityGuid, Objects.Template).FirstOrDefault()
                ?? GetEntityDefaultTemplate(entityGuid, isProcessData, idUser, templateType, showInProcesses);
        }

        public Form GetEntityDefaultTemplate(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType, bool showInProcesses)
        {
            JArray elements = new JArray();
            foreach (TemplateXPath xpath in GetEntityDefaultTemplateXPaths(entityGuid, isProcessData))
            {
                elements.Add(new JObject { { "type", "layoutText" }, { "guid", Guid.NewGuid().ToString() }, { "properties", new JObject { { "xpath", new JObject { { "xpath", xpath.XPath } } } } } });
            }
            return new Form { ParentId = entityGuid, Json = new JObject { { "type", "template" }, { "properties", new JObject() }, { "elements", elements } }.ToString() };
        }

        public List<TemplateXPath> GetTemplateXPaths(Guid templateGuid)
        {
            return XPaths(GetTemplate(templateGuid));
        }

        public List<TemplateXPath> GetEntityDefaultTemplateXPaths(Guid entityGuid, bool isProcessData)
        {
            var entity = _metadataManager.GetById<Prirenor.Metadata.Entities.Entity>(entityGuid);
            string name = entity != null && entity.DisplayAttribute.HasValue
                ? _metadataManager.GetById<Attrib>(entity.DisplayAttribute.Value)?.CatalogName
                : _metadataManager.GetByParentId<Attrib>(entityGuid).OrderBy(a => a.Order).FirstOrDefault()?.CatalogName;
            return string.IsNullOrEmpty(name) ? new List<TemplateXPath>() : new List<TemplateXPath> { new TemplateXPath(name, EElementType.Text) };
        }

        public ProcessEntityTemplateXPath GetProcessEntityTemplateXPaths(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType)
        {
            return EntityTemplateXPaths(entityGuid, Objects.Template, isProcessData);
        }

        public ProcessEntityTemplateXPath GetProcessEntityOdataTemplateXPaths(Guid entityGuid, bool isOData)
        {
            return EntityTemplateXPaths(entityGuid, Objects.ODataTemplate, false);
        }

        /// <summary>The entity's own template of that type with its XPaths, change time and guid; else its default template.</summary>
        private ProcessEntityTemplateXPath EntityTemplateXPaths(Guid entityGuid, Objects type, bool isProcessData)
        {
            CatalogObject stored = _catalog.LoadByParent(type, entityGuid).FirstOrDefault();
            if (stored == null)
            {
                return new ProcessEntityTemplateXPath(true, GetEntityDefaultTemplateXPaths(entityGuid, isProcessData), 0, null);
            }
            Form template = _serializer.Deserialize<Form>(stored);
            DateTime? modified = type == Objects.Template ? _serializer.Deserialize<Template>(stored).ModifiedDate : null;
            int timestamp = modified.HasValue ? (int)(modified.Value - new DateTime(1970, 1, 1)).TotalSeconds : 0;
            return new ProcessEntityTemplateXPath(false, XPaths(template), timestamp, template.Id);
        }

        private IEnumerable<Form> EntityTemplates(Guid entityGuid, Objects type)
        {
            return _catalog.LoadByParent(type, entityGuid).Select(_serializer.Deserialize<Form>);
        }

        /// <summary>The XPaths of the form's layout controls, nested ones included, each once, in the form's order.</summary>
        internal static List<TemplateXPath> XPaths(Form template)
        {
            List<TemplateXPath> xpaths = new List<TemplateXPath>();
            if (template != null && !string.IsNullOrEmpty(template.Json))
            {
                AddXPaths(JObject.Parse(template.Json)["elements"] as JArray, xpaths);
            }
            return xpaths;
        }

        private static void AddXPaths(JArray elements, List<TemplateXPath> xpaths)
        {
            foreach (JObject element in (elements ?? new JArray()).OfType<JObject>())
            {
                EElementType elementType;
                string xpath = XPathOf(element["properties"]?["xpath"]);
                if (ElementTypes.TryGetValue((string)element["type"] ?? string.Empty, out elementType) && !string.IsNullOrEmpty(xpath) && !xpaths.Any(x => x.XPath == xpath))
                {
                    xpaths.Add(new TemplateXPath(xpath, elementType));
                }
                AddXPaths(element["elements"] as JArray, xpaths);
            }
        }

        /// <summary>An xpath property as the forms hold it: the text, {"xpath": text} or {"baxpath": {"xpath": text}}.</summary>
        private static string XPathOf(JToken value)
        {
            JObject holder = value as JObject;
            if (holder == null)
            {
                return value?.Type == JTokenType.String ? (string)value : null;
            }
            return XPathOf(holder["baxpath"] ?? holder["xpath"]);
        }
    }
}
