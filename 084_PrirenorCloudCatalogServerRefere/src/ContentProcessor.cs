/*
 * Turns stored pointer content back into usable content for catalog objects under one root. It
 * loads the references of objects that still lack resolved content and fills missing target names
 * from the system objects. It then rewrites each GUID-shaped pointer in the content and optionally
 * parses the result as JSON. Finally it saves every object that has content, and in JSON mode
 * clears Content afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.References.Interfaces;
using ServiceStack.Text;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;


namespace Prirenor.Cloud.Catalog.Server.References
{
    public class ContentProcessor : IContentProcessor
    {

        /// <summary>
        /// Matches 8 hex digits, then two 4-digit groups each optionally preceded by a hyphen or
        /// comma, then an optional 4-then-12 tail. This finds both hyphenated GUIDs and 32-digit
        /// runs with no separators; shorter matches fail Guid.TryParse below and are left as they
        /// are.
        /// </summary>
        private static readonly Regex GuidRegex = new Regex(@"[0-9a-fA-F]{8}([-,]?[0-9a-fA-F]{4}){2}((-?[0-9a-fA-F]{4}-?[0-9a-fA-F]{12}))?");

        public void ResolveContent(string rootObject, List<CatalogObject> objects, ICatalogPersister persister, CatalogObjectBuilder.ContentTypeSerializer serializer, SystemObjects systemObjects)
        {
            //Take those objects that should have contentwithReferences
            var objWithReferences = objects.Where(x => x.Content == null && x.ContentAsJson == null && x.ContentWithReferences != null).ToList();

            
            //If there are no ObjWithReferences then continue
            if (!objWithReferences.Any())
                return;
            

            //Get all references from these objects (they may temporarily reference to themselves if they weren't processed noe)
            List<CatalogReference> references = persister.GetReferencesWithObjName(objWithReferences.Select(x => x.Id), Guid.Parse(rootObject));


            // Set system objects in the references
            foreach (var reference in references)
            {
                CatalogObject systemObject;
                // Only a reference with no ObjName whose target is a known system object takes
                // that object's Name; with systemObjects null the loop changes nothing.
                if (systemObjects != null && reference.ObjName == null && systemObjects.ObjectsById.TryGetValue(reference.ObjectTarget, out systemObject))
                {
                    reference.ObjName = systemObject.Name;
                }
            }
            foreach (CatalogObject obj in objWithReferences)
            {
                // An empty-string ContentWithReferences passes the earlier filter but is skipped
                // here, so its Content stays null and it is not saved.
                if (!string.IsNullOrEmpty(obj.ContentWithReferences))
                {
                    obj.Content = obj.ContentWithReferences;

                    //Get references for the current object
                    List<CatalogReference> objReferences = references.Where(x => x.ObjectRef == obj.Id).ToList();

                    //If the object doesn't have references, clear the ContentWithReferences and mark the object to remove the CachedContent if existed (so it is retrieved by the references asyncronous process)
                    if (!objReferences.Any())
                    {
                        obj.RemoveExpandedContent = true;
                        obj.ContentWithReferences = null;
                    }
                    else
                    {
                        obj.Content = GuidRegex.Replace(obj.Content, match =>
                        {
                            var pointer = match.Groups[0].Value;

                            Guid parsedPointer;
                            if (!Guid.TryParse(pointer, out parsedPointer))
                                return match.Value;

                            var c = objReferences.FirstOrDefault(x => x.Pointer == parsedPointer);
                            if (c == null)
                                return match.Value;

                            bool hasHypen = pointer.Contains('-');
                            // A hyphenated token becomes the target id in hyphenated form, and a
                            // hyphen-free token becomes the target's ObjName; the pointer is the
                            // whole match, so the whole token is replaced.
                            var reference = hasHypen ? c.ObjectTarget.ToString() : c.ObjName;

                            return match.Value.Replace(pointer, reference);

                        });
                    }

                    obj.ContentAsJson = serializer == CatalogObjectBuilder.ContentTypeSerializer.Json ? JsonSerializer.DeserializeFromString<JsonObject>(obj.Content) : null;
                }
            }


            // Every object in the list that has Content goes to the persister, not only those
            // resolved here.
            persister.SaveContentResolved(objects.Where(x => x.Content != null).ToList(), rootObject);

            // All is used only for its side effect: the predicate always returns true, so every
            // object is visited and has its Content cleared.
            if(serializer == CatalogObjectBuilder.ContentTypeSerializer.Json)
                objects.All(c =>
                {
                    c.Content = null;
                    return true;
                });
                    


        }
    
    }

}
