/*
 * Defines a fixed set of 55 localization metadata descriptors, each pairing a numeric id and a
 * resource name with a PrireNorTable, a metadata name such as DisplayName or HelpText, and a
 * LocalizationResourceMetadataDefinition value. The constructor is private, so the static readonly
 * fields are the only instances, built during type initialization in declaration order. The
 * Constants property indexes those same objects by Id in a dictionary that is filled once, on
 * first read, under a lock. The Id, FieldName, IdPrirenorTable and NameMetadata getters carry
 * Column attributes naming columns of table LgMetadata, while Type carries none.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.SchemaDictionary.Constant;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Constant
{
    /// <summary>
    /// Localizated Metadata Information
    /// </summary>
    [Table("LgMetadata", TableContentType.Metadata)]
    public class LocalizationResourceMetadata
    {
        /// <summary>
        /// Cache behind Constants. It stays null until the first read of that property fills it and
        /// is never reset, so later reads return the same dictionary instance.
        /// </summary>
        static CDictionary<int, LocalizationResourceMetadata> _constants;
        /// <summary>
        /// Private static lock object for the lazy fill of _constants. Because it is private, no
        /// outside code can take the same lock and hold up the getter.
        /// </summary>
        static readonly object _constantsSyncRoot = new object();

        /// <summary>
        /// Numeric key of the descriptor, exposed through Id and used as the key in Constants, so
        /// it has to be unique among the static fields, which use 1 through 55.
        /// </summary>
        int _id;

        /// <summary>
        /// Resource name passed as the constructor's Name argument and exposed through FieldName.
        /// In every shown field it equals the field's own identifier, e.g. "AppDisplayName".
        /// </summary>
        string _Name;

        /// <summary>
        /// Table the descriptor refers to. Several descriptors share one table; RENDER, for
        /// instance, is used by ids 20, 21, 22, 44, 45, 46, 47, 54 and 55.
        /// </summary>
        PrireNorTable _IdPrirenorTable;

        /// <summary>
        /// Metadata name within that table, such as "DisplayName", "Description" or "HelpText", or,
        /// for the RENDER button and grid entries, "ButtonCaption", "EditCaptionGrid",
        /// "AddCaptionGrid" and "DeleteCaptionGrid".
        /// </summary>
        string _NameMetadata;

        // Resource name - Metadata type
        LocalizationResourceMetadataDefinition _type;

        /// <summary>
        /// Private, so instances come only from the static fields below. It copies its five
        /// arguments into fields without any checks, so a null string is stored as given and
        /// nothing here detects a repeated Id.
        /// </summary>
        private LocalizationResourceMetadata(int Id, string Name, PrireNorTable IdPrirenorTable, string NameMetadata, LocalizationResourceMetadataDefinition type)
        {
            _id = Id;
            _Name = Name;
            _IdPrirenorTable = IdPrirenorTable;
            _NameMetadata = NameMetadata;
            _type = type;
        }

        #region Static constants
        
        /// <summary>
        /// Returns the descriptors keyed by Id and builds the dictionary the first time it is read.
        /// The lock is taken on every read, not only the first. A descriptor declared as a static
        /// field but not added here still exists, yet a lookup by its id in this dictionary will
        /// not find it.
        /// </summary>
        public static CDictionary<int, LocalizationResourceMetadata> Constants
        {
            get
            {
                // Lazy intialización, under a lock, so a second thread waits for the filled
                // dictionary.
                lock (_constantsSyncRoot)
                {
                // The null check sits inside the lock, so only the first caller builds the
                // dictionary; every later caller finds it set and skips the block.
                if (_constants == null)
                {
                    // Each Add below reads a static readonly field. The getter can only run after
                    // type initialization has finished, so every field already holds its
                    // constructed instance rather than null.
                    _constants = new CDictionary<int, LocalizationResourceMetadata>();
                    // Keys come from each descriptor's own Id rather than being written out, so
                    // key and value always agree. For example, this entry maps 1 to
                    // AppDisplayName, and Constants[44] later yields ButtonTitle with table RENDER
                    // and metadata "ButtonCaption".
                    _constants.Add(AppDisplayName.Id, AppDisplayName);
                    _constants.Add(AppDescription.Id, AppDescription);
                    _constants.Add(AreaDisplayName.Id, AreaDisplayName);
                    _constants.Add(AttribDisplayName.Id, AttribDisplayName);
                    _constants.Add(AttribDescription.Id, AttribDescription);
                    _constants.Add(AttribHelpText.Id, AttribHelpText);
                    _constants.Add(PolicyDisplayName.Id, PolicyDisplayName);
                    _constants.Add(PolicyDescription.Id, PolicyDescription);
                    _constants.Add(UserGroupDescription.Id, UserGroupDescription);
                    _constants.Add(UserGroupDisplayName.Id, UserGroupDisplayName);
                    _constants.Add(CatDisplayName.Id, CatDisplayName);
                    _constants.Add(CatDescription.Id, CatDescription);
                    _constants.Add(CatHelpText.Id, CatHelpText);
                    _constants.Add(EntDisplayName.Id, EntDisplayName);
                    _constants.Add(EntDescription.Id, EntDescription);
                    _constants.Add(FactDisplayName.Id, FactDisplayName);
                    _constants.Add(LocDisplayName.Id, LocDisplayName);
                    _constants.Add(PosDisplayName.Id, PosDisplayName);
                    _constants.Add(QfDisplayName.Id, QfDisplayName);
                    _constants.Add(RdrDisplayName.Id, RdrDisplayName);
                    _constants.Add(RdrDescription.Id, RdrDescription);
                    _constants.Add(RdrHelpText.Id, RdrHelpText);
                    _constants.Add(RdrGrpDisplayName.Id, RdrGrpDisplayName);
                    _constants.Add(RdrTabDisplayName.Id, RdrTabDisplayName);
                    _constants.Add(TskDisplayName.Id, TskDisplayName);
                    _constants.Add(TskDescription.Id, TskDescription);
                    _constants.Add(TskHelpText.Id, TskHelpText);
                    _constants.Add(UserPropertyDisplayName.Id, UserPropertyDisplayName);
                    _constants.Add(WfClsDisplayName.Id, WfClsDisplayName);
                    _constants.Add(WfClsHelpText.Id, WfClsHelpText);
                    _constants.Add(SidDisplayName.Id, SidDisplayName);
                    _constants.Add(SidDescription.Id, SidDescription);
                    _constants.Add(SidHelpText.Id, SidHelpText);
                    _constants.Add(PolicyItemDisplayName.Id, PolicyItemDisplayName);
                    _constants.Add(PolicyItemDescription.Id, PolicyItemDescription);
                    _constants.Add(VContextDisplayName.Id, VContextDisplayName);
                    _constants.Add(VcontextDescription.Id, VcontextDescription);
                    _constants.Add(DefinitionDisplayName.Id, DefinitionDisplayName);
                    _constants.Add(DefinitionDescription.Id, DefinitionDescription);
                    _constants.Add(CustResultColumnDisplayName.Id, CustResultColumnDisplayName);
                    _constants.Add(RoleDisplayName.Id, RoleDisplayName);
                    _constants.Add(SkillDisplayName.Id, SkillDisplayName);
                    _constants.Add(RdrValMessage.Id, RdrValMessage);
                    _constants.Add(ButtonTitle.Id, ButtonTitle);
                    _constants.Add(JGEditLabel.Id, JGEditLabel);
                    _constants.Add(JGAddLabel.Id, JGAddLabel);
                    _constants.Add(JGDeleteLabel.Id, JGDeleteLabel);
                    _constants.Add(PhaseDisplayName.Id, PhaseDisplayName);
                    _constants.Add(PhaseDescription.Id, PhaseDescription);
                    _constants.Add(PhaseHelpText.Id, PhaseHelpText);
                    _constants.Add(FaDisplayName.Id, FaDisplayName);
                    _constants.Add(FaDescription.Id, FaDescription);
                    _constants.Add(TrDisplayName.Id, TrDisplayName);
                    _constants.Add(LeftLabel.Id, LeftLabel);
                    _constants.Add(RightLabel.Id, RightLabel);
                }
                }
                // Read outside the lock. This is sound because the field is written only once,
                // inside the lock, and is never set back to null.
                return _constants;
            }
        }

        /// <summary>
        /// Ids run from 1 to 55 in declaration order with no gaps. A new descriptor needs the next
        /// unused id, its own LocalizationResourceMetadataDefinition value and an Add line in
        /// Constants.
        /// </summary>
        public static readonly LocalizationResourceMetadata AppDisplayName = new LocalizationResourceMetadata(1, "AppDisplayName", PrireNorTable.APPLICATION, "DisplayName", LocalizationResourceMetadataDefinition.AppDisplayName);

        public static readonly LocalizationResourceMetadata AppDescription = new LocalizationResourceMetadata(2, "AppDescription", PrireNorTable.APPLICATION, "Description", LocalizationResourceMetadataDefinition.AppDescription);

        public static readonly LocalizationResourceMetadata AreaDisplayName = new LocalizationResourceMetadata(3, "AreaDisplayName", PrireNorTable.AREA, "DisplayName", LocalizationResourceMetadataDefinition.AreaDisplayName);

        public static readonly LocalizationResourceMetadata AttribDisplayName = new LocalizationResourceMetadata(4, "AttribDisplayName", PrireNorTable.ATTRIB, "DisplayName", LocalizationResourceMetadataDefinition.AttribDisplayName);

        public static readonly LocalizationResourceMetadata AttribDescription = new LocalizationResourceMetadata(5, "AttribDescription", PrireNorTable.ATTRIB, "Description", LocalizationResourceMetadataDefinition.AttribDescription);

        public static readonly LocalizationResourceMetadata AttribHelpText = new LocalizationResourceMetadata(6, "AttribHelpText", PrireNorTable.ATTRIB, "HelpText", LocalizationResourceMetadataDefinition.AttribHelpText);

        public static readonly LocalizationResourceMetadata PolicyDisplayName = new LocalizationResourceMetadata(7, "PolicyDisplayName", PrireNorTable.BAPOLICY, "DisplayName", LocalizationResourceMetadataDefinition.PolicyDisplayName);

        public static readonly LocalizationResourceMetadata PolicyDescription = new LocalizationResourceMetadata(8, "PolicyDescription", PrireNorTable.BAPOLICY, "Description", LocalizationResourceMetadataDefinition.PolicyDescription);

        /// <summary>
        /// UserGroupDescription takes 9 and UserGroupDisplayName takes 10, the reverse of the
        /// DisplayName-before-Description order used for the other tables; ids follow declaration
        /// order, not that pattern.
        /// </summary>
        public static readonly LocalizationResourceMetadata UserGroupDescription = new LocalizationResourceMetadata(9, "UserGroupDescription", PrireNorTable.BAUSERGROUP, "Description", LocalizationResourceMetadataDefinition.UserGroupDescription);

        public static readonly LocalizationResourceMetadata UserGroupDisplayName = new LocalizationResourceMetadata(10, "UserGroupDisplayName", PrireNorTable.BAUSERGROUP, "DisplayName", LocalizationResourceMetadataDefinition.UserGroupDisplayName);

        public static readonly LocalizationResourceMetadata CatDisplayName = new LocalizationResourceMetadata(11, "CatDisplayName", PrireNorTable.CATEGORY, "DisplayName", LocalizationResourceMetadataDefinition.CatDisplayName);

        public static readonly LocalizationResourceMetadata CatDescription = new LocalizationResourceMetadata(12, "CatDescription", PrireNorTable.CATEGORY, "Description", LocalizationResourceMetadataDefinition.CatDescription);

        public static readonly LocalizationResourceMetadata CatHelpText = new LocalizationResourceMetadata(13, "CatHelpText", PrireNorTable.CATEGORY, "HelpText", LocalizationResourceMetadataDefinition.CatHelpText);

        public static readonly LocalizationResourceMetadata EntDisplayName = new LocalizationResourceMetadata(14, "EntDisplayName", PrireNorTable.ENTITY, "DisplayName", LocalizationResourceMetadataDefinition.EntDisplayName);

        public static readonly LocalizationResourceMetadata EntDescription = new LocalizationResourceMetadata(15, "EntDescription", PrireNorTable.ENTITY, "Description", LocalizationResourceMetadataDefinition.EntDescription);

        public static readonly LocalizationResourceMetadata FactDisplayName = new LocalizationResourceMetadata(16, "FactDisplayName", PrireNorTable.FACT, "DisplayName", LocalizationResourceMetadataDefinition.FactDisplayName);

        public static readonly LocalizationResourceMetadata LocDisplayName = new LocalizationResourceMetadata(17, "LocDisplayName", PrireNorTable.LOCATION, "DisplayName", LocalizationResourceMetadataDefinition.LocDisplayName);

        public static readonly LocalizationResourceMetadata PosDisplayName = new LocalizationResourceMetadata(18, "PosDisplayName", PrireNorTable.ORGPOSITION, "DisplayName", LocalizationResourceMetadataDefinition.PosDisplayName);

        public static readonly LocalizationResourceMetadata QfDisplayName = new LocalizationResourceMetadata(19, "QfDisplayName", PrireNorTable.QUERYFORM, "DisplayName", LocalizationResourceMetadataDefinition.QfDisplayName);

        public static readonly LocalizationResourceMetadata RdrDisplayName = new LocalizationResourceMetadata(20, "RdrDisplayName", PrireNorTable.RENDER, "DisplayName", LocalizationResourceMetadataDefinition.RdrDisplayName);

        public static readonly LocalizationResourceMetadata RdrDescription = new LocalizationResourceMetadata(21, "RdrDescription", PrireNorTable.RENDER, "Description", LocalizationResourceMetadataDefinition.RdrDescription);

        public static readonly LocalizationResourceMetadata RdrHelpText = new LocalizationResourceMetadata(22, "RdrHelpText", PrireNorTable.RENDER, "HelpText", LocalizationResourceMetadataDefinition.RdrHelpText);

        public static readonly LocalizationResourceMetadata RdrGrpDisplayName = new LocalizationResourceMetadata(23, "RdrGrpDisplayName", PrireNorTable.RENDERGROUP, "DisplayName", LocalizationResourceMetadataDefinition.RdrGrpDisplayName);

        public static readonly LocalizationResourceMetadata RdrTabDisplayName = new LocalizationResourceMetadata(24, "RdrTabDisplayName", PrireNorTable.RENDERTAB, "DisplayName", LocalizationResourceMetadataDefinition.RdrTabDisplayName);

        public static readonly LocalizationResourceMetadata TskDisplayName = new LocalizationResourceMetadata(25, "TskDisplayName", PrireNorTable.TASK, "DisplayName", LocalizationResourceMetadataDefinition.TskDisplayName);

        public static readonly LocalizationResourceMetadata TskDescription = new LocalizationResourceMetadata(26, "TskDescription", PrireNorTable.TASK, "Description", LocalizationResourceMetadataDefinition.TskDescription);

        public static readonly LocalizationResourceMetadata TskHelpText = new LocalizationResourceMetadata(27, "TskHelpText", PrireNorTable.TASK, "HelpText", LocalizationResourceMetadataDefinition.TskHelpText);

        public static readonly LocalizationResourceMetadata UserPropertyDisplayName = new LocalizationResourceMetadata(28, "UserPropertyDisplayName", PrireNorTable.USERPROPERTY, "DisplayName", LocalizationResourceMetadataDefinition.UserPropertyDisplayName);

        public static readonly LocalizationResourceMetadata WfClsDisplayName = new LocalizationResourceMetadata(29, "WfClsDisplayName", PrireNorTable.WFCLASS, "DisplayName", LocalizationResourceMetadataDefinition.WfClsDisplayName);

        public static readonly LocalizationResourceMetadata WfClsHelpText = new LocalizationResourceMetadata(30, "WfClsHelpText", PrireNorTable.WFCLASS, "HelpText", LocalizationResourceMetadataDefinition.WfClsHelpText);

        /// <summary>
        /// The Sid descriptors (31 to 33) point at BASCOPEITEMDEF, so the prefix of a resource name
        /// does not always repeat the table name.
        /// </summary>
        public static readonly LocalizationResourceMetadata SidDisplayName = new LocalizationResourceMetadata(31, "SidDisplayName", PrireNorTable.BASCOPEITEMDEF, "DisplayName", LocalizationResourceMetadataDefinition.SidDisplayName);

        public static readonly LocalizationResourceMetadata SidDescription = new LocalizationResourceMetadata(32, "SidDescription", PrireNorTable.BASCOPEITEMDEF, "Description", LocalizationResourceMetadataDefinition.SidDescription);

        public static readonly LocalizationResourceMetadata SidHelpText = new LocalizationResourceMetadata(33, "SidHelpText", PrireNorTable.BASCOPEITEMDEF, "HelpText", LocalizationResourceMetadataDefinition.SidHelpText);

        public static readonly LocalizationResourceMetadata PolicyItemDisplayName = new LocalizationResourceMetadata(34, "PolicyItemDisplayName", PrireNorTable.BAPOLICYITEM, "DisplayName", LocalizationResourceMetadataDefinition.PolicyItemDisplayName);

        public static readonly LocalizationResourceMetadata PolicyItemDescription = new LocalizationResourceMetadata(35, "PolicyItemDescription", PrireNorTable.BAPOLICYITEM, "Description", LocalizationResourceMetadataDefinition.PolicyItemDescription);

        public static readonly LocalizationResourceMetadata VContextDisplayName = new LocalizationResourceMetadata(36, "VContextDisplayName", PrireNorTable.BAVCONTEXT, "DisplayName", LocalizationResourceMetadataDefinition.VContextDisplayName);

        public static readonly LocalizationResourceMetadata VcontextDescription = new LocalizationResourceMetadata(37, "VcontextDescription", PrireNorTable.BAVCONTEXT, "Description", LocalizationResourceMetadataDefinition.VcontextDescription);

        public static readonly LocalizationResourceMetadata DefinitionDisplayName = new LocalizationResourceMetadata(38, "DefinitionDisplayName", PrireNorTable.BADEFINITION, "DisplayName", LocalizationResourceMetadataDefinition.DefinitionDisplayName);

        public static readonly LocalizationResourceMetadata DefinitionDescription = new LocalizationResourceMetadata(39, "DefinitionDescription", PrireNorTable.BADEFINITION, "Description", LocalizationResourceMetadataDefinition.DefinitionDescription);

        public static readonly LocalizationResourceMetadata CustResultColumnDisplayName = new LocalizationResourceMetadata(40, "CustResultColumnDisplayName", PrireNorTable.CUSTOMIZEDRESULTCOLUMN, "DisplayName", LocalizationResourceMetadataDefinition.CustResultColumnDisplayName);

        public static readonly LocalizationResourceMetadata RoleDisplayName = new LocalizationResourceMetadata(41, "RoleDisplayName", PrireNorTable.ROLE, "DisplayName", LocalizationResourceMetadataDefinition.RoleDisplayName);
        
        public static readonly LocalizationResourceMetadata SkillDisplayName = new LocalizationResourceMetadata(42, "SkillDisplayName", PrireNorTable.SKILL, "DisplayName", LocalizationResourceMetadataDefinition.SkillDisplayName);

        /// <summary>
        /// Uses table RENDERVALIDATION with metadata name "DisplayName", although the resource name
        /// ends in ValMessage, so a resource name does not predict its metadata name.
        /// </summary>
        public static readonly LocalizationResourceMetadata RdrValMessage = new LocalizationResourceMetadata(43, "RdrValMessage", PrireNorTable.RENDERVALIDATION, "DisplayName", LocalizationResourceMetadataDefinition.RdrValMessage);

        /// <summary>
        /// Ids 44 to 47 share table RENDER with ids 20 to 22 but differ in metadata name, and that
        /// metadata name is what separates a button or grid caption from a render's display name.
        /// </summary>
        public static readonly LocalizationResourceMetadata ButtonTitle = new LocalizationResourceMetadata(44, "ButtonTitle", PrireNorTable.RENDER, "ButtonCaption", LocalizationResourceMetadataDefinition.ButtonTitle);

        public static readonly LocalizationResourceMetadata JGEditLabel = new LocalizationResourceMetadata(45, "JGEditLabel", PrireNorTable.RENDER, "EditCaptionGrid", LocalizationResourceMetadataDefinition.JGEditLabel);

        public static readonly LocalizationResourceMetadata JGAddLabel = new LocalizationResourceMetadata(46, "JGAddLabel", PrireNorTable.RENDER, "AddCaptionGrid", LocalizationResourceMetadataDefinition.JGAddLabel);

        public static readonly LocalizationResourceMetadata JGDeleteLabel = new LocalizationResourceMetadata(47, "JGDeleteLabel", PrireNorTable.RENDER, "DeleteCaptionGrid", LocalizationResourceMetadataDefinition.JGDeleteLabel);

        public static readonly LocalizationResourceMetadata PhaseDisplayName = new LocalizationResourceMetadata(48, "PhaseDisplayName", PrireNorTable.PHASE, "DisplayName", LocalizationResourceMetadataDefinition.PhaseDisplayName);

        public static readonly LocalizationResourceMetadata PhaseDescription = new LocalizationResourceMetadata(49, "PhaseDescription", PrireNorTable.PHASE, "Description", LocalizationResourceMetadataDefinition.PhaseDescription);

        public static readonly LocalizationResourceMetadata PhaseHelpText = new LocalizationResourceMetadata(50, "PhaseHelpText", PrireNorTable.PHASE, "HelpText", LocalizationResourceMetadataDefinition.PhaseHelpText);

        public static readonly LocalizationResourceMetadata FaDisplayName = new LocalizationResourceMetadata(51, "FaDisplayName", PrireNorTable.FUNCTIONALAREA, "DisplayName", LocalizationResourceMetadataDefinition.FaDisplayName);

        public static readonly LocalizationResourceMetadata FaDescription = new LocalizationResourceMetadata(52, "FaDescription", PrireNorTable.FUNCTIONALAREA, "Description", LocalizationResourceMetadataDefinition.FaDescription);

        public static readonly LocalizationResourceMetadata TrDisplayName = new LocalizationResourceMetadata(53, "TrDisplayName", PrireNorTable.TRANSITION, "Description", LocalizationResourceMetadataDefinition.TrDisplayName);

        /// <summary>
        /// LeftLabel and RightLabel have the same table and metadata name as RdrDisplayName
        /// (RENDER, "DisplayName"), so only Id, FieldName and Type tell these three apart; table
        /// and metadata name alone cannot single one out.
        /// </summary>
        public static readonly LocalizationResourceMetadata LeftLabel = new LocalizationResourceMetadata(54, "LeftLabel", PrireNorTable.RENDER, "DisplayName", LocalizationResourceMetadataDefinition.LeftLabel);

        public static readonly LocalizationResourceMetadata RightLabel = new LocalizationResourceMetadata(55, "RightLabel", PrireNorTable.RENDER, "DisplayName", LocalizationResourceMetadataDefinition.RightLabel);

        #endregion
        
        #region Properties

        /// <summary>
        /// Maps to column idLgMetadata and is the key under which Constants stores this descriptor.
        /// </summary>
        [Column("idLgMetadata", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Returns the Name constructor argument, held in _Name, under column fieldName; e.g.
        /// FieldName of CatHelpText is "CatHelpText".
        /// </summary>
        [Column("fieldName", CanBeNull = false)]
        public string FieldName
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Getter-only, like every property here, so a descriptor cannot be changed from outside
        /// after construction.
        /// </summary>
        [Column("idPrirenorTable", CanBeNull = false)]
        public PrireNorTable IdPrirenorTable
        {
            get { return _IdPrirenorTable; }
        }

        /// <summary>
        /// Maps to column nameMetadata. Together with IdPrirenorTable it names what is localized;
        /// e.g. PhaseHelpText gives PHASE and "HelpText".
        /// </summary>
        [Column("nameMetadata", CanBeNull = false)]
        public string NameMetadata
        {
            get { return _NameMetadata; }
        }

        /// <summary>
        /// Unlike the other four properties it has no Column attribute. It returns the
        /// LocalizationResourceMetadataDefinition value given to the constructor.
        /// </summary>
        public LocalizationResourceMetadataDefinition Type
        {
            get
            {
                return _type;
            }
            
        }
        #endregion
    }
}
