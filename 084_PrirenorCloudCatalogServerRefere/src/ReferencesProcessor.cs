/*
 * Scans catalog object content for baref blocks and baxpath/bafilter blocks, and either rewrites
 * their target ids into per-pair pointer GUIDs or only collects the ids. For writing, the static
 * ProcessReferences runs on a worker task. The two regex evaluators rewrite each object's content
 * and record source/target pairs in a references table. The rewritten text is encoded, possibly
 * compressed, into a content table, and both tables then go to the persister in one call. For
 * reading, GetContentReferences maps each object id to the ids its content names. Both paths rely
 * on _currentobjectguid being set before each object is scanned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Compression;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.Common.ErrorDetectionStrategy;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Util;
using ServiceStack;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Server.References
{
    public class ReferencesProcessor
    {
        /// <summary>
        /// Group 1 captures the id inside a "baref": {"ref": "..."} block; whitespace between
        /// tokens is allowed.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"""baref""\s*:\s*{[\r\s\t]*""ref""\s*:\s*""([\w-]+)""\s*}");
        // https://regex101.com/r/cualaD/6
        private static readonly Regex XpathRegex = new Regex(@"{[\r\s\t]*""(baxpath|bafilter)""\s*:\s*{[\r\s\t]*""(xpath|filter)""\s*:\s*""((?:[^\\""]|\\"")*)""\s*,[\r\s\t]*""([\w\s.([=\]\){}:,]+)""\s*:\s*""([\w-]+)"",(?:[\r\s\t]*""([\w\s.([=\]\){}:,]+)""\s*:\s*""([\w-]+)"",)?[\r\s\t]*""(references)""\s*:\s*\[([^}]+)\][\r\s\t]*}[\r\s\t]*}");

        /// <summary>
        /// The match evaluators read this rather than taking the object id as a parameter, so it
        /// must be set before each Replace or Matches call.
        /// </summary>
        private Guid _currentobjectguid;

        /// <summary>
        /// Holds one row per source/target pair. The two-column primary key makes a repeated pair
        /// reuse its first pointer.
        /// </summary>
        internal readonly DataTable _referencestable;
        /// <summary>
        /// Holds one row per processed object with its encoded content, or null when the object
        /// registered no references or was deleted.
        /// </summary>
        internal readonly DataTable _contenttable;
        private readonly Guid _rootobject;

        /// <summary>
        /// This field is static, so any constructor or static entry point that sets it changes the
        /// configuration seen by every instance.
        /// </summary>
        private static ICatalogConfiguration CatalogConfiguration;

        /// <summary>
        /// Gets an SqlRetryPolicy, created on first use.
        /// </summary>
        public static RetryPolicy SqlRetryPolicy
        {
            get
            {
                return _sqlRetryPolicy ??
                       (_sqlRetryPolicy =
                           new RetryPolicy<AzureSqlErrorDetectionStrategy>(
                               AzureSqlErrorDetectionStrategy.RetryStrategy));
            }
        }

        private static RetryPolicy _sqlRetryPolicy;

        /// <summary>
        /// Each processor has its own, and GetContentReferences makes a new processor for every
        /// call, so concurrent calls do not share one dictionary.
        /// </summary>
        private readonly Dictionary<Guid, List<Guid>> ReferencesStructure = new Dictionary<Guid, List<Guid>>();


        private ReferencesProcessor(Guid rootObject)
        {
            _rootobject = rootObject;
            _referencestable = GetNewRefTable();
            _contenttable = GetNewContentTable();

        }

        /// <summary>
        /// Guid.Parse throws FormatException for a non-GUID rootObject before any table is built.
        /// </summary>
        internal ReferencesProcessor(string rootObject, ICatalogConfiguration catalogConfiguration)
        {
            _rootobject = Guid.Parse(rootObject);
            _referencestable = GetNewRefTable();
            _contenttable = GetNewContentTable();
            CatalogConfiguration = catalogConfiguration;

        }

        private static DataTable GetNewContentTable()
        {
            var contenttable = new DataTable
            {

                Columns =
                        {
                            {"rootObject", typeof (Guid)},
                            {"guidObject", typeof (Guid)},
                            {"objContent", typeof (byte[])}
                        }
            };

            return contenttable;


        }

        private static DataTable GetNewRefTable()
        {
            var referencestable = new DataTable();

            var rootObject = new DataColumn("rootObject", typeof(Guid));
            var guidPointer = new DataColumn("guidPointer", typeof(Guid));
            var guidObjectRef = new DataColumn("guidObjectRef", typeof(Guid));
            var guidObjectTarget = new DataColumn("guidObjectTarget", typeof(Guid));


            referencestable.Columns.Add(rootObject);
            referencestable.Columns.Add(guidPointer);
            referencestable.Columns.Add(guidObjectRef);
            referencestable.Columns.Add(guidObjectTarget);
            referencestable.PrimaryKey = new[] { referencestable.Columns["guidObjectRef"], referencestable.Columns["guidObjectTarget"] };

            return referencestable;
        }


        /// <summary>
        /// Returns the pointer for a source/target pair and creates it on first sight. For example,
        /// if object A names B in two baref blocks, the first call adds a row with a new pointer.
        /// The second call finds that row and returns the same pointer.
        /// </summary>
        private Guid RegisterObjectReference(Guid sourceId, Guid targetId)
        {
            var existingrow = _referencestable.Rows.Find(new object[] {sourceId, targetId});

            if (existingrow != null)
            {
                return (Guid) existingrow["guidPointer"];
            }


            var guidPointer = Guid.NewGuid();
            var newrow = _referencestable.NewRow();

            newrow["rootObject"] = _rootobject;
            newrow["guidPointer"] = guidPointer;
            newrow["guidObjectRef"] = sourceId;
            newrow["guidObjectTarget"] = targetId;
            _referencestable.Rows.Add(newrow);


            return guidPointer;
        }

        private void RegisterContent(Guid idObject, string expandedContent, int resolvedLength)
        {
            var contentrow = _contenttable.NewRow();

            contentrow["rootObject"] = _rootobject;
            contentrow["guidObject"] = idObject;
            // Content is stored only if the object registered at least one reference; content
            // without baref or xpath blocks gets a null objContent.
            contentrow["objContent"] = ObjectHasReferences(idObject)
                    ? GetBytesFromContent(expandedContent, resolvedLength)
                    : null;

            _contenttable.Rows.Add(contentrow);
        }

        internal bool ObjectHasReferences(Guid idObject)
        {
            // Only whether any row exists matters; the selected value is just the id being
            // searched for.
            var rows = _referencestable.AsEnumerable().Where(myRow => myRow.Field<Guid>("guidObjectRef") == idObject).Select(myRow => myRow.Field<Guid>("guidObjectRef")).ToArray();
            return rows.Any();
        }

        /// <summary>
        /// Null or empty content returns null before length is considered. Example: with a
        /// compressed format and a threshold of 1000, a resolved length of 400 gives plain encoded
        /// bytes, while 1500 gives the Compressor output of those bytes.
        /// </summary>
        internal byte[] GetBytesFromContent(string content, int resolvedLength)
        {
            var currentPersistenceFormat = GetCurrentPersistenceFormat();

            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            // Getting data bytes
            byte[] bytesToSave = null;

            // Compresses only when the format is compressed and the resolved length reaches the
            // threshold; Oracle always stores UTF-16 big-endian text whatever the format,
            // as CatalogObjectBuilder writes and reads it back.
            if (IsTextPersistenceFormat(currentPersistenceFormat) || (resolvedLength < CatalogConfiguration.CompressionThreshold))
            {
                bytesToSave = CatalogConfiguration.Provider == DatabaseProvider.Oracle ? System.Text.Encoding.BigEndianUnicode.GetBytes(content) : ContentEncoder.Encode(content, GetContentEncodingFromPersistenceFormat(currentPersistenceFormat));
                return bytesToSave;
            }
            else
            {
                byte[] content2 = CatalogConfiguration.Provider == DatabaseProvider.Oracle ? System.Text.Encoding.BigEndianUnicode.GetBytes(content) : ContentEncoder.Encode(content, GetContentEncodingFromPersistenceFormat(currentPersistenceFormat));

                return Compressor.Compress(content2);
            }
        }

        /// <summary>
        /// Two flags give four formats: UTF8 on with compression off gives UTF8Text, both off gives
        /// UnicodeText, and compression on picks the Lz4 variant of the chosen encoding.
        /// </summary>
        internal CatalogObjectBuilder.ContentPersistenceFormat GetCurrentPersistenceFormat()
        {
            var currentEncoding = CatalogConfiguration.UseUTF8OnPersistence ? ContentEncoding.UTF8 : ContentEncoding.Unicode;
            if (CatalogConfiguration.UseCompressionOnPersistence)
            {
                return currentEncoding == ContentEncoding.UTF8 ? CatalogObjectBuilder.ContentPersistenceFormat.UTF8Lz4 : CatalogObjectBuilder.ContentPersistenceFormat.UnicodeLz4;
            }
            else
            {
                return currentEncoding == ContentEncoding.UTF8 ? CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text : CatalogObjectBuilder.ContentPersistenceFormat.UnicodeText;
            }
        }

        private bool IsTextPersistenceFormat(CatalogObjectBuilder.ContentPersistenceFormat format)
        {
            return format == CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text || format == CatalogObjectBuilder.ContentPersistenceFormat.UnicodeText;
        }

        /// <summary>
        /// Only the two UTF8 formats map to UTF8; any other value, including UnicodeLz4, maps to
        /// Unicode.
        /// </summary>
        public ContentEncoding GetContentEncodingFromPersistenceFormat(CatalogObjectBuilder.ContentPersistenceFormat format)
        {
            if (format == CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text || format == CatalogObjectBuilder.ContentPersistenceFormat.UTF8Lz4)
            {
                return ContentEncoding.UTF8;
            }
            else
            {
                return ContentEncoding.Unicode;
            }
        }

        private string MatchEvaluatorFunction(Match match)
        {
            // Only the id text inside the matched block is replaced by the pointer, so the
            // surrounding "baref" and "ref" keys are unchanged.
            var pointer = match.Groups[1].Value;
            var guidtarget = Guid.Parse(pointer);
            var result = RegisterObjectReference(_currentobjectguid, guidtarget);
            return match.Value.Replace(pointer, result.ToString());
        }

        private string MatchXpathEvaluatorFunction(Match match)
        {
            var value = match.Value;
            var isBaXpath = match.Groups[1].Value == "baxpath";
            var xpathKey = isBaXpath ? "baxpath" : "bafilter";
            var realXpath = isBaXpath ? "xpath" : "filter";
            var globalContext = "globalcontextentity";
            var refKey = match.Groups[4].Value;

            // The matched block is parsed as JSON and serialized again at the end, so the
            // rewritten block does not keep the source's spacing.
            var jsonObj = JsonSerializer.DeserializeFromString<JsonObject>(value);
            var xpathObject = jsonObj.Object(xpathKey);

            var barefObject = Guid.Parse(xpathObject[refKey]);
            // The main target id under the key from group 4 becomes a pointer. A
            // globalcontextentity id, when present, is handled the same way.
            xpathObject[refKey] = RegisterObjectReference(_currentobjectguid, barefObject).ToString();

            if (xpathObject[globalContext] != null)
            {
                var globalContextObject = Guid.Parse(xpathObject[globalContext]);
                xpathObject[globalContext] = RegisterObjectReference(_currentobjectguid, globalContextObject).ToString();
            }

            var references = xpathObject.GetUnescaped("references").FromJson<string[]>();

            // Each listed id is replaced in the xpath or filter expression by its pointer in
            // 32-digit N form, whether the id was written with or without hyphens.
            // ContentProcessor.ResolveContent later turns such hyphen-free pointers into the
            // target's ObjName rather than its id.
            foreach (var reference in references)
            {
                var refObj = RegisterObjectReference(_currentobjectguid, Guid.Parse(reference));
                xpathObject[realXpath] = xpathObject[realXpath].Replace(reference, refObj.ToString("N")).Replace(reference.Replace("-", ""), refObj.ToString("N"));
            }

            // Once its ids are registered, the references list is removed from the rewritten
            // block.
            xpathObject.Remove("references");

            jsonObj[xpathKey] = JsonSerializer.SerializeToString(xpathObject);
            return JsonSerializer.SerializeToString(jsonObj);
        }

        /// <summary>
        /// Collects the baref target without registering a pointer. The entry for
        /// _currentobjectguid must already exist, which GetContentReferences ensures by adding it
        /// first.
        /// </summary>
        private void MatchBarefValidation(Match match)
        {
            var pointer = match.Groups[1].Value;
            var guidtarget = Guid.Parse(pointer);
            ReferencesStructure[_currentobjectguid].Add(guidtarget);
        }
        /// <summary>
        /// Collects the main target and every listed reference id; unlike the rewrite path, a
        /// globalcontextentity id is not collected.
        /// </summary>
        private void MatchXpathValidation(Match match)
        {
            var value = match.Value;
            var isBaXpath = match.Groups[1].Value == "baxpath";
            var xpathKey = isBaXpath ? "baxpath" : "bafilter";
            var refKey = match.Groups[4].Value;
            var jsonObj = JsonSerializer.DeserializeFromString<JsonObject>(value);
            var xpathObject = jsonObj.Object(xpathKey);
            var result = Guid.Parse(xpathObject[refKey]);
            ReferencesStructure[_currentobjectguid].Add(result);
            var references = xpathObject.GetUnescaped("references").FromJson<string[]>();
            foreach (var reference in references)
            {
                ReferencesStructure[_currentobjectguid].Add(Guid.Parse(reference));
            }
        }


        internal void ProcessReferences(List<CatalogObject> changesetObjects, ICatalogPersister persister)
        {
            // A null list returns without calling the persister.
            if (changesetObjects == null)
                return;

            foreach (var cObj in changesetObjects)
            {
                _currentobjectguid = cObj.Id;

                // When pointer content is present, it is rescanned in preference to Content.
                var originalContent = string.IsNullOrEmpty(cObj.ContentWithReferences) ? cObj.Content : cObj.ContentWithReferences;

                string output = null;
                if (originalContent != null && !cObj.Deleted)
                {
                    output = Regex.Replace(originalContent, MatchEvaluatorFunction);
                    output = XpathRegex.Replace(output, MatchXpathEvaluatorFunction);
                }

                if (output != null)
                {
                    // The resolved length is taken from Content, not from the rewritten output; a
                    // null Content falls back to the original content.
                    RegisterContent(_currentobjectguid, output, (cObj.Content ?? originalContent).Length);
                }

                if (cObj.Deleted)
                {
                    // A deleted object is not scanned and gets a content row with null objContent.
                    RegisterContent(_currentobjectguid, null, 0);
                }
            }

            // The tables hold rows for every object in this call, so one save covers the whole
            // list.
            persister.SaveReferences(_referencestable, _contenttable, _rootobject.ToString());
        }

        internal Dictionary<Guid, List<Guid>> GetContentReferences(List<CatalogObject> objects)
        {
            foreach (var obj in objects)
            {
                _currentobjectguid = obj.Id;
                // Dictionary.Add throws ArgumentException if two objects share an Id. An object
                // with no content keeps an empty list.
                ReferencesStructure.Add(_currentobjectguid, new List<Guid>());

                var originalContent = string.IsNullOrEmpty(obj.ContentWithReferences) ? obj.Content : obj.ContentWithReferences;

                if (originalContent != null)
                {
                    // A cheap text check that skips the regex scans for content with no ref,
                    // xpath or filter markers.
                    if (originalContent.Contains("baref") || originalContent.Contains("xpath") || originalContent.Contains("bafilter"))
                    {
                        // A target named several times is added once per occurrence.
                        foreach (Match match in Regex.Matches(originalContent))
                        {
                            MatchBarefValidation(match);
                        }

                        foreach (Match match in XpathRegex.Matches(originalContent))
                        {
                            MatchXpathValidation(match);
                        }
                    }
                }
            }

            return ReferencesStructure;
        }

        public static Task ProcessReferences(Guid rootObject, List<CatalogObject> objects, ICatalogConfiguration catalogConfiguration, ICatalogPersister persister)
        {
            // The shared static configuration is set before the task starts, and
            // GetBytesFromContent on the worker reads it.
            CatalogConfiguration = catalogConfiguration;
            
            return Task.Run(() =>
            {
                // Stores the root id in the worker thread's named data slot so code on that thread
                // can read it. Exceptions from processing surface through the returned Task.
                Thread.SetData(Thread.GetNamedDataSlot("ShardLetKey"), rootObject);
                var processor = new ReferencesProcessor(rootObject);
                processor.ProcessReferences(objects, persister);
            });
        }

        public static Dictionary<Guid, List<Guid>> GetContentReferences(Guid rootObject, List<CatalogObject> objects, ICatalogConfiguration catalogConfiguration)
        {
            CatalogConfiguration = catalogConfiguration;
            // Runs synchronously and persists nothing; it only collects ids.
            var processor = new ReferencesProcessor(rootObject);
           var result = processor.GetContentReferences(objects);
           return result;
        }
    }
}
