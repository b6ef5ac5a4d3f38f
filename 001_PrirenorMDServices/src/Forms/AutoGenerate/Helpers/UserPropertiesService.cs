/*
 * Builds the field definitions and client-side rule objects for a generated user-profile form. The
 * tab methods read the user properties from DataContext.Organization and either join them on
 * attribute id to the attributes of entity Wfuserentity or resolve their facts. They then filter
 * by visibility, property type code, required and administrable flags, and wrap each match in a
 * UserAttributes through SetUserAttributes, GetNewAttributeFromOldAttribute or FactsAttributes.
 * Each GetActions and validation method builds one JSON rule with MDBASActions or
 * MDBASValidations, sharing a shape of conditions, commands, elseCommands, dependencies, a fresh
 * guid, isValid and elseAction. The only shared state is the constants and an offline flag read
 * once from settings, and every call reads the data context anew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using System.Threading;

using PrireNor.BusinessEntities.Organization;
using PrireNor.BusinessEntities.Entities;
using PrireNor.DataServices;
using Prirenor.DA.Defs;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Vision.Settings;
using Prirenor.UtilCommon.JSON;
using Entity = Prirenor.BusinessEntities.Entities.Entity;
using Fact = Prirenor.BusinessEntities.Entities.Fact;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Helpers
{
    /// <summary>
    /// Registered as the default implementation of IUserPropertiesService, with one instance per
    /// lifetime scope. The class holds no instance fields, so every method works only from its
    /// arguments, the data context and the static members below.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class UserPropertiesService : IUserPropertiesService
    {
        /// <summary>
        /// Id of the entity whose attributes and facts back the user properties. It is passed to
        /// GetAttributesByEntity and GetFactsByEntity throughout the class.
        /// </summary>
        private const int Wfuserentity = 1;
        /// <summary>
        /// Entity id that GetOrganizationPositions loads and returns as is.
        /// </summary>
        private const int ORGPOSITION = 6;
        /// <summary>
        /// Read once when the type is first used, so later changes to the setting are not seen by
        /// this process. Only the exact text "1" turns it on; values such as "true" or " 1" leave
        /// it off. When on, GetAttributesConfigurationTab adds the offlineForms field.
        /// </summary>
        private static readonly bool ASYNCH_CASES_OFFLINE = CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1";

        /// <summary>
        /// Returns the basic tab fields. The first part is properties joined to their attributes
        /// that are visible and either required with type code 2 or flagged IsBasicPanel. The
        /// second part is visible, required, type-2 properties that point to a fact.
        /// </summary>
        public IEnumerable<UserAttributes> GetAttributesBasicTab()
        {
            // Fetched once into a list so both queries below filter the same snapshot of
            // properties.
            List<UserProperty> usersProperties = DataContext.Organization.GetAllUserProperties(string.Empty);

            // The join is an inner join on IdAttribute, so a property whose attribute id is not
            // among the entity's attributes is dropped. Such a property can only reach the result
            // through the fact query below, which needs a non-zero IdFact. The attribute list is
            // fetched when Join is called, but the projection runs lazily.
            IEnumerable<UserAttributes> attributesList = (from a in usersProperties
                     .Join(DataContext.Entities.GetAttributesByEntity(Wfuserentity),
                         userProperty => userProperty.IdAttribute,
                         attribute => attribute.Id,
                         (userProperty, attribute) => new { userProperty, attribute })
                                                          where a.userProperty.Visible == true && ((a.userProperty.IdUserPropertyType == 2 &&  a.userProperty.Required) || a.userProperty.IsBasicPanel)
                                                          select SetUserAttributes(GetNewAttributeFromOldAttribute(a.attribute), a.userProperty.Id,
                                  a.userProperty.DisplayOrder, a.userProperty.Required, a.userProperty.UserPropertyDisplayName,a.userProperty.Editable,a.userProperty.GuidUserProperty));

            // Fact-backed properties use the tuple overload of SetUserAttributes, which carries
            // the related entity's guid and name instead of an editable flag.
            IEnumerable<UserAttributes> usersFactAttributesList = from a in usersProperties
                                                                  where (a.Visible == true && a.Required && a.IdUserPropertyType == 2 && a.IdFact != 0)
                                                                  select SetUserAttributes(SetFactsAttributes(a), a.Id, a.DisplayOrder, a.Required, a.UserPropertyDisplayName,a.GuidUserProperty);

            // Union removes duplicates by UserAttributes equality. Like both queries it is
            // deferred, so each enumeration by the caller re-runs the projections, including the
            // data lookups in SetFactsAttributes and GetNewAttributeFromOldAttribute.
            IEnumerable<UserAttributes> interseptionUser = attributesList.Union(usersFactAttributesList);
            return interseptionUser;
        }

        /// <summary>
        /// Turns a fact-linked property into an Entity-type, Text-typed attribute named after the
        /// fact and keyed by its GuidFact. It pairs that attribute with the guid and name of the
        /// fact's right-hand entity, calling GetFact and GetEntityById on every call.
        /// </summary>
        private Tuple<Prirenor.MD.BusinessEntities.Entities.Attribute, Guid, string> SetFactsAttributes(UserProperty userProperty)
        {
            Fact Fact = DataContext.Entities.GetFact(userProperty.IdFact);
            Entity relatedEntity = DataContext.Entities.GetEntityById(Fact.IdRightEntity);

            Prirenor.MD.BusinessEntities.Entities.Attribute newAttFact = new Prirenor.MD.BusinessEntities.Entities.Attribute
            {
                AttributeType = EAttributeType.Entity,
                DataType = EDataType.Text,
                DisplayName = Fact.DisplayName,
                Id = Fact.GuidFact,
                Name = Fact.Name
            };
            // Item2 and Item3 are unpacked by the first SetUserAttributes overload into the
            // related entity arguments of UserAttributes.
            Tuple<Prirenor.MD.BusinessEntities.Entities.Attribute, Guid, string> tupleFacts = new Tuple<Prirenor.MD.BusinessEntities.Entities.Attribute, Guid, string>(newAttFact, relatedEntity.Guid, relatedEntity.Name);
            return tupleFacts;
        }

        /// <summary>
        /// Overload for fact-backed fields. The tuple supplies the attribute plus the related
        /// entity guid and name, and no editable flag is passed.
        /// </summary>
        private UserAttributes SetUserAttributes(Tuple<Prirenor.MD.BusinessEntities.Entities.Attribute, Guid, string> att, int id, int orderAttribute, bool requiredAttribute, string displayNameAttribute, Guid guidUserProperty)
        {
            UserAttributes user = new UserAttributes(att.Item1, id, orderAttribute, requiredAttribute, displayNameAttribute, att.Item2, att.Item3, guidUserProperty);
            return user;
        }
        /// <summary>
        /// Overload for attribute-backed fields, passing the property's editable flag instead of
        /// related entity data.
        /// </summary>
        private UserAttributes SetUserAttributes(Prirenor.MD.BusinessEntities.Entities.Attribute att, int id, int orderAttribute, bool requiredAttribute, string displayNameAttribute, bool editable, Guid guidUserProperty)
        {
            UserAttributes user = new UserAttributes(att, id, orderAttribute, requiredAttribute, displayNameAttribute, editable, guidUserProperty);
            return user;
        }

        /// <summary>
        /// Wraps the fact whose display name is exactly "Organizations". FactsAttributes throws if
        /// there is not exactly one such fact and one property linked to it.
        /// </summary>
        public UserAttributes GetAttributeOrganization()
        {
            UserAttributes orgs = FactsAttributes("Organizations");
            return orgs;
        }

        /// <summary>
        /// Returns the stored entity with id ORGPOSITION without conversion to the MD model.
        /// </summary>
        public Entity GetOrganizationPositions()
        {
            Entity org = DataContext.Entities.GetEntityById(ORGPOSITION);

            return org;
        }

        /// <summary>
        /// Packs all organizations together with the display order, id, guid and name of the user
        /// property named "Positions".
        /// </summary>
        public Tuple<IEnumerable<PrireNor.BusinessEntities.Organization.Organization>, int, int, Guid, string> GetAttributePosition()
        {
            // string.Equals here is ordinal and case-sensitive. If no property has that name,
            // position is null and building the tuple below throws NullReferenceException.
            UserProperty position = DataContext.Organization.GetAllUserProperties(string.Empty).FirstOrDefault(a => a.UserPropertyName.Equals("Positions"));
            Tuple<IEnumerable<PrireNor.BusinessEntities.Organization.Organization>, int, int, Guid, string> tupleOrg = new Tuple<IEnumerable<PrireNor.BusinessEntities.Organization.Organization>, int, int, Guid, string>(DataContext.Organization.GetAllOrganizations(), position.DisplayOrder, position.Id, position.GuidUserProperty, position.UserPropertyName);


            return tupleOrg;
        }

        public IEnumerable<UserAttributes> GetAttributesConfigurationTab()
        {
            // Configuration tab fields are chosen by property name rather than by flags. Each name
            // must match UserPropertyName exactly, because List.Contains compares strings
            // ordinally.
            List<string> properties = new List<string> { 
                "Enabled",
                "Area",
                "BossUser", 
                "idWorkingTimeSchema",
                "idDelegate",
                "DelegateEnabled",
                "enabledForAssignation",
                "TimeZone",
                "Language",
                "CreatedCasesSkipAssigRules" };
            
            // offlineForms appears on the tab only when ASYNCH_CASES_OFFLINE was enabled at
            // startup.
            if (ASYNCH_CASES_OFFLINE)
            {
                properties.Add("offlineForms");

            }

            // Resolved before the main query, so a missing or duplicated Roles or Skills fact
            // throws before any list is built.
            UserAttributes roles = FactsAttributes("Roles");
            UserAttributes skill = FactsAttributes("Skills");


            // Results are sorted by DisplayOrder, and Required is passed as false for every field.
            // ToList makes this list eager, unlike the other tab queries.
            List<UserAttributes> attributesList = DataContext.Organization.GetAllUserProperties(string.Empty)
            .Join(DataContext.Entities.GetAttributesByEntity(Wfuserentity), userProperty => userProperty.IdAttribute, attribute => attribute.Id, (userProperty, attribute) => new { userProperty, attribute })
            .Where(a => properties.Contains(a.userProperty.UserPropertyName))
            .OrderBy(a => a.userProperty.DisplayOrder)
            .Select(a => SetUserAttributes(GetNewAttributeFromOldAttribute(a.attribute), a.userProperty.Id, a.userProperty.DisplayOrder, false, a.userProperty.UserPropertyDisplayName, a.userProperty.Editable, a.userProperty.GuidUserProperty))
            .ToList();

            // Roles and Skills are appended after sorting, so they always come last whatever their
            // DisplayOrder values are.
            attributesList.Add(roles);
            attributesList.Add(skill);

            return attributesList;
        }

        /// <summary>
        /// Returns visible, non-required properties with type code 2 that join to an attribute,
        /// sorted by DisplayOrder and evaluated lazily. A property of this kind that also has
        /// IsBasicPanel set is returned both here and by GetAttributesBasicTab.
        /// </summary>
        public IEnumerable<UserAttributes> GetAttributesAdditionalInfoTab()
        {
            var queryDisplayPref = from a in DataContext.Organization.GetAllUserProperties(string.Empty)
                                   .Join(DataContext.Entities.GetAttributesByEntity(Wfuserentity), userProperty => userProperty.IdAttribute, attribute => attribute.Id, (userProperty, attribute) => new { userProperty, attribute })
                                   where a.userProperty.Visible == true && a.userProperty.IdUserPropertyType == 2 && a.userProperty.Required == false

                                    orderby a.userProperty.DisplayOrder ascending
                                    select SetUserAttributes(GetNewAttributeFromOldAttribute(a.attribute), a.userProperty.Id,
                                     a.userProperty.DisplayOrder, false, a.userProperty.UserPropertyDisplayName,a.userProperty.Editable, a.userProperty.GuidUserProperty);


            return queryDisplayPref;
        }

        public UserAttributes GetAttributeLocation()
        {
            // Looks up stored attribute 8, then the user property bound to it.
            PrireNor.BusinessEntities.Entities.Attribute attribute = DataContext.Entities.GetAttribute(8);
            // Single throws InvalidOperationException when no property, or more than one, refers
            // to this attribute.
            UserProperty userPropertyLocation = DataContext.Organization.GetAllUserProperties(string.Empty).Single(s => s.IdAttribute == attribute.Id);
            
            return SetUserAttributes(GetNewAttributeFromOldAttribute(attribute), userPropertyLocation.Id,
                                     userPropertyLocation.DisplayOrder, false,
                                     userPropertyLocation.UserPropertyDisplayName, userPropertyLocation.Editable, userPropertyLocation.GuidUserProperty);
        }

        /// <summary>
        /// Builds four form-only fields for password and account options that are not read from
        /// storage. Guid.NewGuid gives new ids on every call, so ids from two calls never match.
        /// The Name values are the keys that GetActionsPassword, GetEnforcePassword,
        /// GetActionsReadOnlyExpired and GetActionsEmail target by path.
        /// </summary>
        public IEnumerable<Prirenor.MD.BusinessEntities.Entities.Attribute> GetAttributeUserAuthentication()
        {
            List<Prirenor.MD.BusinessEntities.Entities.Attribute> listAttributeAuth = new List<Prirenor.MD.BusinessEntities.Entities.Attribute>
                {
                    new Prirenor.MD.BusinessEntities.Entities.Attribute()
                    {
                        AttributeType = EAttributeType.LargeText,
                        DataType = EDataType.VarChar,
                        DisplayName = "Authentication_Password",
                        Id = Guid.NewGuid(),
                        Name = "password"
                    },
                    new Prirenor.MD.BusinessEntities.Entities.Attribute()
                    {
                        AttributeType = EAttributeType.Boolean,
                        DataType = EDataType.Boolean,
                        DisplayName = "Authentication_ExpirePassword",
                        Id = Guid.NewGuid(),
                        Name = "expiredAccount"
                    },
                    new Prirenor.MD.BusinessEntities.Entities.Attribute()
                    {
                        AttributeType = EAttributeType.Boolean,
                        DataType = EDataType.Boolean,
                        DisplayName = "Authentication_LockAccount",
                        Id = Guid.NewGuid(),
                        Name = "lockedAccount"
                    },
                    new Prirenor.MD.BusinessEntities.Entities.Attribute()
                    {
                        AttributeType = EAttributeType.Boolean,
                        DataType = EDataType.Boolean,
                        DisplayName = "Authentication_SendPasswordToUser",
                        Id = Guid.NewGuid(),
                        Name = "sendMail"
                    }
                };
            
            return listAttributeAuth;
        }
        #region user preferences

        /// <summary>
        /// Preference fields are visible, administrable properties with type code 1, plus the
        /// property bound to attribute 73, which passes whatever its flags are. It still has to
        /// join to an attribute of Wfuserentity.
        /// </summary>
        public IEnumerable<UserAttributes> GetAttributesUserPreferences()
        {
            var queryDisplayPref = from a in DataContext.Organization.GetAllUserProperties(string.Empty)
                                   .Join(DataContext.Entities.GetAttributesByEntity(Wfuserentity), userProperty => userProperty.IdAttribute, attribute => attribute.Id, (userProperty, attribute) => new { userProperty, attribute })
                                    where ((a.userProperty.Visible == true && a.userProperty.IsUserAdministrable && a.userProperty.IdUserPropertyType == 1) || a.userProperty.IdAttribute == 73)
                                   orderby a.userProperty.DisplayOrder ascending
                                    select SetUserAttributes(GetNewAttributeFromOldAttribute(a.attribute), a.userProperty.Id,
                                         a.userProperty.DisplayOrder, false, a.userProperty.UserPropertyDisplayName,a.userProperty.Editable,a.userProperty.GuidUserProperty);

            return queryDisplayPref;
        }

        /// <summary>
        /// Type code 2 counterpart of GetAttributesUserPreferences. Unlike the other
        /// attribute-backed tabs, it keeps each property's own Required value.
        /// </summary>
        public IEnumerable<UserAttributes> GetAttributesUserPreferencesAdditionalInfoTab()
        {

            var queryAdditionalInfo = from a in DataContext.Organization.GetAllUserProperties(string.Empty)
                                   .Join(DataContext.Entities.GetAttributesByEntity(Wfuserentity), userProperty => userProperty.IdAttribute, attribute => attribute.Id, (userProperty, attribute) => new { userProperty, attribute })
                                      where a.userProperty.Visible == true && a.userProperty.IdUserPropertyType == 2 && (a.userProperty.IsUserAdministrable)

                                      orderby a.userProperty.DisplayOrder ascending

                                      select SetUserAttributes(GetNewAttributeFromOldAttribute(a.attribute), a.userProperty.Id,
                                     a.userProperty.DisplayOrder, a.userProperty.Required, a.userProperty.UserPropertyDisplayName,a.userProperty.Editable,a.userProperty.GuidUserProperty);

            return queryAdditionalInfo;
        }
        #endregion

        #region Javascript user profile

        /// <summary>
        /// Builds a rule that makes the field at xpathCommand required while the field at
        /// xpathCondition is true, and not required otherwise. Its only dependency is
        /// xpathCondition, so the rule re-evaluates when that field changes.
        /// </summary>
        public JSONObject GetActionsRequired(string guidEntity, string xpathCondition, string xpathCommand)
        {
            // Each rule method creates its own MDBASActions for guidEntity. No builder is kept
            // between calls.
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonRequired = new JSONObject();

            // The final "and" is the combinator. GetActionsEmail passes "or" in the last position
            // of GetConditions to let either condition suffice.
            JSONObject jsonCondition = processActions.GetJSONObjectConditions(xpathCondition, "is-true", null, "const", null, "and");
            jsonRequired.put("conditions", jsonCondition);

            //Activity commands
            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands(xpathCommand, "required", null, "true");
            jsonRequired.put("commands", jsonArrayCommands);

            //Els Activity commands

            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands(xpathCommand, "required", null, "false");
            jsonRequired.put("elseCommands", jsonArrayElseCommands);
            
            //Dependencies
            JSONArray jsonArrayDependenci = new JSONArray();
            // GetJSONArrayDependencies returns a single object here, so it is wrapped in a new
            // array before being stored under "dependencies".
            jsonArrayDependenci.Add(processActions.GetJSONArrayDependencies(xpathCondition, null));

            jsonRequired.put("dependencies", jsonArrayDependenci);

            //Guid FORM_ELEMENT
            jsonRequired.put("guid", Guid.NewGuid().ToString());
            // elseAction is null in this rule, as in GetActionsReadOnlyExpired, GetActionsPassword
            // and GetEnforcePassword, and "actions" in the other rules.
            jsonRequired.put("isValid", true);
            jsonRequired.put("elseAction", null);

            return jsonRequired;

        }

        /// <summary>
        /// Makes contactEmail required when notifByEmail is true or, with isPrirenorAuthentication
        /// set, when sendMail is true. For example, with the flag set, notifByEmail false and
        /// sendMail true still make contactEmail required. Without the flag, sendMail has no
        /// effect.
        /// </summary>
        public JSONObject GetActionsEmail(string guidEntity, bool isPrirenorAuthentication)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);

            //Conditions
            Tuple<string, string> email = new Tuple<string, string>("notifByEmail", "is-true");
            Tuple<string, string> sendMail = new Tuple<string, string>("sendMail", "is-true");

            List<Tuple<string, string>> notifByMail = new List<Tuple<string, string>> { email };

            // The sendMail condition and its dependency are each added only in this case, keeping
            // the condition list and the dependency list in step.
            if (isPrirenorAuthentication)
                notifByMail.Add(sendMail);

            // "or" joins the conditions, so any single true condition triggers the commands.
            JSONObject jsonConditions = processActions.GetConditions(notifByMail,null, "const",null , "or");

            //Activity commands
            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands("contactEmail", "required", null, "true");

            //Els Activity commands
            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands("contactEmail", "required", null, "false");

            //Dependencies
            JSONObject jsonArrayDepencenies =  processActions.GetJSONArrayDependencies("notifByEmail", null);

            JSONArray jsonArrayDependencies = new JSONArray();
            // When present, the sendMail dependency is placed before the notifByEmail one in the
            // array.
            if (isPrirenorAuthentication)
            {
                JSONObject jsonSendMAil = processActions.GetJSONArrayDependencies("sendMail", null);
                jsonArrayDependencies.Add(jsonSendMAil);
            }
            jsonArrayDependencies.Add(jsonArrayDepencenies);

            // Keys are added in the same order the other rule builders use.
            JSONObject jsonSendMail = new JSONObject();
            jsonSendMail.put("conditions", jsonConditions);
            jsonSendMail.put("commands", jsonArrayCommands);
            jsonSendMail.put("elseCommands", jsonArrayElseCommands);
            jsonSendMail.put("dependencies", jsonArrayDependencies);

            //Guid FORM_ELEMENT
            jsonSendMail.put("guid", Guid.NewGuid().ToString());
            jsonSendMail.put("isValid", true);
            jsonSendMail.put("elseAction", "actions");


            return jsonSendMail;

        }

        /// <summary>
        /// Builds a rule that fires while the field at xpathCondition equals the constant "admon".
        /// When it matches, the fields at xpathCondition, xpathCommand and xpathAditionlCommand all
        /// get readonly false. elseCommands is an empty array, so nothing is reverted when the
        /// value stops matching.
        /// </summary>
        public JSONObject GetActionsUserDomain(string guidEntity, string xpathCondition, string xpathCommand, string xpathAditionlCommand)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonDomain = processActions.GetJSONObjectConditions(xpathCondition, "equals", null, "const", "admon", "and");

            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands(xpathCondition, "readonly", null, "false");

            JSONArray jsonArrayCommandsCondition = processActions.GetJSONArrayCommands(xpathCommand, "readonly", null, "false");
            JSONArray jsonArrayCommandsConditionLocked = processActions.GetJSONArrayCommands(xpathAditionlCommand, "readonly", null, "false");

            // Only the first command from each extra array is moved into the main one, and get(0)
            // expects each array to hold at least one command.
            jsonArrayCommands.Add(jsonArrayCommandsCondition.get(0));
            jsonArrayCommands.Add(jsonArrayCommandsConditionLocked.get(0));

            //Dependencies
            JSONArray jsonArrayDepencenies = new JSONArray();
            jsonArrayDepencenies.Add(processActions.GetJSONArrayDependencies(xpathCondition, null));

            JSONObject jsonDomainPrirenor = new JSONObject();
            jsonDomainPrirenor.put("conditions", jsonDomain);
            jsonDomainPrirenor.put("commands", jsonArrayCommands);
            jsonDomainPrirenor.put("elseCommands", new JSONArray());
            jsonDomainPrirenor.put("dependencies", jsonArrayDepencenies);

            //Guid FORM_ELEMENT
            jsonDomainPrirenor.put("guid", Guid.NewGuid().ToString());
            jsonDomainPrirenor.put("isValid", true);
            jsonDomainPrirenor.put("elseAction", "actions");


            return jsonDomainPrirenor;
        }

        /// <summary>
        /// When the field at xpathCondition is true, expiredAccount becomes editable (readonly
        /// false); otherwise it is made read-only.
        /// </summary>
        public JSONObject GetActionsReadOnlyExpired(string guidEntity, string xpathCondition)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonExpired = new JSONObject();

            JSONObject jsonCondition = processActions.GetJSONObjectConditions(xpathCondition, "is-true", null, "const", null, "and");
            jsonExpired.put("conditions", jsonCondition);

            //Activity commands
            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands("expiredAccount", "readonly", null, "false");
            jsonExpired.put("commands", jsonArrayCommands);

            //Els Activity commands

            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands("expiredAccount", "readonly", null, "true");
            jsonExpired.put("elseCommands", jsonArrayElseCommands);

            //Dependencies
            JSONArray jsonArrayDependenci = new JSONArray();
            jsonArrayDependenci.Add(processActions.GetJSONArrayDependencies(xpathCondition, null));

            jsonExpired.put("dependencies", jsonArrayDependenci);

            //Guid FORM_ELEMENT
            jsonExpired.put("guid", Guid.NewGuid().ToString());
            jsonExpired.put("isValid", true);
            jsonExpired.put("elseAction", null);

            return jsonExpired;
        }

        /// <summary>
        /// Shows the container guidcontainer when the field "domain" equals prirenorDomain, and
        /// hides it otherwise. The commands target the container by guid, so their path is the
        /// empty string.
        /// </summary>
        public JSONObject GetActionsUserPasswordContainer(string guidEntity, string guidcontainer, string prirenorDomain)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonPassContainer = processActions.GetJSONObjectConditions("domain", "equals", null, "const", prirenorDomain, "and");

            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands(string.Empty, "visible", guidcontainer, "true");
            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands(string.Empty, "visible", guidcontainer, "false");

            JSONArray jsonArrayDepencenies = new JSONArray();
            jsonArrayDepencenies.Add(processActions.GetJSONArrayDependencies("domain", null));

            JSONObject jsonPassContainerPrirenor = new JSONObject();
            jsonPassContainerPrirenor.put("conditions", jsonPassContainer);
            jsonPassContainerPrirenor.put("commands", jsonArrayCommands);
            jsonPassContainerPrirenor.put("elseCommands", jsonArrayElseCommands);
            jsonPassContainerPrirenor.put("dependencies", jsonArrayDepencenies);

            //Guid FORM_ELEMENT
            jsonPassContainerPrirenor.put("guid", Guid.NewGuid().ToString());
            jsonPassContainerPrirenor.put("isValid", true);
            jsonPassContainerPrirenor.put("elseAction", "actions");

            return jsonPassContainerPrirenor;
        }

        /// <summary>
        /// Builds an email validation for the field at xpathCondition. The message is raised only
        /// when the value is both not empty and an invalid email, so an empty field passes.
        /// </summary>
        public JSONObject GetValidations(string guidEntity, string xpathCondition, string xpathValidateElement)
        {
            // Validations use MDBASValidations rather than MDBASActions, but the
            // condition-building call matches the one the action rules use.
            MDBASValidations processActions = new MDBASValidations(guidEntity);
            
            //Identification of the event
            string guidValidation = Guid.NewGuid().ToString();
            //Message

            string guidMessage = guidValidation + "message";

            //Messages
            JSONObject validationMessages = new JSONObject();
            // Keys are culture names; the table is handed to GetJSONObjectValidationCommand
            // together with the English text.
            validationMessages.put("cs-cz", "je neplatný e-mail");
            validationMessages.put("de", "is An invalid email");
            validationMessages.put("es-es", "es un correo electrónico inválido");
            validationMessages.put("es", "es un correo electrónico inválido");
            validationMessages.put("fr", "est un adresse e-mail incorrecte");
            validationMessages.put("it", "is an invalid email");
            validationMessages.put("ja", "is an invalid email");
            validationMessages.put("nl", "is een ongeldige e-mail");
            validationMessages.put("pl", "jest nieprawidłowy adres e-mail");
            validationMessages.put("pt-br", "é um e-mail inválido");
            validationMessages.put("pt", "é um e-mail inválido");
            validationMessages.put("ru", "Это недопустимый адрес электронной почты");
            validationMessages.put("zh", "is an invalid email");

            //Condition
            JSONObject condItem1 = processActions.GetJSONObjectConditions(xpathCondition, "is-not-empty", "and", "const", null, "and");
            // Two condition objects are built only so they can be merged. The first expression of
            // condItem2 is appended to condItem1's expressions, giving one block that holds
            // is-not-empty and is-invalid-email under condItem1's settings.
            JSONObject condItem2 = processActions.GetJSONObjectConditions(xpathCondition, "is-invalid-email", "and", "const", null, "and");

            JSONObject cond2 = (JSONObject) condItem2.getJSONArray("expressions").getJSONObject(0);
            JSONArray expresions = condItem1.getJSONArray("expressions");
            expresions.put(cond2);

            // Removing and re-putting the key stores the extended array back under "expressions".
            condItem1.remove("expressions");
            condItem1.put("expressions", expresions);

            JSONObject jsonValidationCommand = processActions.GetJSONObjectValidationCommand(guidMessage, "Is an invalid email.", validationMessages);

            JSONObject jsonValidation = new JSONObject();
            jsonValidation.put("guid", guidValidation);
            jsonValidation.put("isValid", true);
            jsonValidation.put("conditions", condItem1);
            jsonValidation.put("validationCommand", jsonValidationCommand);

            return jsonValidation;

        }

        /// <summary>
        /// Shows container guidcontainer when the field at xpathCondition, tied to entity
        /// guidRelatedEntity, includes argument, and hides it otherwise. The dependency also names
        /// that related entity. Unlike the other rules, this one is marked isValid false.
        /// </summary>
        public JSONObject GetActionsOrganizations(string guidEntity, string xpathCondition, string guidRelatedEntity, JSONObject argument, string guidcontainer)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonPassContainer = new JSONObject();
            JSONObject jsonCondition = processActions.GetJSONObjectConditions(xpathCondition, "includes", guidRelatedEntity, "entity", argument, "and");

            jsonPassContainer.put("conditions", jsonCondition);

            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands(String.Empty, "visible", guidcontainer, "true");

            jsonPassContainer.put("commands", jsonArrayCommands);

            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands(String.Empty, "visible", guidcontainer, "false");

            jsonPassContainer.put("elseCommands", jsonArrayElseCommands);

            JSONArray jsonArrayDepencenies = new JSONArray();
            jsonArrayDepencenies.Add(processActions.GetJSONArrayDependencies(xpathCondition, guidRelatedEntity));

            jsonPassContainer.put("dependencies", jsonArrayDepencenies);

            //Guid FORM_ELEMENT
            jsonPassContainer.put("guid", Guid.NewGuid().ToString());
            jsonPassContainer.put("isValid", false);
            jsonPassContainer.put("elseAction", "actions");

            return jsonPassContainer;
        }

        /// <summary>
        /// Makes password required while sendMail is false and optional once sendMail is true. Both
        /// names match fields from GetAttributeUserAuthentication.
        /// </summary>
        public JSONObject GetActionsPassword(string guidEntity)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);
            JSONObject jsonArrayCondition = new JSONObject();
            JSONObject jsoneCondition = processActions.GetJSONObjectConditions("sendMail", "is-false", null, "const", null, "and");

            jsonArrayCondition.put("conditions", jsoneCondition);

            //Activity Commands
            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands("password", "required", null, "true");

            jsonArrayCondition.put("commands", jsonArrayCommands);

            //Els Activity Commands
            JSONArray jsonArrayElseCommands = processActions.GetJSONArrayElseCommands("password", "required", null, "false");

            jsonArrayCondition.put("elseCommands", jsonArrayElseCommands);

            //Dependencies
            JSONArray jsonArrayDepencenies = new JSONArray();
            jsonArrayDepencenies.Add(processActions.GetJSONArrayDependencies("sendMail", null));

            jsonArrayCondition.put("dependencies", jsonArrayDepencenies);

            //Guid FORM_ELEMENT
            jsonArrayCondition.put("guid", Guid.NewGuid().ToString());
            jsonArrayCondition.put("isValid", true);
            jsonArrayCondition.put("elseAction", null);

            return jsonArrayCondition;
        }

        /// <summary>
        /// While expiredAccount is false, this rule sets it to true, and it depends on
        /// expiredAccount itself. The object gets no elseCommands key, so no command runs when the
        /// condition fails.
        /// </summary>
        public JSONObject GetEnforcePassword(string guidEntity)
        {
            MDBASActions processActions = new MDBASActions(guidEntity);

            JSONObject jsonArrayCondition = new JSONObject();
            JSONObject jsonCondition = processActions.GetJSONObjectConditions("expiredAccount", "is-false", null, "const", null, "and");

            jsonArrayCondition.put("conditions", jsonCondition);


            //Activity Commands
            JSONArray jsonArrayCommands = processActions.GetJSONArrayCommands("expiredAccount", "set-value", null, "true");

            jsonArrayCondition.put("commands", jsonArrayCommands);

            //Dependencies
            JSONArray jsonArrayDepencenies = new JSONArray();
            jsonArrayDepencenies.Add(processActions.GetJSONArrayDependencies("expiredAccount", null));

            jsonArrayCondition.put("dependencies", jsonArrayDepencenies);

            //Guid FORM_ELEMENT
            jsonArrayCondition.put("guid", Guid.NewGuid().ToString());
            jsonArrayCondition.put("isValid", true);
            jsonArrayCondition.put("elseAction", null);

            return jsonArrayCondition;
        }

        #endregion
        /// <summary>
        /// Retrieves the localized user's properties
        /// </summary>
        public Dictionary<int, List<Tuple<int, string>>> GetLocalizedUserProperties()
        {
            // The culture comes from the calling thread, so the result follows that thread's UI
            // culture name, for example "es-ES".
            return DataContext.Organization.GetLocalizedUserProperties(Thread.CurrentThread.CurrentUICulture.Name);
        }

        /// <summary>
        /// Maps a stored attribute to the MD model, using its Guid as Id. The enum casts carry the
        /// numeric AttributeType and Type values straight over, so a number with no matching
        /// EAttributeType or EDataType member stays as an unnamed enum value.
        /// </summary>
        private Prirenor.MD.BusinessEntities.Entities.Attribute GetNewAttributeFromOldAttribute(PrireNor.BusinessEntities.Entities.Attribute oldAttribute)
        {
            Prirenor.MD.BusinessEntities.Entities.Attribute newAttribute = new Prirenor.MD.BusinessEntities.Entities.Attribute
            {
                AttributeType = (EAttributeType)oldAttribute.AttributeType,
                DataType = (EDataType)oldAttribute.Type,
                DisplayName = oldAttribute.DisplayName,
                Id = oldAttribute.Guid,
                Name = oldAttribute.Name
            };
            // Only attributes with a related entity cost an extra GetObjectById lookup. The result
            // copies that entity's Guid, Name and DisplayName.
            if (oldAttribute.IdRelatedEntity != null)
            {
                var relatedEntity = DataContext.Entities.GetObjectById<Entity>(oldAttribute.IdRelatedEntity.Value);
                newAttribute.RelatedEntity = new Prirenor.MD.BusinessEntities.Entities.Entity(relatedEntity.Guid, relatedEntity.Name, relatedEntity.DisplayName);
            }
            return newAttribute;
        }

        /// <summary>
        /// Resolves a fact of Wfuserentity by exact display name, plus the single user property
        /// bound to that fact. It builds the same kind of field as SetFactsAttributes, but with
        /// Required false. Both lookups use Single, so zero or several matches throw
        /// InvalidOperationException.
        /// </summary>
        private UserAttributes FactsAttributes(string factName)
        {
            Fact fact = DataContext.Entities.GetFactsByEntity(Wfuserentity).Single(s => s.DisplayName.Equals(factName));
            Entity relatedEntity = DataContext.Entities.GetEntityById(fact.IdRightEntity);
            UserProperty userPropertyLocation = DataContext.Organization.GetAllUserProperties(string.Empty).Single(s => s.IdFact == fact.Id);

            UserAttributes att = new UserAttributes(
                                        new Prirenor.MD.BusinessEntities.Entities.Attribute
                                        { 
                                            DataType = EDataType.Text,
                                            AttributeType = EAttributeType.Entity,
                                            DisplayName = fact.DisplayName,
                                            Id = fact.GuidFact,
                                            Name = fact.Name
                                        }, userPropertyLocation.Id,
                                     userPropertyLocation.DisplayOrder, false,
                                     userPropertyLocation.UserPropertyDisplayName, relatedEntity.Guid, relatedEntity.Name, userPropertyLocation.GuidUserProperty);

            return att;
        }

        /// <summary>
        /// Returns fact-backed, visible, non-required properties with type code 2, in storage order
        /// with no sort. Unlike SetFactsAttributes, the attribute gets no DataType or related
        /// entity data, and the editable constructor is used.
        /// </summary>
        public IEnumerable<UserAttributes> GetFactsAttributeAdittionalInformation()
        {
            IEnumerable<UserProperty> usersList = DataContext.Organization.GetAllUserProperties(string.Empty).Where(userProperty => (userProperty.Visible == true && userProperty.IdUserPropertyType == 2 && userProperty.Required == false && userProperty.IdFact != 0));
            List<UserAttributes> userSchemaAttribute = new List<UserAttributes>();
            foreach (UserProperty userProperty in usersList)
            {
                // One GetFact call is made per matching property.
                Fact fact = DataContext.Entities.GetFact(userProperty.IdFact);
                Prirenor.MD.BusinessEntities.Entities.Attribute newAttFact = new Prirenor.MD.BusinessEntities.Entities.Attribute
                {
                    AttributeType = EAttributeType.Entity,
                    DisplayName = fact.DisplayName,
                    Id = fact.GuidFact,
                    Name = fact.Name
                };

                userSchemaAttribute.Add(new UserAttributes(newAttFact, userProperty.Id,
                            userProperty.DisplayOrder, false,
                            userProperty.UserPropertyDisplayName, userProperty.Editable, userProperty.GuidUserProperty));

            }
            return userSchemaAttribute;
        }

        /// <summary>
        /// Fact-backed counterpart of GetAttributesUserPreferencesAdditionalInfoTab. It selects
        /// visible, administrable type-2 properties with a fact, keeps each property's Required
        /// value, and does not sort.
        /// </summary>
        public IEnumerable<UserAttributes> GetFactsAttributeUserPreferences()
        {
            var queryDisplayPref = DataContext.Organization.GetAllUserProperties(string.Empty).Where(userProperty => (userProperty.Visible == true && userProperty.IdUserPropertyType == 2 && (userProperty.IsUserAdministrable) && userProperty.IdFact != 0));

            List<UserAttributes> userAdministrable = new List<UserAttributes>();
            foreach (UserProperty userProperty in queryDisplayPref)
            {
                Fact fact = DataContext.Entities.GetFact(userProperty.IdFact);
                Prirenor.MD.BusinessEntities.Entities.Attribute newAttFact = new Prirenor.MD.BusinessEntities.Entities.Attribute
                {
                    AttributeType = EAttributeType.Entity,
                    DisplayName = fact.DisplayName,
                    Id = fact.GuidFact,
                    Name = fact.Name
                };

                UserAttributes user = new UserAttributes(newAttFact, userProperty.Id,
                            userProperty.DisplayOrder, userProperty.Required, userProperty.UserPropertyDisplayName, userProperty.Editable, userProperty.GuidUserProperty);

                userAdministrable.Add(user);

            }
            return userAdministrable;
        }

        /// <summary>
        /// Returns the authentication options from the data context unchanged.
        /// </summary>
        public Hashtable LoadAuthenticationOptions()
        {
            return DataContext.Authentication.LoadAuthenticationOptions();
        }
    }
}
