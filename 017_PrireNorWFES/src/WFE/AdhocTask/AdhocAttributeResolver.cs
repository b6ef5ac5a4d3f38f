/*
 * Resolves ad hoc task attributes of a work item into text, e-mail recipients and file
 * attachments. Each public entry reads a value by path from the work item's scope and looks up the
 * property of the same name in the scope's ad hoc data schema. It then resolves the value by
 * property type and source: related entities give a display or contact e-mail attribute,
 * user-sourced entities give their stored value, and other values give ToString. File and Image
 * properties feed only the attachment path. Tags in text are written as <Name>, found with a
 * regular expression and resolved one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.PAL;
using Prirenor.Metadata.Process.AdHoc;
using LanguageExt;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using System.Collections.Generic;
    public static class AdhocAttributeResolver
    {
        #region Private variables

        /// <summary>
        /// Related entity id that marks a property as a workflow user; only such properties can
        /// resolve to a contact e-mail address.
        /// </summary>
        private static readonly Guid GUIDWFUSER = new Guid("35e453a0-755d-4171-80ed-f2618b092ede");
        /// <summary>
        /// Matches a name of letters and digits in angle brackets, so "Dear &lt;Client&gt;" yields
        /// "&lt;Client&gt;"; names with dots, spaces or underscores are not treated as tags.
        /// </summary>
        private const string TagsPattern = @"\<([a-zA-Z0-9]+)\>";
        /// <summary>
        /// Passed by SolveWithAttributes so that workflow user properties resolve to an address
        /// rather than a display value.
        /// </summary>
        private const bool SolveAddresses = true;

        #endregion Private variables

        #region Public Methods

        /// <summary>
        /// Resolves each recipient's attribute name to an e-mail address and keeps only non-empty,
        /// well-formed ones; a None option yields an empty set, and the set keeps an address given
        /// by several recipients once.
        /// </summary>
        public static HashSet<string> SolveWithAttributes(CWorkItem workItem, Option<List<Recipient>> _attributes)
        {
            var recipients = new HashSet<string>();

            foreach (var recipient in _attributes.IfNone(new List<Recipient>()))
            {
                var emailAddress = GetAttributeValue(workItem, recipient.Value, SolveAddresses);
                if (!string.IsNullOrEmpty(emailAddress) && IsValidEmail(emailAddress))
                    recipients.Add(emailAddress);
            }

            return recipients;
        }

        /// <summary>
        /// Replaces each tag with its resolved value; a tag whose attribute is missing, unmatched
        /// in the schema, or a File or Image becomes an empty string, so "Hi &lt;X&gt;" with no X
        /// gives "Hi ". A repeated tag is replaced everywhere on its first pass.
        /// </summary>
        public static string SolveWithString(CWorkItem workItem, string stringWithTags)
        {
            var newString = stringWithTags;

            foreach (var attribute in GetTagsFromString(stringWithTags))
            {
                var innerAttribute = attribute.Replace("<", "").Replace(">", "");
                var attributeValue = GetAttributeValue(workItem, innerAttribute);
                newString = newString.Replace(attribute, attributeValue);
            }

            return newString;
        }

        /// <summary>
        /// Collects the files referenced by tags in the content; only File and Image properties
        /// contribute, and a tag appearing twice adds its files twice.
        /// </summary>
        public static List<FileUploadRecord> GetAttachmentsFromContentAttributes(CWorkItem workItem, string content)
        {
            var files = new List<FileUploadRecord>();
            foreach (var attribute in GetTagsFromString(content))
            {
                var innerAttribute = attribute.Replace("<", "").Replace(">", "");
                var attachments = GetPropertyForAttachments(workItem, innerAttribute);
                files.AddRange(attachments);
            }

            return files;
        }

        #endregion Public Methods

        #region Private Methods

        private static string[] GetTagsFromString(string stringWithTags)
        {
            // Returns the tags with their brackets, in order of appearance, duplicates included.
            return Regex.Matches(stringWithTags, TagsPattern).Cast<Match>().Select(m => m.Value).ToArray();
        }

        /// <summary>
        /// Returns an empty string unless the attribute has a value and a schema property of the
        /// same name that is not a File or Image. Order matters: a workflow user entity also passes
        /// IsParameterOrSystemEntity, so with solveAddresses false it resolves to its entity's
        /// display attribute instead of its contact e-mail.
        /// </summary>
        private static string GetAttributeValue(CWorkItem workItem, string AttributeName, bool solveAddresses = false)
        {
            var value = "";
            var attribute = workItem.Scope.getXPath(AttributeName);
            if (attribute != null)
            {
                var schema = GetAdhocDataSchemaFromWorkItem(workItem);
                AdhocDataSchemaProperty property = null;
                // If no schema property matches the name, property stays null and the value stays
                // an empty string.
                property = GetDataSchemaProperty(AttributeName, schema, property);
                if (property != null && property.Type != AdhocPropertyType.File && property.Type != AdhocPropertyType.Image)
                {
                    if (IsWfUserEntity(attribute, property) && solveAddresses)
                    {
                        value = GetAttributeValueFromWorkItem(workItem, AttributeName, "contactEmail");
                    }
                    else if (IsParameterOrSystemEntity(attribute, property))
                    {
                        // The related entity definition tells which attribute holds its display
                        // value, which is then read as AttributeName.DisplayAttrib from the scope.
                        var entity = CEntityManager.GetEntity(property.RelatedEntity.Value);
                        value = GetAttributeValueFromWorkItem(workItem, AttributeName, entity.DisplayAttrib);
                    }
                    else if (IsPredefined(attribute, property))
                    {
                        // User-sourced entities keep their value under the "value" key of their
                        // data.
                        value = ((GenericBaseEntity)attribute).Data["value"].ToString();
                    }
                    else
                    {
                        value = attribute.ToString();
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Same lookup as GetAttributeValue, but only Image and File properties produce records;
        /// any other type, a missing value or an unmatched schema gives an empty list.
        /// </summary>
        public static List<FileUploadRecord> GetPropertyForAttachments(CWorkItem workItem, string AttributeName)
        {
            var files = new List<FileUploadRecord>();
            var attribute = workItem.Scope.getXPath(AttributeName);
            if (attribute != null)
            {
                var schema = GetAdhocDataSchemaFromWorkItem(workItem);
                AdhocDataSchemaProperty property = null;
                property = GetDataSchemaProperty(AttributeName, schema, property);

                if (property != null && property.Type == AdhocPropertyType.Image)
                {
                    AddImageToAttachmentList(files, attribute);
                }
                else if (property != null && property.Type == AdhocPropertyType.File)
                {
                    AddFileToAttachmentList(workItem, AttributeName, files, attribute);
                }
            }

            return files;
        }

        /// <summary>
        /// A File property holds a list; its elements are read again from the scope by name and
        /// each is added as a file record. A value that is not a list adds nothing.
        /// </summary>
        private static void AddFileToAttachmentList(CWorkItem workItem, string AttributeName, List<FileUploadRecord> files, object attribute)
        {

            if (IsFileUpload(attribute))
            {
                foreach (var file in (workItem.Scope.getXPath(AttributeName) as PrirenorArrayList))
                {
                    AddFile(files, file);
                }
            }
        }

        /// <summary>
        /// An Image property holds a single record rather than a list.
        /// </summary>
        private static void AddImageToAttachmentList(List<FileUploadRecord> files, object attribute)
        {
            if (IsImage(attribute))
                AddFile(files, attribute);
        }

        /// <summary>
        /// Each element is cast to GenericFileUploadRecord, which throws for any other type; a
        /// record with an empty Guid or no file name is dropped.
        /// </summary>
        private static void AddFile(List<FileUploadRecord> files, object file)
        {
            var fileUploadRecord = GetFileUploadRecordFromGenericFileUploadRecord((GenericFileUploadRecord)file);
            if (fileUploadRecord.GetGuid() != Guid.Empty && !string.IsNullOrEmpty(fileUploadRecord.getFileName()))
                files.Add(fileUploadRecord);
        }

        /// <summary>
        /// Copies id, content and file name into a new FileUploadRecord; a null source returns a
        /// new record with nothing copied.
        /// </summary>
        private static FileUploadRecord GetFileUploadRecordFromGenericFileUploadRecord(GenericFileUploadRecord genericFileUploadRecord)
        {
            var fileUploadRecord = new FileUploadRecord();
            if (genericFileUploadRecord != null)
            {
                fileUploadRecord.SetGuid(genericFileUploadRecord.GetGuid());
                fileUploadRecord.setData(genericFileUploadRecord.GetData());
                fileUploadRecord.setFileName(genericFileUploadRecord.GetFileName());
            }

            return fileUploadRecord;
        }

        private static bool IsFileUpload(object attribute)
        {
            return attribute is PrirenorArrayList;
        }

        private static bool IsImage(object attribute)
        {
            return attribute is GenericFileUploadRecord;
        }

        /// <summary>
        /// Reads a sub-attribute by the dotted path, for example Owner.contactEmail. Any exception
        /// while reading, including ToString on a null result, gives an empty string.
        /// </summary>
        private static string GetAttributeValueFromWorkItem(CWorkItem workItem, string AttributeName, string displayAttribute)
        {
            var value = "";
            try
            {
                value = workItem.Scope.getXPath(AttributeName + "." + displayAttribute).ToString();
            }
            catch (Exception) { }
            return value;
        }

        /// <summary>
        /// Only entities whose schema source is User count as predefined.
        /// </summary>
        private static bool IsPredefined(object attribute, AdhocDataSchemaProperty property)
        {
            if (attribute is IBaseEntity)
            {
                return property.Source == AdhocPropertySourceType.User;
            }
            return false;
        }

        /// <summary>
        /// Shared test for related entities: the value is an entity, the property names a related
        /// entity, and its source is Undefined. IsParameterOrSystemEntity and IsWfUserEntity both
        /// rely on it.
        /// </summary>
        private static bool GetEntityValidations(object attribute, AdhocDataSchemaProperty property)
        {
            if (attribute is IBaseEntity)
            {
                if (property.RelatedEntity.HasValue)
                {
                    return property.Source == AdhocPropertySourceType.Undefined;
                }
            }
            return false;
        }

        private static bool IsParameterOrSystemEntity(object attribute, AdhocDataSchemaProperty property)
        {
            return GetEntityValidations(attribute, property);
        }

        private static bool IsWfUserEntity(object attribute, AdhocDataSchemaProperty property)
        {
            if (GetEntityValidations(attribute, property))
            {
                return property.RelatedEntity.Equals(GUIDWFUSER);
            }
            return false;
        }

        /// <summary>
        /// Scans all properties and returns the last one whose name equals newValue exactly, case
        /// included; with no match the passed-in property, here null, comes back.
        /// </summary>
        private static AdhocDataSchemaProperty GetDataSchemaProperty(string newValue, AdhocDataSchema schema, AdhocDataSchemaProperty property)
        {
            foreach (var prop in schema.Properties)
            {
                if (prop.Name.Equals(newValue))
                {
                    property = prop;
                }
            }
            return property;
        }

        /// <summary>
        /// A null work item or scope gives an empty schema; otherwise the scope must be an
        /// AdhocCaseScope, as the cast throws for any other scope type.
        /// </summary>
        private static AdhocDataSchema GetAdhocDataSchemaFromWorkItem(CWorkItem workItem)
        {
            var schema = new AdhocDataSchema();
            if (workItem != null && workItem.Scope != null)
            {
                var adhocScope = (AdhocCaseScope)workItem.Scope;
                schema = adhocScope.Schema;
            }
            return schema;
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        #endregion Private Methods
    }
}
