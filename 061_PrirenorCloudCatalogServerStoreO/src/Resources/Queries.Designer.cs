namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Queries {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Queries() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Prirenor.Cloud.Catalog.Server.Store.Oracle.Resources.Queries", typeof(Queries).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CanBeDeleted {
            get {
                return ResourceManager.GetString("CanBeDeleted", resourceCulture);
            }
        }

        internal static string CreateHistoryTable {
            get {
                return ResourceManager.GetString("CreateHistoryTable", resourceCulture);
            }
        }

        internal static string DeleteOverrides {
            get {
                return ResourceManager.GetString("DeleteOverrides", resourceCulture);
            }
        }

        internal static string GetCatalogConflicts {
            get {
                return ResourceManager.GetString("GetCatalogConflicts", resourceCulture);
            }
        }

        internal static string GetCatalogTree {
            get {
                return ResourceManager.GetString("GetCatalogTree", resourceCulture);
            }
        }

        internal static string GetChangesetForRoot {
            get {
                return ResourceManager.GetString("GetChangesetForRoot", resourceCulture);
            }
        }

        internal static string GetDependencyTree {
            get {
                return ResourceManager.GetString("GetDependencyTree", resourceCulture);
            }
        }

        internal static string GetDependencyTreeHeader {
            get {
                return ResourceManager.GetString("GetDependencyTreeHeader", resourceCulture);
            }
        }

        internal static string GetDirectChildrenByType {
            get {
                return ResourceManager.GetString("GetDirectChildrenByType", resourceCulture);
            }
        }

        internal static string GetExternalObjectReferences {
            get {
                return ResourceManager.GetString("GetExternalObjectReferences", resourceCulture);
            }
        }

        internal static string GetExternalReferences {
            get {
                return ResourceManager.GetString("GetExternalReferences", resourceCulture);
            }
        }

        internal static string GetIndexedTree {
            get {
                return ResourceManager.GetString("GetIndexedTree", resourceCulture);
            }
        }

        internal static string GetIndexes {
            get {
                return ResourceManager.GetString("GetIndexes", resourceCulture);
            }
        }

        internal static string GetMetadataState {
            get {
                return ResourceManager.GetString("GetMetadataState", resourceCulture);
            }
        }

        internal static string GetObjectContent {
            get {
                return ResourceManager.GetString("GetObjectContent", resourceCulture);
            }
        }

        internal static string GetObjectContentExpanded {
            get {
                return ResourceManager.GetString("GetObjectContentExpanded", resourceCulture);
            }
        }

        internal static string GetObjectReferences {
            get {
                return ResourceManager.GetString("GetObjectReferences", resourceCulture);
            }
        }

        internal static string GetObjectsByIds {
            get {
                return ResourceManager.GetString("GetObjectsByIds", resourceCulture);
            }
        }

        internal static string GetObjectsByTypes {
            get {
                return ResourceManager.GetString("GetObjectsByTypes", resourceCulture);
            }
        }

        internal static string GetParentsList {
            get {
                return ResourceManager.GetString("GetParentsList", resourceCulture);
            }
        }

        internal static string GetReferencesWithObjName {
            get {
                return ResourceManager.GetString("GetReferencesWithObjName", resourceCulture);
            }
        }

        internal static string GetSplitCatalogTree {
            get {
                return ResourceManager.GetString("GetSplitCatalogTree", resourceCulture);
            }
        }

        internal static string GetSplitIndexedTree {
            get {
                return ResourceManager.GetString("GetSplitIndexedTree", resourceCulture);
            }
        }

        internal static string GetSplitTagValueTree {
            get {
                return ResourceManager.GetString("GetSplitTagValueTree", resourceCulture);
            }
        }

        internal static string GetTags {
            get {
                return ResourceManager.GetString("GetTags", resourceCulture);
            }
        }

        internal static string GetTagValueTree {
            get {
                return ResourceManager.GetString("GetTagValueTree", resourceCulture);
            }
        }

        internal static string GetTransactionLog {
            get {
                return ResourceManager.GetString("GetTransactionLog", resourceCulture);
            }
        }

        internal static string InsertTransationLog {
            get {
                return ResourceManager.GetString("InsertTransationLog", resourceCulture);
            }
        }

        internal static string SaveHistory {
            get {
                return ResourceManager.GetString("SaveHistory", resourceCulture);
            }
        }

        internal static string SynchronizeIndexes {
            get {
                return ResourceManager.GetString("SynchronizeIndexes", resourceCulture);
            }
        }

        internal static string SynchronizeIndexesProduction {
            get {
                return ResourceManager.GetString("SynchronizeIndexesProduction", resourceCulture);
            }
        }

        internal static string UpdateContentResolved {
            get {
                return ResourceManager.GetString("UpdateContentResolved", resourceCulture);
            }
        }

        internal static string UpdateTransactionLog {
            get {
                return ResourceManager.GetString("UpdateTransactionLog", resourceCulture);
            }
        }

        internal static string ValidateReferences {
            get {
                return ResourceManager.GetString("ValidateReferences", resourceCulture);
            }
        }
    }
}
