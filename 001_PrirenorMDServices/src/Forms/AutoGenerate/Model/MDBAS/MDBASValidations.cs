/*
 * Builds validation message JSON with the same nesting as the Message and I18N classes,
 * {"message":{"i18n":{"uri","default","languages"}}}, using JSON objects instead of serialized
 * classes.
 */
using Prirenor.UtilCommon.JSON;
using System.Linq;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASValidations : MDBASActionsValidationsBase
    {
        public MDBASValidations()
        {}

        public MDBASValidations(string contextentity):base(contextentity)
        {}

        /// <summary>
        /// Builds a validation message from uri, default text and languages
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="defaultText"></param>
        /// <param name="languages"></param>
        /// <returns></returns>
        public JSONObject GetJSONObjectValidationCommand(string uri, string defaultText, JSONObject languages)
        {
            // The i18n part is built first and then wrapped twice, once under "i18n" and once
            // under "message".
            var i18n = I18NCreator(uri, defaultText, languages);
            JSONObject children = new JSONObject();
            children.put("i18n", i18n);
            JSONObject message = new JSONObject();
            message.put("message", children);

           
            return message;
        }

        /// <summary>
        /// Static, so it can build the i18n object without an instance; the languages object is
        /// inserted as given.
        /// </summary>
        public static JSONObject I18NCreator(string uri, string defaultText, JSONObject languages)
        {
            JSONObject res = new JSONObject();
            res.put("uri", uri);
            res.put("default", defaultText);
            res.put("languages", languages);
            return res;
        }
    }
}
