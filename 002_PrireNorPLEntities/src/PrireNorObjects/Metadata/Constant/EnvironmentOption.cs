/*
 * Defines a fixed set of environment options as static read-only instances, one per option, and
 * exposes them through a dictionary keyed by each option's Id. The private constructor means the
 * eight static fields at the end are the only instances, and their values can't change after
 * construction because the accessors have no setters. The Constants dictionary is built on its
 * first read from those fields and the same instance is returned afterwards. Each option holds an
 * integer, a string and a date value, plus its EnvironmentOptionDefinition.
 */
using System;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.Commons.Collections;

namespace PrireNor.PL.Entities.PrireNorObjects.Metadata.Constant
{
    /// <summary>
    /// Possible environment options
    /// </summary>
    [Table("BADplEnvOption", TableContentType.Constant)]
    public class EnvironmentOption
    {
        /// <summary>
        /// EnvironmentOption list
        /// </summary>
        private static CDictionary<int, EnvironmentOption> _constants;

        #region Properties

        /// <summary>
        /// Gets the Environment options list
        /// </summary>
        /// <value>The Environment options list.</value>
        public static CDictionary<int, EnvironmentOption> Constants
        {
            get
            {
                // The dictionary is built on the first read only. The static fields it reads are
                // initialized during type initialization, before any static member can be read, so
                // none of them is null here.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, EnvironmentOption>();
                    // Each entry is keyed by the option's own Id, not by its position. The keys
                    // are therefore 1 to 6, 8 and 9, with no 7, so Constants[8] returns
                    // IsBaselineRestoredSuccessfully.
                    _constants.Add(MetadataVersion.Id, MetadataVersion);
                    _constants.Add(LockMetadata.Id, LockMetadata);
                    _constants.Add(EnvType.Id, EnvType);
                    _constants.Add(LastMtdChangeDate.Id, LastMtdChangeDate);
                    _constants.Add(ProjectCreatedBeforeR9.Id, ProjectCreatedBeforeR9);
                    _constants.Add(DependenciesCacheVersionGenerator.Id, DependenciesCacheVersionGenerator);
                    _constants.Add(IsBaselineRestoredSuccessfully.Id, IsBaselineRestoredSuccessfully);
                    _constants.Add(BaselineRestoredSuccessfullyVersion.Id, BaselineRestoredSuccessfullyVersion);
                }
                return _constants;
            }
        }

        /// <summary>
        /// Environment Option constructor
        /// </summary>
        private EnvironmentOption(
                                    int Id,
                                    string Name,
                                    int IntValue,
                                    string StringValue,
                                    DateTime DateValue,
                                    EnvironmentOptionDefinition type)
        {
            // Values are stored once here and only read back through the getter-only accessors
            // below, so an option's values stay fixed for its lifetime.
            _id = Id;
            _Name = Name;
            _IntValue = IntValue;
            _StringValue = StringValue;
            _DateValue = DateValue;
            _type = type;
        }

        /// <summary>
        /// These initializers run before the constructor body, which then overwrites every field
        /// with its argument. The defaults therefore never appear on a constructed option.
        /// </summary>
        private int _id = 0;
        private string _Name = "";
        private int _IntValue = 0;
        private string _StringValue = "";
        private DateTime _DateValue;
        private EnvironmentOptionDefinition _type;

        #region accesing properties

        /// <summary>
        /// Gets the Id. OPTION
        /// </summary>
        /// <value>The Id.</value>
        [Column("idEnvOption", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the Name of the Environment Option
        /// </summary>
        /// <value>The Name of the Environment Option.</value>
        [Column("eoName", CanBeNull = false)]
        public string EoName
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets IntValue
        /// </summary>
        /// <value>The IntValue.</value>
        [Column("eoIntValue", CanBeNull = false)]
        public int EoIntValue
        {
            get { return _IntValue; }
        }

        /// <summary>
        /// Gets StrValue
        /// </summary>
        /// <value>The StrValue.</value>
        [Column("eoStrValue", CanBeNull = false)]
        public string EoStrValue
        {
            get { return _StringValue; }
        }

        /// <summary>
        /// Gets DateValue
        /// </summary>
        /// <value>The DateValue.</value>
        [Column("eoDateValue", CanBeNull = false)]
        public DateTime EoDateValue
        {
            get { return _DateValue; }
        }

        /// <summary>
        /// Gets Type
        /// </summary>
        /// <value>The Type.</value>
        public EnvironmentOptionDefinition Type
        {
            // Unlike the other accessors, Type has no Column attribute.
            get { return _type; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Constants of EnvironmentOption
        /// </summary>
        /// 
        public static readonly EnvironmentOption MetadataVersion = new EnvironmentOption(1, "MetadataVersion", 5, "", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.MetadataVersion);
        public static readonly EnvironmentOption LockMetadata = new EnvironmentOption(2, "LockMetadata", 0, "", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.LockMetadata);
        public static readonly EnvironmentOption EnvType = new EnvironmentOption(3, "EnvType", 1, "", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.EnvType);
        /// <summary>
        /// This option is the only one whose date differs from the date shared by all the others.
        /// </summary>
        public static readonly EnvironmentOption LastMtdChangeDate = new EnvironmentOption(4, "LastMtdChangeDate", -1, "", new DateTime(2007, 11, 14, 9, 11, 4), EnvironmentOptionDefinition.LastMtdChangeDate);
        public static readonly EnvironmentOption ProjectCreatedBeforeR9 = new EnvironmentOption(5, "ProjectCreatedBeforeR9", 0, "", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.ProjectCreatedBeforeR9);
        public static readonly EnvironmentOption DependenciesCacheVersionGenerator = new EnvironmentOption(6, "DependenciesCacheVersionGenerator", -1, "9.0.0.0", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.DependenciesCacheVersionGenerator);
        /// <summary>
        /// The string value here and in the next option is a single space, while the first options
        /// use an empty string.
        /// </summary>
        public static readonly EnvironmentOption IsBaselineRestoredSuccessfully = new EnvironmentOption(8, "IsBaselineRestoredSuccessfully", 0, " ", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.IsBaselineRestoredSuccessfully);
        public static readonly EnvironmentOption BaselineRestoredSuccessfullyVersion = new EnvironmentOption(9, "BaselineRestoredSuccessfullyVersion", 0, " ", new DateTime(1900, 1, 1, 0, 0, 0), EnvironmentOptionDefinition.BaselineRestoredSuccessfullyVersion);
    }
}
