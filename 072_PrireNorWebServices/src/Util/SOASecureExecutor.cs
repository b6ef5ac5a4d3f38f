/*
 * Runs a service action and turns any exception into an error XML reply instead of letting it
 * propagate. A SecureXmlException becomes a PrireNorWSResponse holding only an ErrorMessage. Any
 * other exception becomes a process error. The XmlDocument variant builds it with UtilCommons, and
 * the string variant uses a local template.
 */
using System;
using System.Xml;
using PrireNor.SOA;
using Prirenor.UtilCommon;

namespace PrireNor.Web.Services.Util
{
    class SOASecureExecutor
    {

        #region Static methods

        /// <summary>
        /// Executes Xml Service method as a Delegate and handles exceptions
        /// </summary>
        /// <param name="action">Action to be executed</param>
        /// <returns>Xml document</returns>
        internal static XmlDocument SecureXml(Func<XmlDocument> action)
        {
            // SecureXmlException is caught before the general Exception. C# does not allow a catch
            // for a derived type after the catch for its base.
            try
            {
                return action.Invoke();
            }

            catch (SecureXmlException e)
            {
                // Setting InnerText stores the message as text, so markup characters are escaped
                // when the document is written out.
                var xmlDocument = new XmlDocument();
                var errorMessageElement = xmlDocument.CreateElement("ErrorMessage");
                errorMessageElement.InnerText = e?.Message ?? "Unknown or Unspecified Error";
                var prirenorWSResponseElement = xmlDocument.CreateElement("PrireNorWSResponse");
                prirenorWSResponseElement.AppendChild(errorMessageElement);
                xmlDocument.AppendChild(prirenorWSResponseElement);

                return xmlDocument;
            }
            catch (Exception e)
            {
                // Every exception other than SecureXmlException is reported with error code "1".
                return UtilCommons.BuildProcessErrorXml(e, "1");
            }
        }

        /// <summary>
        /// Secures the XML as string.
        /// </summary>
        /// <param name="action">The action.</param>
        internal static string SecureXml_AsString(Func<XmlDocument> action)
        {
            try
            {
                return action.Invoke().OuterXml;
            }

            catch (SecureXmlException e)
            {
                return BuildSecureErrorXml_AsString(e);
            }
            catch (Exception e)
            {
                return BuildErrorXml_AsString(e);
            }
        }

        #endregion

        #region Private Methods

        private static string BuildSecureErrorXml_AsString(SecureXmlException ex)
        {
            string errorXml =
                @"<PrireNorWSResponse><ErrorMessage>{0}</ErrorMessage></PrireNorWSResponse>";
            string message = ex?.Message ?? "Unknown or Unspecified Error";

            // Escape replaces < > & " and ' so the message cannot break the template: "a<b"
            // becomes "a&lt;b". Braces in the message are safe because it is an argument, not the
            // format.
            return string.Format(errorXml, System.Security.SecurityElement.Escape(message));
        }

        /// <summary>
        /// Fills a fixed single-process reply with processId and processRadNumber 0 and errorCode
        /// 1. Doubled quotes in the verbatim string become plain quotes, so xmlns="""" yields an
        /// empty default namespace.
        /// </summary>
        private static string BuildErrorXml_AsString(Exception ex)
        {
            string resultXml =
                @"<processes xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns=""""><process><processId>0</processId><processRadNumber>0</processRadNumber><processError><errorCode>1</errorCode><errorMessage>{0}</errorMessage></processError></process></processes>";
            string message = ex?.Message ?? "Unknown or Unspecified Error";

            return string.Format(resultXml, System.Security.SecurityElement.Escape(message));
        }

        #endregion

    }
}
