/*
 * Holds one field mapping: a source field and id, a target field and id, and two flags marking it
 * as a fact or a runtime relation. FromField can be set on its own, but the ids and ToField are
 * set only through AddMapData.
 */
namespace PrireNor.WFES.Util
{
    class MapInfoData
    {
        string fromField = default(string);
        int fromId = default(int);

        string toField = default(string);
        int toId = default(int);

        bool isFact = default(bool);
        bool isRuntimeRelation = default(bool);

        public bool IsRuntimeRelation
        {
            get { return isRuntimeRelation; }
            set { isRuntimeRelation = value; }
        }

        public bool IsFact
        {
            get { return isFact; }
            set { isFact = value; }
        }

        public string FromField
        {
            get { return fromField; }
            set { fromField = value; }
        }

        public int FromId
        {
            get { return fromId; }
        }

        public string ToField
        {
            get { return toField; }
        }

        public int ToId
        {
            get { return toId; }
        }

        /// <summary>
        /// Overwrites all four endpoint values at once. IsFact and IsRuntimeRelation are left as
        /// they were.
        /// </summary>
        public void AddMapData(string fromField, int fromId, string toField, int toId)
        {
            this.fromField = fromField;
            this.fromId = fromId;

            this.toField = toField;
            this.toId = toId;
        }
    }
}
