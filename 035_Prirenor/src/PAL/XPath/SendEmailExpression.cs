/*
 * Emails a chosen subset of a case's uploaded files. The constructor splits a JSON array of
 * selections into numeric ids and GUIDs; eval loads the uploads at the XPath, keeps those whose id
 * or GUID was selected, fills subject and body templates taken from the UI resource manager and
 * sends the mail through IMailService. It returns a JSON object whose "success" flag tells whether
 * the template lookup and the sending ran without an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.Injection;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.Defs.Mail;
using PrireNor.EntityManager.Entities;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.UtilCommon;
using Prirenor.MD.BusinessLogic;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.XPath
{
    public class SendEmailExpression : AbstractXPathExpression
    {
        private IScopeable _scope;
        private string _xpathContext;
        private string _xpath;
        private string _to;
        private string _subject;
        private string _message;
        private List<Guid> _selectedFilesGuids;
        private List<long> _selectedFilesIds;


        public SendEmailExpression(object scope,
            string xpathContext,
            string xpath,
            string to,
            string subject,
            string message,
            string selected)
        {
            _scope = scope as IScopeable;
            _xpathContext = xpathContext;
            _xpath = xpath;
            _to = to;
            _subject = subject;
            _message = message;
            JSONArray seectedFilesJson= new JSONArray(selected);
            _selectedFilesGuids=new List<Guid>();
            _selectedFilesIds = new List<long>();


            for (int j = 0; (j < seectedFilesJson.length()); j++)
            {
                long id;
                // An entry that parses as a long is taken as an id; anything else must be GUID
                // text, since Guid.Parse throws FormatException otherwise and construction fails.
                if(long.TryParse(seectedFilesJson.@get(j).ToString(), out id))
                {
                    _selectedFilesIds.Add(id);
                }
                else
                {
                    _selectedFilesGuids.Add(Guid.Parse(seectedFilesJson.@get(j).ToString()));
                }
            }
            
    }

        public override object eval()
        {
            ArrayList files = new ArrayList();
            List<FileUploadRecord> uploads = XPathUtil.LoadDocumentsByXpath(_xpathContext, _xpath, _scope);
            foreach (FileUploadRecord upload in uploads)
            {
                var fileId = upload.getId();
                // The id is checked first; the GUID is read only for uploads whose id was not
                // selected.
                if (_selectedFilesIds.Contains(fileId))
                {
                    files.Add(XPathUtil.WriteFileToSend(upload));
                }
                else
                {
                    var guid = upload.GetGuid();

                    if (_selectedFilesGuids.Contains(guid))
                    {
                        files.Add(XPathUtil.WriteFileToSend(upload));
                    }
                }
            }



            // Loading and writing the files above happen outside this try, so their exceptions
            // propagate; failures from here on become success false.
            try
            {
                // The resource manager is reached by reflection: the static RM property of a type
                // in the "PrireNor.UI" assembly, then its GetString(string) method.
                var resource = System.Reflection.Assembly.Load("PrireNor.UI").GetType("PrireNor.UI.WFBase.CResourceManager"). 
                               GetProperty("RM").GetValue(null, null);

                var getString = resource.GetType().GetMethod("GetString", new Type[] { typeof(string) });
                var subjectTxt = (String)getString.Invoke(resource, new object[] { "SendAttachedDocs_Subject" });
                var messageTxt = (String)getString.Invoke(resource, new object[] { "SendAttachedDocs_Body" });   

                _subject = subjectTxt.Replace("<CustomTag#Subject>",_subject);
                // The caller's subject and message are placed into the template tags, and the body
                // also receives the case id from the scope.
                _message = messageTxt.Replace("<CustomTag#Body>",_message).Replace("<CustomTag#RadNumber>",_scope.IdCase.ToString());
                // ToArray(typeof(string)) needs every written file entry to be a string; otherwise
                // it throws, which is caught below as success false.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailWithAttachments(_to, _subject, _message, (string[])files.ToArray(typeof(string)));
                return new JSONObject("{ \"success\": true }");
            }
            catch (Exception)
            {
                return new JSONObject("{ \"success\": false }");
            }

           
        }
    }
}
