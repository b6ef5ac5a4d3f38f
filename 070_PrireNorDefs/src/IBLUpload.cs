using System;
using System.Collections;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLUpload : IDisposable
    {
        /// <summary>
        /// With scopeEnabled the file is stored by scope; key names the entity record.
        /// </summary>
        string UploadFile(byte[] Filebytes, object oUser, int idCase, long idWorkitem,
            string xPath, string sFileName, int idEnt, long key, bool scopeEnabled);

        /// <summary>
        /// The user is passed as an untyped object, so its type is not checked when the code
        /// compiles.
        /// </summary>
        ArrayList getFileList(object user, int idCase, long idWorkitem, string xPath);
        /// <summary>
        /// Sends a message via mail when attachments are changed on the current workitem
        /// </summary>
        /// <param name="user">current user</param>
        /// <param name="idCase">case number</param>
        /// <param name="idWorkitem">workitem number</param>
        /// <param name="xPath">xpath of the attached documents</param>
        /// <param name="selectedDocuments">selected documents for mail</param>
        /// <param name="sSubject">subject of the mail</param>
        /// <param name="sBody">body of the mail</param>
        /// <param name="sendTo">Address which will recive the email</param>
        /// <param name="customSubject">subject from the email from portal</param>
        /// <param name="customMessage">body from the email from portal</param>
        void SendAttachedDocsMessage(object user, int idCase, long idWorkitem,
            string xPath, ArrayList selectedDocuments, string sSubject,
            string sBody, string sendTo, string customSubject, string customMessage, string radNumber);
    }
}
