/*
 * Builds ChangeSetAction records from catalog objects or IDs. Merge actions carry the full object;
 * delete actions carry only identifiers, either as an Ids array or, for the web variant, a single
 * Id. Every method is static and creates a new action per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Entities;



namespace Prirenor.Catalog.Client.CatalogQL
{
    public class ChangesetConverter
    {
        /// <summary>
        /// Create a merge action
        /// </summary>
        public static ChangeSetAction CreateMergeAction(CatalogObject catalogObject)
        {
            // Type is stored as the Objects member name, the form AdaptToCatalog3ChangeSet parses
            // back with Enum.Parse. The original object is kept in CatalogObjectRef alongside the
            // copied fields.
            ChangeSetAction action = new ChangeSetAction()
                                    {
                                        CatalogObjectRef = catalogObject,
                                        Action = "merge",
                                        Content = catalogObject.Content,
                                        Id = catalogObject.Id.ToString(),
                                        Name = catalogObject.Name,
                                        Type = catalogObject.Type.ToString(),
                                        DeployOnParent = catalogObject.DeployOnParent,
                                        ModifiedByUser = catalogObject.ModifiedByUser
                                    };


            // A null ParentId stays null instead of becoming an empty string.
            if (catalogObject.ParentId != null)
            {
                action.ParentId = catalogObject.ParentId.ToString();
            }
            else
            {
                action.ParentId = null;
            }

            return action;
        }

        public static List<ChangeSetAction> CreateMergeActions(List<CatalogObject> catalogObject)
        {
            // Keeps the input order. A null list makes Select throw ArgumentNullException.
            return catalogObject.Select(x => CreateMergeAction(x)).ToList();
        }

        /// <summary>
        /// Create a delete action
        /// </summary>
        public static ChangeSetAction CreateDeleteAction(Guid id, bool hasOverride = false)
        {
            ChangeSetAction action = new ChangeSetAction();

            // This variant wraps the single ID in a one-element Ids array, unlike
            // CreateDeleteActionForWeb, which fills Id.
            string[] ids = new string[] { id.ToString() };

            action.Action = "delete";
            action.Ids = ids;
            action.HasOverride = hasOverride;

            return action;
        }

        /// <summary>
        /// Create a delete action for web client
        /// </summary>
        public static ChangeSetAction CreateDeleteActionForWeb(Guid id, bool hasOverride = false)
        {
            // Same delete with the ID in Id and no Ids array.
            ChangeSetAction action = new ChangeSetAction()
                                        {
                                            Action = "delete",
                                            Id = id.ToString(),
                                            HasOverride = hasOverride
                                        };

            return action;
        }

        /// <summary>
        /// Create a delete action
        /// </summary>
        public static ChangeSetAction CreateDeleteActions(List<Guid> ids)
        {
            // All IDs go into one action, and HasOverride keeps its default. An empty list
            // produces an action with an empty Ids array.
            ChangeSetAction action = new ChangeSetAction()
                                        {
                                            Action = "delete",
                                            Ids = ids.Select(x => x.ToString()).ToArray()
                                        };

            return action;
        }
    }
}
