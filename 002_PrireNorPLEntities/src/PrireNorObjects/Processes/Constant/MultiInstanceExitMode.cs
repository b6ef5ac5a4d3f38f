/*
 * Defines four multi-instance exit modes as fixed instances, each with a numeric Id, a name and a
 * MultiInstanceExitModeDefinition value, mapped to the MultiInstanceExitMode metadata table. The
 * private constructor limits the set to these four fields. Constants fills a dictionary keyed by
 * Id on its first read and reuses it afterward, so an id loaded from storage resolves to the
 * shared instance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("MultiInstanceExitMode", TableContentType.Metadata)]
    public class MultiInstanceExitMode
    {
        public static readonly MultiInstanceExitMode AllTokens = new MultiInstanceExitMode(1, "AllTokens", MultiInstanceExitModeDefinition.AllTokens);
        public static readonly MultiInstanceExitMode EachToken = new MultiInstanceExitMode(2, "EachToken", MultiInstanceExitModeDefinition.EachToken);
        public static readonly MultiInstanceExitMode Variable = new MultiInstanceExitMode(3, "Variable", MultiInstanceExitModeDefinition.Variable);
        public static readonly MultiInstanceExitMode One = new MultiInstanceExitMode(4, "One", MultiInstanceExitModeDefinition.One);

        /// <summary>
        /// Remains null until Constants first runs, then holds the four-entry dictionary.
        /// </summary>
        private static CDictionary<int, MultiInstanceExitMode> _constants;

        public static CDictionary<int, MultiInstanceExitMode> Constants
        {
            get
            {
                // The keys run 1 to 4. For example, key 4 returns One and key 1 returns AllTokens.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, MultiInstanceExitMode>();
                    _constants.Add(AllTokens.Id, AllTokens);
                    _constants.Add(EachToken.Id, EachToken);
                    _constants.Add(Variable.Id, Variable);
                    _constants.Add(One.Id, One);
                }
                return _constants;
            }
        }
        private MultiInstanceExitMode(int idMultiInstanceExitMode, string miEmName, MultiInstanceExitModeDefinition type)
        {
            this._id = idMultiInstanceExitMode;
            this._miEmName = miEmName;
            this._type = type;
        }

        int _id;
        [Column("idMultiInstanceExitMode", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _miEmName;
        [Column("miEmName", CanBeNull = false)]
        public string MiEmName
        {
            get { return _miEmName; }
        }

        /// <summary>
        /// Type carries no Column attribute, unlike Id and MiEmName.
        /// </summary>
        MultiInstanceExitModeDefinition _type;
        public MultiInstanceExitModeDefinition Type
        {
            get { return _type; }
        }
    }
}
