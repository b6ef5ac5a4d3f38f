/*
 * Describes one row of the Entity metadata table, and the rows tied to it, as an abstract class of
 * mapped properties. Each property names its column through a Column attribute, and CanBeNull =
 * false marks the columns that must hold a value. Single references such as ParentEntity or
 * SourceSystem stand for foreign-key columns and carry ReferenceRelationUsed(true). The List
 * properties are composition parts: rows of other tables that point back through idEnt. No logic
 * is held here, since every member is abstract and a derived type must supply storage for each
 * one.
 */
using System;
using System.Collections.Generic;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Environments;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Systems;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Replication;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities
{
    /// <summary>
    /// The Table attribute binds the class to the Entity table and tags its content as metadata.
    /// Property names often differ from column names (Type maps to entType, DeploymentState to
    /// dplyEnt), so the Column strings, not the property names, must match the schema. Renaming a
    /// property leaves its column unchanged, while editing a string points the property at a
    /// different column. TypeColumn singles out Id, Name and Guid. ParentEntity refers back to this
    /// same table, so entities can form a parent chain, and DisplayAttribute has only a getter.
    /// </summary>
    [Table("Entity", TableContentType.Metadata)]
    public abstract class Entity
    {
        /// <summary>
        /// Mapped column "idEnt"
        /// ALTER TABLE [Entity] ADD CONSTRAINT PK_Entity_idEnt PRIMARY KEY (idEnt);
        /// </summary>
        [Column("idEnt", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int Id { get; set; }

        /// <summary>
        /// Mapped column "entName"
        ///  CREATE TABLE [Entity]( ...
        ///entName nvarchar(100)  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string Name { get; set; }

        /// <summary>
        /// Mapped column "entDisplayName"
        ///  CREATE TABLE [Entity]( ...
        ///entDisplayName nvarchar(510)  NULL , ...
        /// )
        /// </summary>
        [Column("entDisplayName")]
        public abstract string DisplayName { get; set; }

        /// <summary>
        /// Mapped column "entType"
        ///  CREATE TABLE [Entity]( ...
        ///entType int DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entType", CanBeNull = false)]
        public abstract int Type { get; set; }

        /// <summary>
        /// Mapped column "entSrc"
        ///  CREATE TABLE [Entity]( ...
        ///entSrc nvarchar(400)  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entSrc", CanBeNull = false)]
        public abstract string Source { get; set; }

        /// <summary>
        /// Mapped column "entSrcType"
        ///  CREATE TABLE [Entity]( ...
        ///entSrcType int DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entSrcType", CanBeNull = false)]
        public abstract int SourceType { get; set; }

        /// <summary>
        /// Mapped column "entSurrogateKey"
        ///  CREATE TABLE [Entity]( ...
        ///entSurrogateKey nvarchar(60)  NULL  DEFAULT (''), ...
        /// )
        /// </summary>
        [Column("entSurrogateKey")]
        public abstract string SurrogateKey { get; set; }

        /// <summary>
        /// Mapped column "entDisplayAttrib"
        ///  CREATE TABLE [Entity]( ...
        ///entDisplayAttrib int  NULL , ...
        /// )
        /// </summary>
        [Column("entDisplayAttrib")]
        public abstract EntityAttributeVoWrapper DisplayAttribute { get; }

        /// <summary>
        /// Mapped column "guidEnt"
        ///  CREATE TABLE [Entity]( ...
        ///guidEnt uniqueidentifier  NOT NULL  DEFAULT(newid()), ...
        /// )
        /// </summary>
        [Column("guidEnt", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract Guid Guid { get; set; }

        /// <summary>
        /// Mapped column "idParentEnt"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation24 FOREIGN KEY (idParentEnt) REFERENCES Entity(idEnt);
        /// </summary>
        [Column("idParentEnt")]
        [ReferenceRelationUsed(true)]
        public abstract Entity ParentEntity { get; set; }

        /// <summary>
        /// Mapped column "idDisplayForm"
        ///  CREATE TABLE [Entity]( ...
        ///idDisplayForm uniqueidentifier  NULL , ...
        /// )
        /// </summary>
        [Column("idDisplayForm")]
        public abstract Guid IdDisplayForm { get; set; }

        /// <summary>
        /// Mapped column "idEditForm"
        ///  CREATE TABLE [Entity]( ...
        ///idEditForm uniqueidentifier  NULL , ...
        /// )
        /// </summary>
        [Column("idEditForm")]
        public abstract Guid IdEditForm { get; set; }

        /// <summary>
        /// Mapped column "idAddForm"
        ///  CREATE TABLE [Entity]( ...
        ///idAddForm uniqueidentifier  NULL , ...
        /// )
        /// </summary>
        [Column("idAddForm")]
        public abstract Guid IdAddForm { get; set; }

        /// <summary>
        /// Mapped column "AllowDelete"
        ///  CREATE TABLE [Entity]( ...
        ///AllowDelete bit DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("AllowDelete", CanBeNull = false)]
        public abstract bool AllowDelete { get; set; }

        /// <summary>
        /// Mapped column "entSrcCacheTimeOut"
        ///  CREATE TABLE [Entity]( ...
        ///entSrcCacheTimeOut int  NULL , ...
        /// )
        /// </summary>
        [Column("entSrcCacheTimeOut")]
        public abstract int? SourceCacheTimeOut { get; set; }

        /// <summary>
        /// Mapped column "idSrcClass"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation2 FOREIGN KEY (idSrcClass) REFERENCES AssemblyClass(idAssemblyClass);
        /// </summary>
        [Column("idSrcClass")]
        [ReferenceRelationUsed(true)]
        public abstract AssemblyClass SourceClass { get; set; }

        /// <summary>
        /// Mapped column "idSrcAssembly"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation3 FOREIGN KEY (idSrcAssembly) REFERENCES Assembly(idAssembly);
        /// </summary>
        [Column("idSrcAssembly")]
        [ReferenceRelationUsed(true)]
        public abstract Assembly SourceAssembly { get; set; }

        /// <summary>
        /// Mapped column "entDescription"
        ///  CREATE TABLE [Entity]( ...
        ///entDescription nvarchar(510)  NULL , ...
        /// )
        /// </summary>
        [Column("entDescription")]
        public abstract string Description { get; set; }

        /// <summary>
        /// Mapped column "entAdministrable"
        ///  CREATE TABLE [Entity]( ...
        ///entAdministrable bit DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entAdministrable", CanBeNull = false)]
        public abstract bool IsAdministrable { get; set; }

        /// <summary>
        /// Mapped column "entSrcSystem"
        ///  CREATE TABLE [Entity]( ...
        ///entSrcSystem nvarchar(250)  NULL , ...
        /// )
        /// </summary>
        [Column("entSrcSystem")]
        public abstract string SourceSystemName { get; set; }

        /// <summary>
        /// Mapped column "entContentType"
        ///  CREATE TABLE [Entity]( ...
        ///entContentType int DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entContentType", CanBeNull = false)]
        public abstract int ContentType { get; set; }

        /// <summary>
        /// Mapped column "entExtSrc"
        ///  CREATE TABLE [Entity]( ...
        ///entExtSrc nvarchar(400)  NULL , ...
        /// )
        /// </summary>
        [Column("entExtSrc")]
        public abstract string ExtendedSource { get; set; }

        /// <summary>
        /// Mapped column "entSrcGlobalTimeOut"
        ///  CREATE TABLE [Entity]( ...
        ///entSrcGlobalTimeOut int  NULL , ...
        /// )
        /// </summary>
        [Column("entSrcGlobalTimeOut")]
        public abstract int? SourceGlobalTimeOut { get; set; }

        /// <summary>
        /// Mapped column "entLogged"
        ///  CREATE TABLE [Entity]( ...
        ///entLogged int DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entLogged", CanBeNull = false)]
        public abstract int Logged { get; set; }

        /// <summary>
        /// Mapped column "idSrcSystem"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation18 FOREIGN KEY (idSrcSystem) REFERENCES PrireNorSystem(idPrireNorSystem);
        /// </summary>
        [Column("idSrcSystem")]
        [ReferenceRelationUsed(true)]
        public abstract PrireNorSystem SourceSystem { get; set; }

        /// <summary>
        /// Mapped column "entReplicated"
        ///  CREATE TABLE [Entity]( ...
        ///entReplicated bit DEFAULT ((0))  NOT NULL , ...
        /// )
        /// </summary>
        [Column("entReplicated", CanBeNull = false)]
        public abstract bool IsReplicated { get; set; }

        /// <summary>
        /// Mapped column "idSrcReplication"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation_idSrcReplication FOREIGN KEY (idSrcReplication) REFERENCES ReplicationConfiguration(idReplicationConfig);
        /// </summary>
        [Column("idSrcReplication")]
        [ReferenceRelationUsed(true)]
        public abstract ReplicationConfiguration SourceReplication { get; set; }

        /// <summary>
        /// Mapped column "dplyEnt"
        ///  CREATE TABLE [Entity]( ...
        ///dplyEnt int DEFAULT ((0))  NOT NULL  DEFAULT (0), ...
        /// )
        /// </summary>
        [Column("dplyEnt", CanBeNull = false)]
        public abstract int DeploymentState { get; set; }

        /// <summary>
        /// Mapped column "idSrcProvider"
        ///  ALTER TABLE [Entity] ADD CONSTRAINT Relation_33 FOREIGN KEY (idSrcProvider) REFERENCES Provider(idSrcProvider);
        /// </summary>
        [Column("idSrcProvider")]
        [ReferenceRelationUsed(true)]
        public abstract Provider SourceProvider { get; set; }

        /// <summary>
        /// Mapped column "formsVersion"
        ///  CREATE TABLE [Entity]( ...
        ///formsVersion int DEFAULT ((0))  NULL , ...
        /// )
        /// </summary>
        [Column("formsVersion")]
        public abstract int FormsVersion { get; set; }

        /// <summary>
        /// Mapped column "idAttrib"
        ///  ALTER TABLE [EntityBizKey] ADD CONSTRAINT Relation_37 FOREIGN KEY (idAttrib) REFERENCES Attribute(idAttrib);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<Attribute> AttributeList { get; set; }

        /// <summary>
        /// Mapped column "idAttrib"
        ///  ALTER TABLE [EntityKey] ADD CONSTRAINT Relation_68 FOREIGN KEY (idAttrib) REFERENCES Attribute(idAttrib);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityExtendedEnvParameterFlag> EntityExtendedEnvParameterFlagList { get; set; }

        /// <summary>
        /// Mapped column "idEnvParamEntityEx"
        ///  ALTER TABLE [BAEnvParamValueEntityEx] ADD CONSTRAINT rel2161 FOREIGN KEY (idEnvParamEntityEx) REFERENCES BAEnvParamEntityEx(idEnvParamEntityEx);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityExtendedEnvParameterValue> EntityExtendedEnvParameterValueList { get; set; }

        /// <summary>
        /// Mapped column "idAttrib"
        ///  ALTER TABLE [EntityBizKey] ADD CONSTRAINT Relation_37 FOREIGN KEY (idAttrib) REFERENCES Attribute(idAttrib);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityBusinessKey> EntityBusinessKeyList { get; set; }

        /// <summary>
        /// Mapped column "idEnt"
        ///  ALTER TABLE [EntityEx] ADD CONSTRAINT Relation_14 FOREIGN KEY (idEnt) REFERENCES Entity(idEnt);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityExtended> EntityExtendedList { get; set; }

        /// <summary>
        /// Mapped column "idAttrib"
        ///  ALTER TABLE [EntityKey] ADD CONSTRAINT Relation_68 FOREIGN KEY (idAttrib) REFERENCES Attribute(idAttrib);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityKey> EntityKeyList { get; set; }

        /// <summary>
        /// Mapped column "idEnt"
        ///  ALTER TABLE [ERDiagram] ADD CONSTRAINT Relation_32 FOREIGN KEY (idEnt) REFERENCES Entity(idEnt);
        /// </summary>
        [CompositionMultipleRelationParts(true, "idEnt")]
        public abstract List<EntityRelationDiagram> EntityRelationDiagramList { get; set; }
    }
}
