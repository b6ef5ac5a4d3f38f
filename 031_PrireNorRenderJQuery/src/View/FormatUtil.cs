/*
 * Converts values between server-side objects and the strings or JSON values exchanged with the
 * browser. On the way out, FormatToHTML and FormatToXML produce plain strings, and the recursive
 * GetJSONValue turns dates, collections, response objects and entity references into JSONObject
 * and JSONArray trees. On the way in, FormatFromHTML turns posted strings back into typed values
 * and resolves escaped JSON business keys to surrogate keys through the entity manager. Each
 * instance shares a lazily built culture and a globalization helper bound to a time zone. That
 * helper shifts dates between server and client time whenever a date control has its showTime
 * property set.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using Prirenor.BusinessEntities.Forms;
    using Prirenor.DA.Defs;
    using Prirenor.DA.Defs.OracleSpecific;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.JSON;
    using PrireNor.Authentication;
    using PrireNor.BL;
    using PrireNor.Defs;
    using PrireNor.Defs.BL;
    using PrireNor.EntityManager;
    using PrireNor.EntityManager.Entities;
    using PrireNor.EntityManager.Util;
    using PrireNor.Globalization.TimeZone;
    using PrireNor.Render.JQuery.ExceptionManagement;
    using PrireNor.Render.JQuery.Metadata;
    using PrireNor.Render.JQuery.Model.Controls;
    using PrireNor.Render.JQuery.Model.Response;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.Resources;
    using PrireNor.Web.Interfaces.Entities.Model;
    using PrireNor.WFES.Query.Facade;
    using BaseException = PrireNor.Render.JQuery.ExceptionManagement.BaseException;
    using PrireNor.Render.JQuery.Metadata.Entities;
    using PrireNor.Render.JQuery.Model.Response.Ajax;

    /// <summary>
    /// Format utility
    /// </summary>
    public class FormatUtil
    {
        //--

        private CultureInfo _cultureInfo;
        /// <summary>
        /// Kept for the lazy CultureInfo getter, which reads the user's "language" property from
        /// it; it may be null.
        /// </summary>
        private CCredential _credential;
        /// <summary>
        /// Converts dates between server and client time in GetJSONDateValue and FormatFromHTMLAux;
        /// it is set once in the constructor.
        /// </summary>
        private CBLGlobalization _globalization;
        /// <summary>
        /// Assigned only by the ApplicationSettingsFacade getter, on first use.
        /// </summary>
        private IBLApplicationSettings _applicationSettingsFacade;

        //--

        private static RenderTrace _log = new RenderTrace(typeof(FormatUtil));

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatUtil"/> class.
        /// Initialize format util
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="credential">The credential.</param>
        public FormatUtil(CultureInfo cultureInfo, CCredential credential)
        {
            // Without a credential the globalization helper is built from the current Olson time
            // zone name instead of the user's.
            if (credential != null)
            {
                _globalization = new CBLGlobalization(credential.TimeZoneName, "");
            }
            else
            {
                _globalization = new CBLGlobalization(OlsonTimeZone.CurrentTimeZone.Name, "");
            }

            // A null cultureInfo is allowed; the CultureInfo property then builds one on first
            // read and caches it here.
            _cultureInfo = cultureInfo;
            _credential = credential;
        }

        public IBLApplicationSettings ApplicationSettingsFacade
        {
            get
            {
                // Created on first read and reused by every later call on this instance.
                if (_applicationSettingsFacade == null)
                {
                    _applicationSettingsFacade = new CBLApplicationSettings();
                }

                return _applicationSettingsFacade;
            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                // The culture is built only once per instance. A language id on the credential
                // picks the culture through CLanguageManager; otherwise the GlobalCulture app
                // setting is used. Any exception in this lookup, or an empty setting, falls back
                // to "en".
                if (_cultureInfo == null)
                {
                    var culture = string.Empty;
                    object languageId = null;

                    try
                    {
                        if (_credential != null)
                        {
                            languageId = _credential.UserProperties["language"];
                        }

                        // The property is read again here rather than reusing languageId; a
                        // non-numeric value makes Convert.ToInt32 throw, and the catch then
                        // selects "en".
                        if (!languageId.IsNull())
                        {
                            var id = Convert.ToInt32(_credential.UserProperties["language"].ToString());
                            culture = new CLanguageManager().GetLanguage(id).CultureName;
                        }
                        else
                        {
                            // Retrieve current culture info
                            culture = ApplicationSettingsFacade.GetAppSetting("GlobalCulture");
                            if (culture.Length == 0)
                            {
                                culture = "en";
                            }
                        }
                    }
                    catch
                    {
                        culture = "en";
                    }

                    try
                    {
                        // CreateSpecificCulture maps a neutral name to a specific culture, so "en"
                        // becomes en-US; an unknown name throws and falls back to "en".
                        _cultureInfo = CultureInfo.CreateSpecificCulture(culture);
                    }
                    catch
                    {
                        _cultureInfo = CultureInfo.CreateSpecificCulture("en");
                    }

                    // Set the short date pattern
                    var shortPattern = ApplicationSettingsFacade.GetAppSetting("GlobalCultureShortDatePattern", string.Empty);
                    // The pattern overrides run only while the culture is being built here, so a
                    // CultureInfo passed to the constructor is returned without them; an empty
                    // setting keeps the culture's own pattern.
                    if (shortPattern != string.Empty)
                    {
                        _cultureInfo.DateTimeFormat.ShortDatePattern = shortPattern;
                    }

                    // Set the short time pattern
                    var shortTimePattern = ApplicationSettingsFacade.GetAppSetting("GlobalCultureShortTimePattern", string.Empty);
                    if (shortTimePattern != string.Empty)
                    {
                        _cultureInfo.DateTimeFormat.ShortTimePattern = shortTimePattern;
                    }

                    // Set the long date pattern
                    var longPattern = ApplicationSettingsFacade.GetAppSetting("GlobalCultureLongDatePattern", string.Empty);
                    if (longPattern != string.Empty)
                    {
                        _cultureInfo.DateTimeFormat.LongDatePattern = longPattern;
                    }

                    var twoDigitYearMax = ApplicationSettingsFacade.GetAppSetting("GlobalCulture_TwoDigitYearMax", string.Empty);
                    if (twoDigitYearMax != string.Empty)
                    {
                        // TwoDigitYearMax sets the century of two-digit years: with 2049, "49"
                        // parses as 2049 and "50" as 1950. This conversion is outside the try
                        // blocks, so a non-numeric setting throws from the getter.
                        _cultureInfo.Calendar.TwoDigitYearMax = Convert.ToInt32(twoDigitYearMax);
                    }
                }

                return _cultureInfo;
            }
        }

        /// <summary>
        /// Formats from c# object to html string
        /// </summary>
        /// <param name="value">C# object</param>
        /// <returns>The string to be rendered</returns>
        public string FormatToHTML(object value)
        {
            // Null becomes an empty string, and a DateTime uses the culture's general pattern
            // (short date plus long time). A bool becomes "1" or "0", which FormatFromHTMLAux
            // reads back as true or false. Anything else goes through ToString.
            _log.LogParameters("FormatToHTML", value);
            string result;
            if (value == null)
            {
                result = string.Empty;
            }
            else if (value is DateTime)
            { 
                result = ((DateTime)value).ToString(CultureInfo);
            }
            else if (value is bool)
            {
                result = (bool)value ? "1" : "0";
            }
            else
            {
                result = value.ToString();
            }

            _log.LogReturnValue("FormatToHTML", result);
            return result;
        }

        /// <summary>
        /// Formats from c# to XML string
        /// </summary>
        /// <param name="value">C# object</param>
        /// <returns>The string to be rendered</returns>
        public static string FormatToXML(object value, EDataType dataType)
        {
            // A null value always gives an empty string, whatever the data type.
            _log.LogParameters("FormatToXML", value, dataType);
            string result = null;
            if (value == null)
            {
                result = string.Empty;
            }
            else
            {
                // Numeric, text, file and boolean types go through ToString. Date types use the
                // xmlDateFormat pattern and need value to be a DateTime, or the cast throws
                // InvalidCastException.
                switch (dataType)
                {
                    case EDataType.Int:
                    case EDataType.SmallInt:
                    case EDataType.Int32:
                    case EDataType.BigInt:
                    case EDataType.Decimal:
                    case EDataType.Float:
                    case EDataType.Currency:
                    case EDataType.Double:
                    case EDataType.Real:
                        result = value.ToString();
                        break;

                    case EDataType.SmallDateTime:
                    case EDataType.DateTime:
                        result = ((DateTime)value).ToString(PrireNor.Defs.DateTimeDefinitions.xmlDateFormat);
                        break;

                    case EDataType.Text:
                    case EDataType.FilledText:
                    case EDataType.File:
                    case EDataType.Boolean:
                        result = value.ToString();
                        break;
                }
            }

            // Any dataType not listed in the switch leaves result null and ends in an
            // ArgumentException.
            if (result == null)
            {
                throw new ArgumentException();
            }

            _log.LogReturnValue("FormatToHTML", result);
            return result;
        }

        /// <summary>
        /// Checks if the control's option "show hour" in date type attributes is enabled
        /// </summary>
        /// <param name="control">The control in case this is a basic render control</param>
        /// <param name="indexInCollection">The control's index in collection</param>
        /// <param name="guidRequest">The render control's guid in case this is a rendercontrol</param>
        /// <returns>If  option "show hour" in date type attributes is enabled or not</returns>
        public static bool IsPropertyShowTimeEnabled(BasicControl control, int? indexInCollection = null, string guidRequest = null)
        {
            // Reads showTime from the control itself or, for a join grid, from one child picked by
            // position or by render guid. Only a boxed bool true enables it.
            _log.LogParameters("IsPropertyShowTimeEnabled", control);

            object result = null;

            var showTime = false;

            if (control != null)
            {
                if (IsJoinGrid(control))
                {
                    var children = ((ContainerControl)control).ChildControls;

                    // A positive index picks a child by 1-based position, so indexInCollection 2
                    // reads children[1]. A null, zero or negative index uses the guid lookup
                    // instead.
                    if (IndexIsNotSurrogateKey(indexInCollection))
                    {
                        // An index beyond the child count, or a missing child list, leaves result
                        // null and so gives false.
                        if ((indexInCollection <= children?.Count) && (indexInCollection.HasValue && children?.Count != null))
                        {
                            result = children[(int)indexInCollection - 1].GetPropertyValue("showTime");
                        }
                    }
                    else
                    {
                        // Yields false if no child has the requested guid, since Find returns null.
                        result = children.Find(x => ((RenderControl)x).GuidRender == guidRequest)?.GetPropertyValue("showTime");
                    }
                }
                else
                {
                    result = control.GetPropertyValue("showTime");
                }

                // A string "true" or any non-bool property value gives false.
                showTime = (result is bool) && Convert.ToBoolean(result);
                _log.LogReturnValue("IsPropertyShowTimeEnabled", showTime);
            }

            // A null control returns false without logging a return value.
            return showTime;
        }

        /// <summary>
        /// Zero counts as no position here, so the zero-based indexes passed by GetJSONValue for a
        /// collection's first element go to the guid lookup.
        /// </summary>
        private static bool IndexIsNotSurrogateKey(int? index)
        {
            return index.HasValue && index.Value > 0;
        }

        private static bool IsJoinGrid(BasicControl control)
        {
            // Only a ContainerControl with RenderType.Join is treated as a grid whose date
            // settings live on its children.
            return (control is ContainerControl) && ((ContainerControl)control).RenderType == RenderType.Join;
        }

        public object GetJSONDateValue(BasicControl control, DateTime dateTime, int? indexInCollection, string guidRequest = null)
        {
            // The date is shifted from server to client time only when showTime applies, so a
            // date-only value is sent as stored. Both cases are written with jsonDateTimeFormat,
            // the pattern FormatFromHTMLAux parses when the value comes back.
            if (IsPropertyShowTimeEnabled(control, indexInCollection, guidRequest))
            {
                dateTime = _globalization.ServerDateToClientDate(dateTime);
            }

            var dateFormat = DateTimeDefinitions.jsonDateTimeFormat;
            return dateTime.ToString(dateFormat);
        }

        public object GetJSONDoubleValue(double value)
        {
            // Infinity is sent as its ToString text rather than a number. NaN is not tested for
            // and passes through Math.Round unchanged.
            if (double.IsInfinity(value))
            {
                return value.ToString();
            }
            else
            {
                // Keeps at most 15 decimals: 0.1 + 0.2 (0.30000000000000004) becomes 0.3.
                return Math.Round(value, 15);
            }
        }

        public object GetJSONValue(object propertyValue)
        {
            // With no control, IsPropertyShowTimeEnabled is false, so dates converted through this
            // overload are never time-zone shifted.
            return this.GetJSONValue(null, propertyValue, null);
        }

        public object GetJSONValue(BasicControl control, object propertyValue, int? indexInCollection = null, string guidRequest = null)
        {
            _log.LogParameters("GetJSONValue", propertyValue);

            // The first matching type branch below reshapes the value. The steps after the chain
            // (double rounding, OracleNumber, XPath, NonGeneratedEntity, EntityTemplateData) then
            // run on the branch's output or on the untouched input. Null and DBNull both give
            // null.
            var result = propertyValue;

            if (result == null || result == DBNull.Value)
            {
                return null;
            }

            // This check comes before ICollection because a byte array is also an ICollection and
            // would otherwise become an array of numbers.
            if (result is byte[])
            {
                result = Convert.ToBase64String((byte[])result);
            }
            else if (result is ICollection)
            {
                var resultArray = new JSONArray();
                var collection = (ICollection)result;

                var indexCollection = 0;
                foreach (var item in collection)
                {
                    var itemJson = this.GetJSONValue(control, item, indexCollection++, guidRequest);
                    resultArray.put(itemJson);
                }

                result = resultArray;
            }
            else if (result is ArrayList)
            {
                var resultArray = new JSONArray();
                var collection = (ArrayList)result;

                var indexCollection = 0;
                foreach (var item in collection)
                {
                    var itemJson = this.GetJSONValue(control, item, indexCollection++, guidRequest);
                    resultArray.put(itemJson);
                }

                result = resultArray;
            }
            else if (result is ComplexPropertyValue)
            {
                // Each property value is converted with index 0, so in a join grid a date inside
                // resolves showTime through guidRequest.
                var resultJson = new JSONObject();
                var complexProperty = result as ComplexPropertyValue;

                foreach (var key in complexProperty.PropertyValues.Keys)
                {
                    var item = complexProperty.PropertyValues[key];
                    var itemJson = this.GetJSONValue(control, item, 0, guidRequest);
                    resultJson.put(key, itemJson);
                }

                result = resultJson;
            }
            else if (result is ListItemData)
            {
                var resultJson = new JSONObject();
                var listItemData = result as ListItemData;

                // A BusinessKeyVO id is written as URI-escaped JSON, the "%7B" form that
                // FormatFromHTML recognises and resolves back to a surrogate key. Other ids are
                // stored as they are.
                var entityKey = listItemData.Id as BusinessKeyVO;
                if (entityKey != null)
                {
                    var serializer = new JSONValuesAssembler();
                    resultJson.put("id", Uri.EscapeDataString(serializer.GetJsonValue(entityKey).ToString()));
                }
                else
                {
                    resultJson.put("id", listItemData.Id);
                }

                object value = null;
                // Several values become a JSON array, one value is unwrapped, and no values give a
                // null "value". These calls pass neither index nor guid.
                if (listItemData.Values.Count > 1)
                {
                    value = this.GetJSONValue(control, listItemData.Values);
                }
                else if (listItemData.Values.Count == 1)
                {
                    value = this.GetJSONValue(control, listItemData.Values[0]);
                }

                resultJson.put("value", value);

                result = resultJson;
            }
            else if (result is DateTime)
            {
                result = this.GetJSONDateValue(control, (DateTime)result, indexInCollection, guidRequest);
            }
            else if (result is ValidationResponseVO)
            {
                // The type comes from ShowMessagesAlert, and case context values are added only
                // when the nested context is a ProcessCaseResponseVO. The messages are copied in
                // order into an array.
                var validationResponse = result as ValidationResponseVO;
                var jsonobj = new JSONObject();

                SetMessageType(validationResponse, jsonobj);
                jsonobj.put("action", validationResponse.Action);
                this.AddResponseContextValues(jsonobj, validationResponse.ResponseContextVO);

                var jsonArrayMessages = new JSONArray();
                foreach (var message in validationResponse.Messages)
                {
                    jsonArrayMessages.put(message);
                }

                jsonobj.put("messages", jsonArrayMessages);
                result = jsonobj;
            }
            else if (result is ResponseContextVO)
            {
                var responseContext = result as ResponseContextVO;
                var jsonobj = new JSONObject();

                // A plain response context is always reported as success; an AddRelationResponseVO
                // also adds the related entity id as text.
                jsonobj.put("type", "success");
                jsonobj.put("action", responseContext.Action);
                this.AddResponseContextValues(jsonobj, responseContext);

                if (responseContext is AddRelationResponseVO)
                {
                    jsonobj.put("idEntity", ((AddRelationResponseVO)responseContext).IdEntityContext.ToString());
                }

                result = jsonobj;
            }
            else if (result is ProcessEntityResponseVO)
            {
                var processEntityResponse = result as ProcessEntityResponseVO;
                var jsonobj = new JSONObject();

                jsonobj.put("action", processEntityResponse.Action);
                jsonobj.put("type", "success");
                jsonobj.put("IdScope", processEntityResponse.IdScope);

                // For an AddRelationEntityResponseVO whose surrogate key is still 0, the entity
                // context id is sent as text instead. Otherwise the numeric surrogate key is sent.
                if (result is AddRelationEntityResponseVO && processEntityResponse.IdSurrogateKeyValue == 0)
                {
                    jsonobj.put("idEntity", (result as AddRelationEntityResponseVO).IdEntityContext.ToString()); // we look for surrogateKeyValue
                }
                else
                {
                    jsonobj.put("idEntity", processEntityResponse.IdSurrogateKeyValue);
                }

                result = jsonobj;
            }
            else if (result is BusinessKeyWithIdVO)
            {
                // Only the id of a BusinessKeyWithIdVO is sent, as text.
                result = ((BusinessKeyWithIdVO)result).Id.ToString();
            }
            else if (result is FileUploadRecord)
            {
                var fileRecord = result as FileUploadRecord;
                if (fileRecord != null)
                {
                    var jsonObj = new JSONObject();
                    // The upload id and the parent entity's type id and key let the client tie the
                    // file back to its owning record.
                    jsonObj.put("uploadId", ((BaseEntity)fileRecord).id.ToString());
                    jsonObj.put("fileName", fileRecord.fileName);
                    jsonObj.put("entityId", fileRecord.getParentEntity().getIdEnt());
                    jsonObj.put("entityKey", fileRecord.getParentEntity().getId().ToString());
                    result = jsonObj;
                }
            }

            // These checks run after the type chain, so a double passed in directly is rounded
            // here. Doubles inside collections were already rounded by the recursive calls.
            if (result is double)
            {
                result = this.GetJSONDoubleValue((double)result);
            }
            else
            {
                if (result is OracleNumber)
                {
                    result = result.ToString();
                }
                else if (result is XPathPropertyValue)
                {
                    result = (result as XPathPropertyValue).XPath;
                }
            }

            // A NonGeneratedEntity is reduced to its entity name alone.
            var nonGeneratedEntity = result as NonGeneratedEntity;
            if (nonGeneratedEntity != null)
            {
                result = nonGeneratedEntity.getEntityName();
            }

            var entityTemplateData = result as EntityTemplateData;
            if (entityTemplateData != null)
            {
                var jsonobj = new JSONObject();

                jsonobj.put("guid", entityTemplateData.GuidEntity);
                jsonobj.put("timestamp", entityTemplateData.Timestamp);
                jsonobj.put("surrogatedKey", entityTemplateData.SurrogateKey);

                // templateGuid is written only when GuidTemplate is not null.
                if (entityTemplateData.GuidTemplate != null)
                {
                    jsonobj.put("templateGuid", entityTemplateData.GuidTemplate.ToString());
                }

                var attributes = new JSONObject();
                // Data values are put as they are, without the recursive conversion, so dates in
                // them are neither shifted nor formatted here.
                foreach (var kv in entityTemplateData.Data)
                {
                    attributes.put(kv.Key, kv.Value);
                }

                jsonobj.put("data", attributes);

                result = jsonobj;
            }

            _log.LogReturnValue("GetJSONValue", result);

            return result;
        }

        private static void SetMessageType(ValidationResponseVO validationResponse, JSONObject jsonobj)
        {
            // ShowMessagesAlert picks the "alertMessages" type; otherwise it is
            // "validationMessages".
            if (validationResponse.ShowMessagesAlert)
            {
                jsonobj.put("type", "alertMessages");
            }
            else
            {
                jsonobj.put("type", "validationMessages");
            }
        }

        private void AddResponseContextValues(JSONObject jsonobj, ResponseContextVO responseContextVO)
        {
            // Only a ProcessCaseResponseVO adds anything; any other context leaves jsonobj
            // unchanged. DataChangeSet is omitted when null, and IdEntity is omitted when it is
            // not positive.
            if (responseContextVO is ProcessCaseResponseVO)
            {
                var processCaseResponse = responseContextVO as ProcessCaseResponseVO;
                jsonobj.put("IdCase", processCaseResponse.IdCase);
                jsonobj.put("IdScope", processCaseResponse.IdScope);
                jsonobj.put("CaseNumber", processCaseResponse.CaseNumber);
                if (processCaseResponse.DataChangeset != null)
                {
                    jsonobj.put("DataChangeSet", processCaseResponse.DataChangeset);
                }

                if (processCaseResponse.IdEntity > 0)
                {
                    jsonobj.put("IdEntity", processCaseResponse.IdEntity);
                }
            }
        }

        public object FormatFromHTML(EDataType dataType, string value, BasicControl control)
        {
            _log.LogParameters("FormatFromHTML", dataType, value);

            try
            {
                var isCaseLink = false;
                object businessKey = null;

                // A value starting with "%7B" is treated as an escaped JSON business key, as
                // GetJSONValue writes for list items. It is unescaped and resolved to a surrogate
                // key. If resolution throws, isCaseLink stays false and the already unescaped text
                // goes to type-based parsing.
                if (value != null && value.IndexOf("%7B") == 0)
                {
                    try
                    {
                        value = Uri.UnescapeDataString(value);
                    }
                    catch
                    {
                    }

                    try
                    {
                        businessKey = this.ProcessJSONBusinessKeyValue(value);
                        isCaseLink = true;
                    }
                    catch
                    {
                        isCaseLink = false;
                    }
                }

                // The literal text "null" is treated as a missing value before type-based parsing.
                if (value != null && value == "null")
                {
                    value = null;
                }

                if (!isCaseLink)
                {
                    businessKey = this.FormatFromHTMLAux(dataType, value, control);
                }

                _log.LogReturnValue("FormatFromHTML", businessKey);

                return businessKey;
            }
            catch (InvalidCastException e)
            {
                // Only InvalidCastException is wrapped with the value and data type; other parse
                // errors propagate unchanged.
                throw new Exception($"Unable to parse value ({value}), for dataType {dataType}", e);
            }
        }

        /// <summary>
        /// Resolves a business key to the entity's surrogate key. The flat values are taken in the
        /// BusinessKeys enumeration order and consumed in key-attribute order by
        /// BuildKeyAttributesValues, so these two orders must match.
        /// </summary>
        public int GetEntitySurrogateKey(BusinessKeyVO vo)
        {
            var businessKeys = new Dictionary<string, string>();

            foreach (var attr in vo.BusinessKeys.Keys)
            {
                var valueText = (string)vo.BusinessKeys[attr];
                businessKeys.Add(attr, valueText);
            }

            var businessKeyValues = new object[vo.BusinessKeys.Count];
            vo.BusinessKeys.Values.CopyTo(businessKeyValues, 0);
            var keyAttributeValues = BuildKeyAttributesValues(vo.IdEntity, businessKeyValues);
            var serEntity = CEntityManager.GetEntity(vo.IdEntity, keyAttributeValues);
            // A surrogate key that does not fit in an Int32 makes Convert.ToInt32 throw
            // OverflowException.
            return Convert.ToInt32(serEntity.SurrogateKeyValue);
        }

        private static object[] BuildKeyAttributesValues(int idEntity, object[] businessKey)
        {
            var businessKeyOffset = 0;
            // The offset starts at 0 and is shared by reference with every nested call.
            return BuildKeyAttributesValues(idEntity, businessKey, ref businessKeyOffset);
        }

        /// <summary>
        /// Walks the entity's key attributes in order. A plain attribute takes the next flat value,
        /// and a related-entity attribute recursively consumes that entity's own key values and
        /// stores its surrogate key. For example, key (Country, Code) with Country keyed by IsoCode
        /// and values ["ES","001"]: Country consumes "ES" and its surrogate key fills slot 0, then
        /// Code takes "001". Fewer values than attributes make the array index throw.
        /// </summary>
        private static object[] BuildKeyAttributesValues(int idEntity, object[] businessKey, ref int businessKeyOffset)
        {
            var entity = CEntityManager.GetEntity(idEntity);
            var keyAttributesValues = new object[entity.KeyAttributes.Length];

            for (var i = 0; i < entity.KeyAttributes.Length; i++)
            {
                var keyAttribute = entity.KeyAttributes[i];
                if (keyAttribute.IdRelatedEntity > 0)
                {
                    var relatedEntity = keyAttribute.RelatedEntity;
                    var relatedEntityKeyAttributesValues = BuildKeyAttributesValues(relatedEntity.Id, businessKey, ref businessKeyOffset);
                    var serRelatedEntity = CEntityManager.GetEntity(relatedEntity.Id, relatedEntityKeyAttributesValues);
                    keyAttributesValues[i] = serRelatedEntity.SurrogateKeyValue;
                }
                else
                {
                    keyAttributesValues[i] = businessKey[businessKeyOffset++];
                }
            }

            return keyAttributesValues;
        }

        /// <summary>
        /// Any failure in parsing, conversion or lookup is rethrown as a BaseException.
        /// FormatFromHTML catches it and falls back to plain parsing.
        /// </summary>
        public int ProcessJSONBusinessKeyValue(string value)
        {
            int formatedValue;
            try
            {
                var jsonBusinessKey = new JSONObject(value);
                var serializer = new JSONValuesAssembler();
                var businessKeyVo = serializer.GetBusinessKeyVO(jsonBusinessKey);

                formatedValue = this.GetEntitySurrogateKey(businessKeyVo);
            }
            catch (Exception e)
            {
                throw new BaseException("Complex json object is not supported here");
            }

            return formatedValue;
        }

        private object FormatFromHTMLAux(EDataType dataType, string value, BasicControl control)
        {
            object formatedValue = null;

            switch (dataType)
            {
                case EDataType.Text:
                case EDataType.FilledText:
                case EDataType.File:
                case EDataType.Image:
                case EDataType.LongText:
                    formatedValue = value;
                    break;

                case EDataType.Boolean:
                case EDataType.KeyBoolean:
                    // Only "1" or a case-insensitive "true" give true; any other text gives false.
                    // A null value, including the text "null" cleared earlier, throws
                    // NullReferenceException here.
                    if (value.Equals("1") || value.ToLower().Equals("true"))
                    {
                        formatedValue = true;
                    }
                    else
                    {
                        formatedValue = false;
                    }

                    break;

                case EDataType.Int:
                case EDataType.SmallInt:
                case EDataType.Int32:
                case EDataType.BigInt:
                case EDataType.Currency:
                case EDataType.Float:
                case EDataType.Decimal:
                case EDataType.Double:
                case EDataType.Real:
                    // Numeric text is parsed by NumericFormatter; a GUID that fails numeric
                    // parsing is resolved to a user id.
                    formatedValue = ParseNumberOrCastWFUser(dataType, value);
                    break;

                case EDataType.SmallDateTime:
                case EDataType.DateTime:
                    // Only the control is passed, with no index or guid. A join grid therefore
                    // resolves showTime by a null guid.
                    if (IsPropertyShowTimeEnabled(control))
                    {
                        var dateFormat = DateTimeDefinitions.jsonDateTimeFormat;
                        // With showTime the text must match jsonDateTimeFormat exactly and is
                        // converted from client to server time. Without it the raw string is
                        // returned unparsed.
                        var dateValue = DateTime.ParseExact(value, dateFormat, DateTimeFormatInfo.InvariantInfo);
                        dateValue = _globalization.ClientDateToServerDate(dateValue);

                        // Dates without time must start distict 0 to avoid errors in JS on format.
                        if (dateValue.Hour == 0 && dateValue.Minute == 0 && dateValue.Second == 0 && dateValue.Millisecond == 0)
                        {
                            // Only an exact server midnight is nudged, to 00:00:00.003; a time of
                            // 00:00:00.001 or later stays as parsed.
                            dateValue = dateValue.AddMilliseconds(3);
                        }

                        formatedValue = dateValue;
                    }
                    else
                    {
                        formatedValue = value;
                    }

                    break;

                case EDataType.OracleNumber:
                    // Oracle numbers keep their own type instead of being narrowed to a CLR
                    // number.
                    formatedValue = OracleNumberConverter.FromString(value);
                    break;

                case EDataType.Table:
                case EDataType.Object:
                case EDataType.Geolocation:
                case EDataType.BusinessKeyCollection:
                    // Structured types are returned as a parsed JSONObject; text that is not a
                    // JSON object throws from the constructor.
                    formatedValue = new JSONObject(value);
                    break;

                default:
                    // Any type not listed, including types FormatToXML accepts, is rejected here.
                    throw new BaseException("DataType " + dataType + " not supported");
            }

            return formatedValue;
        }

        private static object ParseNumberOrCastWFUser(EDataType dataType, string value)
        {
            try
            {
                // Numeric parsing is tried first. If it throws and the text is a GUID, the GUID is
                // taken as a user and replaced by that user's id through PrirenorIdUtil. Otherwise
                // the original exception is rethrown.
                return NumericFormatter.ValueOf(dataType, value);
            }
            catch (Exception ex)
            {
                Guid guidUser;
                if (Guid.TryParse(value.ToString(), out guidUser))
                {
                    // Returns ID user to WFUser control
                    return PrirenorIdUtil.GetUser(Guid.Parse(value)).Value;
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// format long date
        /// </summary>
        /// <param name="oDate">date</param>
        /// <param name="bHour">if true show hour</param>
        /// <returns>long date</returns>
        public string FormatLongDate(object oDate, bool bHour)
        {
            // Uses the culture's long date pattern, plus a space and the short time pattern when
            // bHour is set. Convert.ToDateTime accepts a DateTime or parseable text and turns null
            // into DateTime.MinValue.
            string strFormat = CultureInfo.DateTimeFormat.LongDatePattern;
            if (bHour)
            {
                strFormat = strFormat + " " + CultureInfo.DateTimeFormat.ShortTimePattern;
            }

            return System.Convert.ToDateTime(oDate).ToString(strFormat, CultureInfo);
        }
    }
}
