using System;
using System.Collections;
using PrireNor.Defs;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the case file uploads (042's CUpload).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CBLUpload : IBLUpload
    {
        public string UploadFile(byte[] Filebytes, object oUser, int idCase, long idWorkitem, string xPath, string sFileName, int idEnt, long key, bool scopeEnabled)
        {
            throw new NotImplementedException();
        }

        public ArrayList getFileList(object user, int idCase, long idWorkitem, string xPath)
        {
            throw new NotImplementedException();
        }

        public void SendAttachedDocsMessage(object user, int idCase, long idWorkitem, string xPath, ArrayList selectedDocuments, string sSubject, string sBody, string sendTo, string customSubject, string customMessage, string radNumber)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
