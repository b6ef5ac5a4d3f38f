using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.Render.JQuery.Model;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View.Views;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Controller to manage the letter update
    /// It requires data POSTed from a FORM tag.
    /// </summary>
    internal class UpdateLetterController : Controller
    {
        #region Attributes
        /// <summary>
        /// Logging attribute
        /// 
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(UpdateLetterController));
        #endregion 
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the controller
        /// 
        /// </summary>
        /// <param name="credential">The credential.</param>
        public UpdateLetterController(CCredential credential)
            : base(credential)
        {
        }

        #endregion
        #region Controller Members

        /// <summary>
        /// Post process POST values
        /// 
        /// </summary>
        /// <param name="action">Action triggered by request</param>
        /// <param name="renderContext">Render data context</param>
        /// <param name="contextValues">Request param values</param>
        /// <param name="data">Data from HTTP POST</param>
        protected override void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            // The body is read raw here, so any earlier form values are discarded and replaced by
            // a single data entry.
            log.LogParameters("PostProcessValues", renderContext, contextValues, data);
            // Get the HTTP request
            HttpRequest request = renderContext.Request;

            // Cleanup POST vars
            data.Clear();

            UTF8Encoding encoding = new UTF8Encoding();
            // BinaryRead reads the whole request body; the body is decoded as UTF-8, so bytes that
            // are not valid UTF-8 become replacement characters.
            string load = encoding.GetString((request.BinaryRead(request.TotalBytes)));

            ValueTO valueTO = new ValueTO();

            // The content is stored under the data child of the letter xpath sent in h_xpath.
            var p = XPathUtil.concatXPath((string)contextValues["h_xpath"], "data");
            valueTO.Xpath = p;

            // The text is encoded again as UTF-8 and stored as a signed byte array.
            valueTO.Value = Prirenor.UtilCommon.UtilCommons.ArrayConvertToSByte(encoding.GetBytes(load)
                );

            data.Add(valueTO);
        }

        #endregion
    }
}
