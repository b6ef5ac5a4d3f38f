/*
 * Turns a dot-separated dimension path into a chain of join hops. ParseDimensionPath reads
 * segments in overlapping groups of four, one DimensionPathItem per hop, records the last target
 * table as SourceEntityTable and a segment after the last hop as the attribute name.
 * setForeignKeyIfStakeHolder runs on each hop before it is added, linking an associatedUser key to
 * an earlier hop.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class DimensionPathList
    {
        public List<DimensionPathItem> PathList;
        public string SourceEntityTable;

        /*[entityName].[entityLookupSource].[entityKeyName]
         * // or *
         * [entityName].[entityLookupSource].[entityKeyName].[otherEntityName].[otherEntityLookupSource].[otherEntityKeyName]
         * 
         * */
        public string SourceAttributeName;

        public bool IsAttributeDimension
        {
            get { return !string.IsNullOrEmpty(SourceAttributeName); }
        }
    }

    internal class DimensionPathItem
    {
        public string SourceTable { get; set; }
        public string SourceForeignKey { get; set; }
        public string TargetTable { get; set; }
        public string TargetPrimaryKey { get; set; }
        public string SourceForeignKeyStakeholder { get; set; }
    }

    internal class DimensionPathUtil
    {
        public static DimensionPathList ParseDimensionPath(string sPath)
        {
            string[] segments = sPath.Split('.');
            // Fewer than five segments returns null; a null sPath throws on Split.
            if (segments.Length < 5)
            {
                return null;
            }

            var list = new DimensionPathList
            {
                PathList = new List<DimensionPathItem>()
            };

            int i;
            // Each step advances three, so the target table of one hop is the source table of the
            // next. For "A.b.c.D.e" the only hop is A through b to D on key c, and i ends at 3.
            for (i = 0; i + 3 < segments.Length; i += 3)
            {
                var item = new DimensionPathItem
                {
                    SourceTable = segments[i],
                    SourceForeignKey = segments[i + 1],
                    TargetPrimaryKey = segments[i + 2],
                    TargetTable = segments[i + 3],
                };

                setForeignKeyIfStakeHolder(item, list);

                list.PathList.Add(item);
                list.SourceEntityTable = segments[i + 3];
            }

            // Continuing the example, segment 4, "e", becomes the attribute; with "A.b.c.D.e.f.G"
            // both hops use every segment and no attribute is set.
            if (i + 1 < segments.Length)
            {
                list.SourceAttributeName = segments[i + 1];
            }

            return list;
        }

        public static void setForeignKeyIfStakeHolder(DimensionPathItem level, DimensionPathList pathList)
        {
            // Only earlier hops are searched, since the current one is not yet in the list; the
            // first whose target table equals this hop's source table supplies its primary key.
            if (level.SourceForeignKey == "associatedUser")
            {
                foreach (var lvl in pathList.PathList)
                {
                    if (lvl.TargetTable == level.SourceTable)
                    {
                        level.SourceForeignKeyStakeholder = lvl.TargetPrimaryKey;
                        return;
                    }
                }
            }
        }
    }
}
