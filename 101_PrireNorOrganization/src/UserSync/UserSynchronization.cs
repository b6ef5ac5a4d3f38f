/*
 * Holds a user-sync payload: attribute definitions that map source to target attribute names, and
 * data rows whose hashJson string carries one user's attributes. Setting a row's hashJson parses
 * it once into a JObject and a UserSyncRecord, which ValidateRequiredAttributes and
 * CalculateUserProperties then read. GetRequeridedAttributesDefinitions supplies the required
 * definitions that validation checks against each row. CalculateUserProperties writes its result
 * into the parsed user, so hashJson must be set first.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Organization.SCIM.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.UserSync
{
    public class UserSynchronization
    {
        [JsonProperty("definition")]
        public List<Definition> Definitions { get; set; }
        [JsonProperty("data")]
        public List<Data> Data { get; set; }

        [JsonProperty("dataCount")]
        public int DataCount { get; set; }

        /// <summary>
        /// Returns a lazy filter over Definitions, so the list's contents at enumeration time
        /// decide the result; a null list gives an empty sequence.
        /// </summary>
        public IEnumerable<Definition> GetRequeridedAttributesDefinitions()
        {
            IEnumerable<Definition> requiredAttributes = Enumerable.Empty<Definition>();
            if (Definitions != null)
            {
                requiredAttributes = Definitions.Where(x => x.IsRequired);
            }

            return requiredAttributes;
        }

        public JObject ToJson()
        {
            return Newtonsoft.Json.Linq.JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }

    public class Definition
    {
        [JsonProperty("sAttr")]
        public string SourceAttribute { get; set; }

        [JsonProperty("tAttr")]
        public string TargetAttribute { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("required")]
        public bool IsRequired { get; set; }

        [JsonProperty("extended")]
        public bool IsExtended { get; set; }

    }

    public class Data
    {
        /// <summary>
        /// Both cached forms are derived from _hashJson by the setter below and are not assigned
        /// anywhere else.
        /// </summary>
        private UserSyncRecord _user;
        private string _hashJson;
        private JObject _hashJsonAsJson;

        private const string MANAGER_PROPERTY = "manager";

        [JsonProperty("hashPkey")]
        public string HashPkey { get; set; }

        [JsonProperty("timeStamp")]
        public string TimeStamp { get; set; }

        [JsonProperty("hashJson")]
        public string HashJsonAsString
        {
            get => _hashJson;
            // Null or empty input stores the string but keeps any previously parsed JObject and
            // user; non-empty text that is not a JSON object makes JObject.Parse throw.
            set
            {
                _hashJson = value;
                if (!string.IsNullOrEmpty(_hashJson))
                {
                    _hashJsonAsJson = JObject.Parse(_hashJson);
                    _user = _hashJsonAsJson.ToObject<UserSyncRecord>();
                }
            }
        }

        [JsonIgnore]
        public UserSyncRecord User => _user;

        [JsonIgnore]
        public JObject HashJsonAsJson => _hashJsonAsJson;

        /// <summary>
        /// Checks each required definition's target attribute against the parsed JSON and stops at
        /// the first failure, naming it in MissingAttribute. An empty requirement list yields
        /// IsValid true; a row whose hashJson was never set yields false with no attribute named.
        /// </summary>
        public ValidateRequiredAttributesResponse ValidateRequiredAttributes(IEnumerable<Definition> requiredAttributes)
        {
            ValidateRequiredAttributesResponse validateAttributesResponse = new ValidateRequiredAttributesResponse();
            if (HashJsonAsJson != null)
            {
                foreach (var requieredAttribute in requiredAttributes)
                {
                    // Lookup is by exact key, so a tAttr that differs from the JSON key only in
                    // case counts as missing.
                    if (HashJsonAsJson.TryGetValue(requieredAttribute.TargetAttribute, out var tokenAttribute))
                    {
                        // Concatenating with "" turns the token into its text, so a present but
                        // empty string value fails the same way as an absent key.
                        if (string.IsNullOrEmpty(tokenAttribute + ""))
                        {
                            validateAttributesResponse.IsValid = false;
                            validateAttributesResponse.MissingAttribute = requieredAttribute.TargetAttribute;
                            return validateAttributesResponse;
                        }
                        else
                            continue;
                    }
                    else
                    {
                        validateAttributesResponse.IsValid = false;
                        validateAttributesResponse.MissingAttribute = requieredAttribute.TargetAttribute;
                        return validateAttributesResponse;
                    }
                }

                validateAttributesResponse.IsValid = true;
                return validateAttributesResponse;
            }

            validateAttributesResponse.IsValid = false;
            return validateAttributesResponse;
        }

        /// <summary>
        /// Builds a five-column USER_PROPERTIES table with one row per configured property that has
        /// a value in the user's JSON, then assigns it to User.UserProperties. Without parsed JSON
        /// it returns before assigning, leaving the user's properties untouched. With an empty
        /// property list the user gets an empty table.
        /// </summary>
        public void CalculateUserProperties(IEnumerable<Prirenor.Metadata.Entities.UserProperties.UserProperty> userPropertiesList, PrireNor.Organization.SCIM.Util.ISCIMUtil util, IUserPropertyManager userPropertyManager)
        {
            DataTable userPropertiesDT = new DataTable("USER_PROPERTIES");
            userPropertiesDT.Columns.Add("domain");
            userPropertiesDT.Columns.Add("userName");
            userPropertiesDT.Columns.Add("propertyName");
            userPropertiesDT.Columns.Add("value");
            userPropertiesDT.Columns.Add("dataType");

            if (HashJsonAsJson == null) return;

            var nonIntegratedProperties = userPropertiesList;

            if (nonIntegratedProperties.ToList().Count > 0)
            {
                foreach (var props in nonIntegratedProperties)
                {
                    // UserId is never stored as a property row.
                    if (props.CatalogName == "UserId") continue;
                    var userProp = userPropertyManager.GetUserProperty(props.Id);

                    // Properties unknown to the manager or lacking a related attribute are
                    // skipped, since the row's data type comes from that attribute.
                    if (userProp == null) continue;
                    var spp = userProp.RelatedAttribute;
                    if (spp == null) continue;
                    // Any casing of "manager" is normalized to lower case, e.g. "Manager" becomes
                    // "manager", before the name mapping; other names keep their casing.
                    var catalogNamePropCorrected = props.CatalogName.ToLower() == MANAGER_PROPERTY ? MANAGER_PROPERTY : props.CatalogName;
                    var name = GetWFUserNameFromCatalogName(catalogNamePropCorrected);

                    var newRow = userPropertiesDT.NewRow();
                    // A row is written only when the JSON has the mapped key and the lower-cased
                    // name is in neither constant list, e.g. catalog name "Area" is looked up as
                    // "idArea".
                    if (HashJsonAsJson[name] != null && !ScimConstants.MAIN_ATTRIBUTES.Contains(name.ToLower()) && !ScimConstants.EXCLUDED_ATTRIBUTES.Contains(name.ToLower()))
                    {
                        // domain and userName are copied from the same JSON, so every row
                        // identifies the user it came from.
                        newRow["domain"] = HashJsonAsJson["domain"];
                        newRow["userName"] = HashJsonAsJson["userName"];
                        newRow["propertyName"] = !string.IsNullOrEmpty(name) ? name : props.DisplayName;
                        newRow["value"] = HashJsonAsJson[name].ToString();
                        newRow["dataType"] = util.ParsePrirenorDataTypeToUserSyncDefinition(spp.AttributeType.DataType);
                        userPropertiesDT.Rows.Add(newRow);
                    }
                }
            }
            User.UserProperties = userPropertiesDT;
        }

        /// <summary>
        /// Maps four catalog names to id-prefixed attribute names, e.g. "Location" to "idLocation";
        /// any other name, including a different casing of these four, is returned unchanged.
        /// </summary>
        private string GetWFUserNameFromCatalogName(string catalogName)
        {
            switch (catalogName)
            {
                case "Area":
                    return "idArea";
                case "Location":
                    return "idLocation";
                case "BossUser":
                    return "idBossUser";
                case "TimeZone":
                    return "idTimeZone";
                default:
                    return catalogName;
            }
        }
    }
}
