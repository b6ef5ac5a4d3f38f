/*
 * Shared helpers for the catalog: JSON output of responses, turning flat id-keyed object maps into
 * trees, null checks that include database nulls, hex hashing, and small Guid DataTables. The two
 * tree builders make one pass over the map. Each object is attached to its parent when that parent
 * is in the map, and only parentless objects are returned, optionally narrowed to an id list. Both
 * change the objects in place, so the map's objects are the very ones inside the returned tree.
 */
using Prirenor.Cloud.Catalog.Common.Response;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Prirenor.Cloud.Catalog.Common.Util
{
    public static class Utils
    {
        /// <summary>
        /// Uses ServiceStack's serializer, so the DataMember names on the response types decide the
        /// JSON keys.
        /// </summary>
        public static string SerializeResponse(this CatalogResponse response)
        {
            return JsonSerializer.SerializeToString(response);
        }

        public static List<CatalogObject> BuildHierarchicResult(Dictionary<Guid, CatalogObject> objects, bool deserializeContent = true)
        {
            return Utils.BuildHierarchicResult(objects, null, deserializeContent);
        }

        /// <summary>
        /// Parents are looked up in the map, not in the result, so a child is attached whether it
        /// comes before or after its parent. Example: A (no parent), B (parent A), C (parent X, not
        /// in map) gives [A, C] with B under A.Children. With indexedBy = [C] the result is [C],
        /// and B still lands under A. Existing Children lists are extended, not replaced, so
        /// building twice from the same objects adds them twice.
        /// </summary>
        public static List<CatalogObject> BuildHierarchicResult(Dictionary<Guid, CatalogObject> objects, List<Guid> indexedBy, bool deserializeContent = true)
        {
            List<CatalogObject> result = new List<CatalogObject>();

            foreach (CatalogObject current in objects.Values)
            {
                // An object whose parent is missing from the map is treated as a root, even when
                // ParentId is set.
                if (current.ParentId.HasValue && objects.ContainsKey((Guid)current.ParentId))
                {
                    //Armo el arbol de arriba a abajo
                    List<CatalogObject> children = objects[(Guid)current.ParentId].Children ?? new List<CatalogObject>();
                    //Si el contenido esta en string, transformarlo a JsonObject
                    if (deserializeContent)
                    {
                        // Content is switched only for objects that get placed. Roots left out by
                        // indexedBy keep their text content.
                        current.SwitchContentTextForJson();
                    }
                    
                    children.Add(current);
                    // Writing the list back is what keeps a list newly created above on the
                    // parent.
                    objects[(Guid)current.ParentId].Children = children;
                }
                else
                {
                    // A null or empty indexedBy means every root is returned.
                    if (indexedBy != null && indexedBy.Count > 0)
                    {
                        if (indexedBy.Contains(current.Id))
                        {
                            if (deserializeContent)
                            {
                                current.SwitchContentTextForJson();
                            }
                            
                            result.Add(current);
                        }
                    }
                    else
                    {
                        if (deserializeContent)
                        {
                            current.SwitchContentTextForJson();
                        }
                        
                        result.Add(current);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same walk as BuildHierarchicResult, except children are gathered into the parent's
        /// References instead of its Children.
        /// </summary>
        public static List<CatalogObject> BuildHierarchicResultReferences(Dictionary<Guid, CatalogObject> objects, List<Guid> indexedBy, bool deserializeContent = true)
        {
            List<CatalogObject> result = new List<CatalogObject>();

            foreach (CatalogObject current in objects.Values)
            {
                if (current.ParentId.HasValue && objects.ContainsKey((Guid)current.ParentId))
                {
                    List<CatalogObject> references = objects[(Guid)current.ParentId].References ?? new List<CatalogObject>();
                    //Si el contenido esta en string, transformarlo a JsonObject
                    if (deserializeContent)
                    {
                        current.SwitchContentTextForJson();
                    }
                    references.Add(current);
                    objects[(Guid)current.ParentId].References = references;
                }
                else
                {
                    if (indexedBy != null && indexedBy.Count > 0)
                    {
                        if (indexedBy.Contains(current.Id))
                        {
                            if (deserializeContent)
                            {
                                current.SwitchContentTextForJson();
                            }
                            result.Add(current);
                        }
                    }
                    else
                    {
                        if (deserializeContent)
                        {
                            current.SwitchContentTextForJson();
                        }
                        result.Add(current);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Treats both a C# null and DBNull.Value, which ADO.NET returns for SQL NULL columns, as
        /// null.
        /// </summary>
        public static bool IsNull(object obj)
        {
            return (obj == null || obj == DBNull.Value);
        }

        /// <summary>
        /// Hashes the text's ASCII bytes and writes each of the 20 bytes as two lowercase hex
        /// digits through {0:x2}, so 10 becomes "0a" and the result is 40 characters long.
        /// </summary>
        public static string GetSHA1Code(string input)
        {
            System.Security.Cryptography.SHA1 objSHA = System.Security.Cryptography.SHA1.Create();
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] newHashedCode = objSHA.ComputeHash(inputBytes);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < newHashedCode.Length; i++)
            {
                sb.AppendFormat("{0:x2}", newHashedCode[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 text as 64 lowercase hex characters.
        /// </summary>
        public static string GetSHA256Code(string input)
        {
            // Unlike GetSHA1Code, this reads the text as UTF-8 bytes.
            System.Security.Cryptography.SHA256 objSHA = System.Security.Cryptography.SHA256.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] newHashedCode = objSHA.ComputeHash(inputBytes);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < newHashedCode.Length; i++)
            {
                sb.AppendFormat("{0:x2}", newHashedCode[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a one-column guidObject table with one row per Guid in input order. Duplicates
        /// are kept, and an empty input gives an empty table that still defines the column.
        /// </summary>
        public static DataTable BuildGuidListStructered(IEnumerable<Guid> objectsToDelete)
        {
            DataTable table = new DataTable();
            table.Columns.Add("guidObject", typeof(Guid));
            foreach (Guid guid in objectsToDelete)
            {
                DataRow row = table.NewRow();
                row["guidObject"] = guid;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Flattens the map into parent/child rows. {P: [C1, C2], Q: []} yields (P, C1) and (P,
        /// C2), and Q adds no row.
        /// </summary>
        public static DataTable BuildComposedGuidListStructered(Dictionary<Guid, List<Guid>> composedGuids)
        {
            DataTable table = new DataTable();
            table.Columns.Add("guidParent", typeof(Guid));
            table.Columns.Add("guidChild", typeof(Guid));
            foreach (KeyValuePair<Guid, List<Guid>> pair in composedGuids)
            {
                foreach (Guid guid in pair.Value)
                {
                    DataRow row = table.NewRow();
                    row["guidParent"] = pair.Key;
                    row["guidChild"] = guid;
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// One row per Guid with only shardLetGuid filled; shardLetSize stays DBNull in every row.
        /// </summary>
        public static DataTable BuildShardLetInfoStructered(IEnumerable<Guid> guidObjects)
        {
            DataTable table = new DataTable();
            table.Columns.Add("shardLetGuid", typeof(Guid));
            table.Columns.Add("shardLetSize", typeof(int));
            foreach (Guid guid in guidObjects)
            {
                DataRow row = table.NewRow();
                row["shardLetGuid"] = guid;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
