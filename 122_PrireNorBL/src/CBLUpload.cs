/*
 * Stores, lists and mails the files of a case. UploadFile writes the bytes either into the work
 * item's scope or into the upload storage chosen by the attribute's content type, and returns the
 * stored name. getFileList and SendAttachedDocsMessage both read the case scope at an XPath and
 * accept one record or a collection there. The scope manager is looked up through the service
 * locator on every use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using PrireNor.Defs;
using PrireNor.Defs.Mail;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the case file uploads (042's CUpload): files are kept by 035 (scopes and
    /// upload storage), mailed through 017's mailer.
    /// </summary>
    public class CBLUpload : IBLUpload
    {
        public string UploadFile(byte[] Filebytes, object oUser, int idCase, long idWorkitem, string xPath, string sFileName, int idEnt, long key, bool scopeEnabled)
        {
            // With scopes the file becomes a record of the work item's scope at the XPath (035), kept with the
            // scope; else an upload record of the entity row's attribute in 035's upload storage. The stored name is returned.
            if (scopeEnabled)
            {
                // The scope comes from the work item's idWorkItemScope column. The new record gets
                // its data and name before the scopes in use are persisted.
                IScopeable scope = Scopes.getScope(Convert.ToInt64(BLData.Scalar("SELECT idWorkItemScope FROM WORKITEM WHERE idWorkItem = @idWorkItem", "@idWorkItem", idWorkitem)));
                FileUploadRecord scoped = (FileUploadRecord)scope.addRelation(xPath);
                // Casting through Array lets the byte[] be treated as sbyte[], which the runtime
                // allows for element types of the same size.
                scoped.setXPath("data", (sbyte[])(Array)Filebytes);
                scoped.setXPath("fileName", sFileName);
                Scopes.persistScopesInUse();
                return scoped.getFileName();
            }
            // The attribute name is the last XPath segment, so "Case.Docs.Contract" gives
            // "Contract". A path with no dot is used whole, because LastIndexOf returns -1 and the
            // substring starts at 0.
            DataRow attribute = BLData.Row("SELECT ATTRIB.idAttrib, ATTRIB.idContentType, ENTITY.entName FROM ATTRIB INNER JOIN ENTITY ON ENTITY.idEnt = ATTRIB.idEnt"
                + " WHERE ATTRIB.idEnt = @idEnt AND ATTRIB.attribName = @attribName", "@idEnt", idEnt, "@attribName", xPath.Substring(xPath.LastIndexOf('.') + 1));
            // DBNull becomes a null content type, which is passed to the storage factory and also
            // set on the record.
            Guid? contentType = attribute["idContentType"] == DBNull.Value ? (Guid?)null : new Guid(attribute["idContentType"].ToString());
            IFileUploadDA uploads = FileUploadDAFactory.getFileUploadDA(contentType);
            FileUploadRecord record = uploads.createFileUploadInstance();
            // The record is tied to the entity row given by key, its attribute and its content
            // type before persistUploadRecord stores it.
            record.setParentEntity(BAPropertyUtils.createEntityInstance(attribute["entName"].ToString(), key));
            record.setIdAttrib(Convert.ToInt32(attribute["idAttrib"]));
            record.setIdContentType(contentType);
            record.setFileName(sFileName);
            record.setData((sbyte[])(Array)Filebytes);
            uploads.persistUploadRecord(record);
            return record.getFileName();
        }

        public ArrayList getFileList(object user, int idCase, long idWorkitem, string xPath)
        {
            // The names of the case's files at the XPath (its scope, 035).
            ArrayList names = new ArrayList();
            object records = ((IXPathable)Scopes.getCaseScope(idCase)).getXPath(xPath);
            // Strings are IEnumerable too, so they are wrapped rather than walked character by
            // character. A null result becomes a one-element array holding null, which the type
            // test below skips.
            foreach (object record in records is IEnumerable && !(records is string) ? (IEnumerable)records : new[] { records })
            {
                FileUploadRecord file = record as FileUploadRecord;
                if (file != null)
                {
                    names.Add(file.getFileName());
                }
            }
            return names;
        }

        public void SendAttachedDocsMessage(object user, int idCase, long idWorkitem, string xPath, ArrayList selectedDocuments, string sSubject, string sBody, string sendTo, string customSubject, string customMessage, string radNumber)
        {
            // The chosen files of the case go as attachments (017's mailer) from the temporary folder.
            string folder = Path.Combine(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary), Guid.NewGuid().ToString());
            // A new Guid-named folder per call keeps apart the attachments of sends that use the
            // same file names.
            Directory.CreateDirectory(folder);
            List<string> attachments = new List<string>();
            object records = ((IXPathable)Scopes.getCaseScope(idCase)).getXPath(xPath);
            foreach (object record in records is IEnumerable && !(records is string) ? (IEnumerable)records : new[] { records })
            {
                FileUploadRecord file = record as FileUploadRecord;
                // Matching is by exact file name, as getFileList returns it.
                if (file != null && selectedDocuments.Contains(file.getFileName()))
                {
                    // Path.GetFileName drops any folder part of the stored name, so the copy
                    // always lands in the new folder.
                    string path = Path.Combine(folder, Path.GetFileName(file.getFileName()));
                    // A record whose data is not loaded fetches its contents from the storage of
                    // its content type.
                    sbyte[] data = file.getData() ?? FileUploadDAFactory.getFileUploadDA(file.getIdContentType()).getContents(file);
                    File.WriteAllBytes(path, (byte[])(Array)data);
                    attachments.Add(path);
                }
            }
            // A non-empty custom subject or message is used as given. Otherwise the page text is
            // used, with the case number filled in.
            string subject = string.IsNullOrEmpty(customSubject) ? WithCaseNumber(sSubject, radNumber) : customSubject;
            string body = string.IsNullOrEmpty(customMessage) ? WithCaseNumber(sBody, radNumber) : customMessage;
            ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailWithAttachments(sendTo, subject, body, attachments.ToArray());
        }

        public void Dispose()
        {
        }

        private static IScopeManager Scopes
        {
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service; }
        }

        /// <summary>The page's text with the case number where it asks for it ("{0}").</summary>
        private static string WithCaseNumber(string text, string radNumber)
        {
            // For example, "Case {0} closed" with "R-7" gives "Case R-7 closed". Text without the
            // placeholder, including null, comes back unchanged.
            return (text ?? string.Empty).Contains("{0}") ? string.Format(text, radNumber) : text;
        }
    }
}
