/*
 * Converts the three kinds of smart-folder results into JSON for the controller: a folder tree
 * under "folders", an operation flag under "result", and simple smart-folder definitions under
 * "smartFolders". The overload is chosen by the static type of the property the controller passes.
 * No method keeps state between calls.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.ValueObject;
using Prirenor.BusinessEntities.SmartFolders;
using System;
using Prirenor.UtilCommon.JSON;
using Prirenor.Injection.Attributes;


namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Serializer
{
    [DefaultInterfaceImplementation]
    internal class JsonSmartFoldersHandlerSerializer : IJsonSmartFoldersHandlerSerializer
    {
        #region IJsonSmartFoldersHandlerSerializer Members

        /// <summary>
        /// Serialize the folder list on to a json structure
        /// </summary>
        /// <param name="smartFolder">List of folders</param>
        /// <returns>Json object</returns>
        public JSONObject Serialize(List<SmartFolderVO> smartFolder)
        {
            JSONObject jsonObject = new JSONObject();

            JSONArray folders = new JSONArray();
            // A null list throws here. An empty list gives {"folders":[]}.
            foreach (SmartFolderVO folder in smartFolder)
            {
                JSONObject jsonFolder = new JSONObject();
                jsonFolder.put("id", folder.Id);
                jsonFolder.put("idParent", folder.IdParent);
                jsonFolder.put("name", folder.Name);
                jsonFolder.put("urlParameters", folder.HRef);

                // Non-empty children are written as a nested object {"folders":[...]} built by
                // recursion. Empty children are written as a bare empty array, so clients meet two
                // shapes under the "childs" key.
                if (folder.ChildsSmartFolders.Count > 0)
                {
                    jsonFolder.put("childs", Serialize(folder.ChildsSmartFolders));
                }
                else
                {
                    jsonFolder.put("childs", new JSONArray());
                }

                folders.put(jsonFolder);
            }

            jsonObject.put("folders", folders);
            return jsonObject;
        }

        /// <summary>
        /// Serialize the operation result on to a json structure
        /// </summary>
        /// <param name="OperationExecuted">Whether the operation was executed</param>
        /// <returns>Json object</returns>
        public JSONObject Serialize(bool OperationExecuted)
        {
            JSONObject jsonObject = new JSONObject();
            // bool.ToString gives "True" or "False", which is lowered and stored as a JSON string,
            // not as a JSON boolean.
            jsonObject.put("result", OperationExecuted.ToString().ToLower());
            return jsonObject;
        }

        public JSONObject Serialize(List<SmartFolderDefinition> definition)
        {
            JSONObject jsonObject = new JSONObject();

            JSONArray smartFolders = new JSONArray();

            foreach (var smartfolder in definition)
            {
                // Begins the search URL with the folder's workflow class id; for example,
                // IdWFClass 5 ends the string with I_idWFClass=5.
                string queryString = string.Format("QueryHandler.ashx?h_action=SEARCHCASES&isSmartFolder=true&I_idWFClass={0}", smartfolder.SimpleSmartFolder.IdWFClass);
                JSONObject jsonSmart = new JSONObject();
                jsonSmart.put("idSimpleSmartFolder", smartfolder.SimpleSmartFolder.IdSimpleSmartFolder);
                jsonSmart.put("idUser", smartfolder.SimpleSmartFolder.IdUser);
                jsonSmart.put("idWFClass", smartfolder.SimpleSmartFolder.IdWFClass);
                jsonSmart.put("processName", smartfolder.SimpleSmartFolder.ProcessName);
                jsonSmart.put("folderName", smartfolder.SimpleSmartFolder.FolderName);

                JSONArray filters = new JSONArray();
                // A null or empty filter list yields an empty "filters" array and leaves the query
                // string unchanged.
                if (smartfolder.SimpleSmartFolderFilter != null && smartfolder.SimpleSmartFolderFilter.Count > 0)
                {
                    foreach (SimpleSmartFolderFilter filter in smartfolder.SimpleSmartFolderFilter)
                    {
                        JSONObject jsonFilter = new JSONObject();
                        jsonFilter.put("idSimpleSmartFolderFilter", filter.IdSimpleSmartFolderFilter);
                        jsonFilter.put("idSimpleSmartFolder", filter.IdSimpleSmartFolder);
                        jsonFilter.put("idField", filter.IdField);
                        jsonFilter.put("xPath", filter.XPath);
                        jsonFilter.put("value", filter.Value);

                        filters.put(jsonFilter);

                        // Each filter appends its XPath and value as written. With IdWFClass 5 and
                        // filters a=1 and b=2, the string ends in I_idWFClass=5&a=1&b=2.
                        queryString = queryString + "&" + filter.XPath + "=" +  filter.Value ;
                    }
                }

                jsonSmart.put("queryString", queryString);
                jsonSmart.put("filters", filters);

                var usersAllowed = new JSONArray();
                // A null or empty list of allowed users gives an empty "usersAllowed" array.
                if (smartfolder.SimpleSmartFolderAllowedUser != null && smartfolder.SimpleSmartFolderAllowedUser.Count > 0)
                {
                    foreach (SimpleSmartFolderAllowedUser user in smartfolder.SimpleSmartFolderAllowedUser)
                    {
                        JSONObject jsonUser = new JSONObject();
                        jsonUser.put("idSimpleSmartFolderUsers", user.IdSimpleSmartFolderUsers);
                        jsonUser.put("idSimpleSmartFolder", user.IdSimpleSmartFolder);
                        jsonUser.put("idUser", user.IdUser);
                        jsonUser.put("userName", user.UserName);

                        usersAllowed.put(jsonUser);
                    }
                }

                jsonSmart.put("usersAllowed", usersAllowed);

                smartFolders.put(jsonSmart);
            }

            jsonObject.put("smartFolders", smartFolders);

            return jsonObject;
        }
        #endregion IJSONSmartFoldersHandlerSerializer Members
    }
}
