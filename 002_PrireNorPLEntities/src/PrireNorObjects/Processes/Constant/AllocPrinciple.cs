/*
 * Defines a closed set of seven allocation principles, each pairing a numeric Id with a name and
 * an AllocPrincipleDefinition value, mapped to the AllocPrinciple metadata table. The instances
 * are static readonly fields, built in declaration order when the type initializes. The private
 * constructor stops any other instance from being made outside the class. Constants gathers the
 * seven into a dictionary keyed by Id the first time it is read, so callers can turn a stored id
 * back into the shared instance.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    using System;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.Commons.Collections;

    [Table("AllocPrinciple", TableContentType.Metadata)]
    public class AllocPrinciple
    {
        public static readonly AllocPrinciple FIFO = new AllocPrinciple(1, "FIFO", AllocPrincipleDefinition.FIFO);
        public static readonly AllocPrinciple LIFO = new AllocPrinciple(2, "LIFO", AllocPrincipleDefinition.LIFO);
        public static readonly AllocPrinciple SPT = new AllocPrinciple(3, "SPT", AllocPrincipleDefinition.SPT);
        public static readonly AllocPrinciple LPT = new AllocPrinciple(4, "LPT", AllocPrincipleDefinition.LPT);
        public static readonly AllocPrinciple SRPT = new AllocPrinciple(5, "SRPT", AllocPrincipleDefinition.SRPT);
        public static readonly AllocPrinciple LRPT = new AllocPrinciple(6, "LRPT", AllocPrincipleDefinition.LRPT);
        public static readonly AllocPrinciple EDD = new AllocPrinciple(7, "EDD", AllocPrincipleDefinition.EDD);

        /// <summary>
        /// Stays null until Constants is first read, then holds the same dictionary for every later
        /// read.
        /// </summary>
        private static CDictionary<int, AllocPrinciple> _constants;

        public static CDictionary<int, AllocPrinciple> Constants
        {
            get
            {
                // After this block, key 3 maps to the SPT field's own instance, so a reference
                // comparison with AllocPrinciple.SPT holds. The keys run 1 to 7 with no gaps.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AllocPrinciple>();
                    _constants.Add(FIFO.Id, FIFO);
                    _constants.Add(LIFO.Id, LIFO);
                    _constants.Add(SPT.Id, SPT);
                    _constants.Add(LPT.Id, LPT);
                    _constants.Add(SRPT.Id, SRPT);
                    _constants.Add(LRPT.Id, LRPT);
                    _constants.Add(EDD.Id, EDD);
                }
                return _constants;
            }
        }
        private AllocPrinciple(int idAllocPrinciple, string aprinName, AllocPrincipleDefinition type)
        {
            this._id = idAllocPrinciple;
            this._aprinName = aprinName;
            this._type = type;
        }

        int _id;
        [Column("idAllocPrinciple", CanBeNull = false)]
        public int Id
        {
            get { return _id; }
        }

        string _aprinName;
        [Column("aprinName", CanBeNull = false)]
        public string AprinName
        {
            get { return _aprinName; }
        }

        /// <summary>
        /// Type has no Column attribute, unlike Id and AprinName.
        /// </summary>
        AllocPrincipleDefinition _type;
        public AllocPrincipleDefinition Type
        {
            get { return _type; }
        }
    }
}
