/*
 * Holds one entity row read for migration. It carries names, source settings, form references, the
 * parent and base entity, caching timeouts and key lists. The optional links are nullable GUIDs.
 * No mapper for this type is shown here.
 */
using System;
using System.Collections.Generic;
namespace Prirenor.Metadata.Adapter.Migrator.Entities.Relational
{
    public class EntityRelational : IMigratorObject
    {
        public bool? IsSystem { get; set; }
        public string Entdisplayattrib { get; set; }
        public string Entname { get; set; }
        public Guid Guident { get; set; }
        public short DplyEnt { get; set; }
        
        public int EntcontentType { get;  set; }
        public int Enttype { get;  set; }
        public int Entsrctype { get;  set; }
        public string Entsrc { get;  set; }
        public string Entsurrogatekey { get;  set; }
        public string Entdescription { get;  set; }
        public string Entdisplayname { get;  set; }
        public bool Entlogged { get;  set; }
        public string Pkname { get;  set; }
        public Guid? Displayattribute { get;  set; }
        public bool? Entadministrable { get;  set; }
        public Guid? GuidParentEntity { get;  set; }
        public int Formsversion { get;  set; }
        public Guid? IdAddForm { get;  set; }
        public Guid? IdEditForm { get; set; }
        public Guid? IdDisplayForm { get; set; }
        public Guid? Extendsfrom { get;  set; }
        public string Creationmodetype { get;  set; }
        public Guid? Creationmodevalue { get;  set; }
        /// <summary>
        /// Neither key list is initialized by this class, so BussinessKeys and EntityKeys stay null
        /// until a caller assigns them. Code that reads them must check for null.
        /// </summary>
        public IList<Guid?> BussinessKeys { get; set; }
        public int? EntSrcCacheTimeOut { get; set; }
        public Guid? GuidClass { get; set; }
        public string EntExtSrc { get; set; }
        public int? EntSrcGlobalTimeOut { get; set; }
        public Guid? GuidReplication { get; set; }
        public Guid? GuidProvider { get; set; }
        public string EntEKSrc { get; set; }
        public string EntXML { get; set; }
        public List<Guid?> EntityKeys { get; set; }
        /// <summary>
        /// Deploy-on-parent state is stored per row here, while the mappers set DeployOnParent to
        /// false on the objects they build.
        /// </summary>
        public bool DeployOnParentState { get; set; }
        public bool Deleted { get; set; }
    }
}
