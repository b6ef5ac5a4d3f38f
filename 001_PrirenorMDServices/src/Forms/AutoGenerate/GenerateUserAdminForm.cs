/*
 * Builds the user-administration form and returns it as escaped JSON. Generate loads localized
 * labels and authentication options into instance fields and creates a FormContainer whose first
 * element is a tab container. It then fills tab items in a fixed order (basic, organization,
 * configuration, additional info) from attribute lists supplied by the user-properties service.
 * The Process*Tab methods share this state, and CreateTabItem relies on the tab container already
 * sitting at Form.elements[0]. Client-side actions and validations are gathered in two JSON arrays
 * and copied onto the form as strings before serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Services.Forms.AutoGenerate.Helpers;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Prirenor.UtilCommon.JSON;
using Prirenor.DA.Defs;
 
using Vision.Settings;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    /// <summary>
    /// Generate the user administrator form
    /// </summary>
    internal class GenerateUserAdminForm : IGenerateForms
    {
        //Attributes
         
        private static bool MULTILANGUAGE = CSettingsFactory.Settings["prirenor.override.languageActivation"] == "1";

        #region constant

        private const string COMBOSELECTED = "comboselected";        

        #endregion

        #region Private attributes

        /// <summary>
        /// Filled by ProcessOrganizationTab on every Generate call and by ProcessActions only when
        /// editable. Generate appends to this array and to Validations without clearing either one
        /// first.
        /// </summary>
        private JSONArray Actions = new JSONArray();
        private JSONArray Validations = new JSONArray();
        private readonly IElementFactory _elementFactory;
        private readonly IJsonSerialize _jsonSerialize;
        private readonly IUserPropertiesService _userPropertiesService;

        private Guid _guidEntity;
        private string _optionForm;
        /// <summary>
        /// Localized display names keyed by metadata type. Each tuple pairs a user-property id
        /// (Item1) with its localized string (Item2), as SetFixedDisplayName reads them.
        /// </summary>
        private Dictionary<int, List<Tuple<int, string>>> _localizeInts;
        private EAuthenticationType _authType;
        /// <summary>
        /// Authentication options read by the keys ForcePasswordChange and PrirenorDomain.
        /// </summary>
        private Hashtable _authOptions;
        /// <summary>
        /// Created by ProcessBasicTab only for PrireNor or Mixed authentication. ProcessActions
        /// reads its guid in Mixed mode.
        /// </summary>
        private Container _userPasswordContainer;

        #endregion      

        /// <summary>
        ///     Constructor
        /// </summary>
        public GenerateUserAdminForm(IUserPropertiesService userPropertiesService, IElementFactory elementFactory, IJsonSerialize jsonSerialize)
        {
            _elementFactory = elementFactory;
            _jsonSerialize = jsonSerialize;
            _userPropertiesService = userPropertiesService;
        }

        #region Properties

        /// <summary>
        /// Stores the form
        /// </summary>
        public FormContainer Form { get; set; }

        #endregion

        /// <summary>
        ///     Generate the user administrator form
        /// </summary>
        /// <param name="guidentity">Express identifies the business entity to which belongs the process.</param>
        /// <param name="editable">TRUE if the form is set to be editable, FALSE if it is not</param>
        /// <param name="optionForm">Option of the form: edit or add</param>
        public string Generate(Guid guidentity, bool editable = false, string optionForm = "edit", EAuthenticationType authentication = EAuthenticationType.None)
        {
            // Both loads happen before any tab is processed, because SetFixedDisplayName, the
            // configuration tab and IsExpirePassDisable read these fields.
            _localizeInts = _userPropertiesService.GetLocalizedUserProperties();
            _authOptions = _userPropertiesService.LoadAuthenticationOptions();
            //Set general form's structure

            _guidEntity = guidentity;
            _optionForm = optionForm;
            _authType = authentication;

            // A fresh form is built on each call. The tab container added next becomes
            // elements[0], and CreateTabItem appends to it, so tab items appear in the order of
            // the four Process calls.
            Form = new FormContainer();
            Form.SetEditable(SetEditable(editable));

            //Tab container
            Form.elements.Add(_elementFactory.CreateContainer("tab", string.Empty));

            //Process tab items
            ProcessBasicTab();
            ProcessOrganizationTab();
            ProcessConfigurationTab();
            ProcessAdditionalInfoTab();

            //actions
            if (editable)
            {
                //Process actions elements info
                ProcessActions();
            }

            // Assigned whether or not the form is editable, because ProcessOrganizationTab has
            // already added one action per organization.
            Form.Actions = Actions.ToString();

            //Process Validations
            ProcessValidations();
            Form.Validations = Validations.ToString();

            // Serializes Form first, then passes that JSON through ScapeJson before returning it.
            return _jsonSerialize.ScapeJson(GetJsonForm());
        }

        /// <summary>
        /// Gets the json form
        /// </summary>
        /// <returns>Json form</returns>
        private string GetJsonForm()
        {
            return _jsonSerialize.SerializeAsJson(Form);
        }

        private void ProcessBasicTab()
        {
            var tab = CreateTabItem("AdminUserTabRequired");
            var attributes = _userPropertiesService.GetAttributesBasicTab();

            foreach (var attr in attributes)
            {
                // The related entity is built from the fact guid and name and set before
                // CreateTabBasicInformations receives the attribute.
                if (attr.Attribute.AttributeType == EAttributeType.COMPLEX)
                {
                    attr.Attribute.RelatedEntity = new Entity(attr.FactGuid, attr.FactName);
                }

                //Create tab item element
                var element = _elementFactory.CreateTabBasicInformations(attr.Attribute, _guidEntity, attr.Order);
                SetFixedDisplayName(element, attr.Id, attr.DisplayName, 153, attr.GuidUserProperty);

                //Process default values
                SetHelpText(element, String.Empty);

                if (attr.Attribute.AttributeType == EAttributeType.COMPLEX)
                {
                    //Set the element as combo to return the id
                    element.type = COMBOSELECTED;
                }

                // This is an exact, case-sensitive match. Only "add" receives the factory's fixed
                // defaults and required flags, whereas ProcessActions compares the option ignoring
                // case.
                if (_optionForm.Equals("add"))
                {
                    _elementFactory.SetFixedDefaultValue(attr.Attribute.Name, element);
                    _elementFactory.SetFixedRequiredValue(attr.Attribute.Name, element);
                }

                // notifByEmail is never forced required here, whatever its Required flag says.
                // ProcessValidations adds a validation linking it with contactEmail.
                if (attr.Required && !attr.Attribute.Name.Equals("notifByEmail", StringComparison.InvariantCultureIgnoreCase))
                {
                    element.SetRequired(new MDBASFixedValue(true));
                }

                tab.elements.Add(element);
            }
            //Sort tab elements

            tab.elements = tab.elements.OrderBy(elements => elements.DisplayOrder).ToList();

            // The credentials group is added after the sort, so it always follows the sorted
            // attribute elements regardless of its DisplayOrder.
            if (_authType == EAuthenticationType.PrireNor || _authType == EAuthenticationType.Mixed)
            {
                //process user autheintication
                _userPasswordContainer = CreateGroupContainer("GroupUserAuthentication");
                var attributesCredentials = _userPropertiesService.GetAttributeUserAuthentication();

                foreach (var attribute in attributesCredentials)
                {
                    var element = _elementFactory.CreateUserElement(attribute, _guidEntity, 0);

                    // In add mode every credential gets a fixed default, and every credential
                    // except "password" (exact match) also gets a fixed required value.
                    if (_optionForm.Equals("add"))
                    {
                        _elementFactory.SetFixedDefaultValue(attribute.Name, element);
                        if (!attribute.Name.Equals("password"))
                        {
                            _elementFactory.SetFixedRequiredValue(attribute.Name, element);
                        }
                    }

                    if (element != null)
                    {
                        // When ForcePasswordChange is true, a new user's expiredAccount field is
                        // locked: not editable and defaulting to false. Example: option true with
                        // "add" locks the field, while "edit" leaves it as the factory built it.
                        if (_optionForm.Equals("add") && attribute.Name.Equals("expiredAccount") && IsExpirePassDisable())
                        {
                            var mdbasFixedValue = new MDBASFixedValue(false);
                            element.SetEditable(mdbasFixedValue);
                            element.SetDefaultValue(mdbasFixedValue);
                        }
                        // Every non-null credential element is sent with the Text data type.
                        element.SetDataType(Convert.ToInt32(EDataType.Text));
                    }

                    _userPasswordContainer.elements.Add(element);
                }

                tab.elements.Add(_userPasswordContainer);
            }

        }

        /// <summary>
        /// Returns the ForcePasswordChange option as a bool. The Hashtable indexer yields null for
        /// a missing key, so an absent option gives false, while a present non-boolean value makes
        /// the cast throw. Example: true stored gives true; no entry gives false.
        /// </summary>
        private bool IsExpirePassDisable()
        {
            var expirePassDisable = false;
            if (_authOptions["ForcePasswordChange"] != null)
            {
                expirePassDisable = (Boolean)_authOptions["ForcePasswordChange"];
            }
            return expirePassDisable;
        }

        private void ProcessOrganizationTab()
        {
            // The positions entity is loaded up front because every per-organization Positions
            // attribute built below relates to it.
            var entityPosition = _userPropertiesService.GetOrganizationPositions();
            var tab = CreateTabItem("AdminUserTabOrg");

            //Tab items
            var attrOrganization = _userPropertiesService.GetAttributeOrganization();
            // Organization becomes a required combo. Only it and location are sorted, since the
            // per-organization containers are added after the sort.
            if (attrOrganization != null)
            {
                var organizationElement = _elementFactory.CreateElement(attrOrganization.Attribute, _guidEntity, string.Empty, attrOrganization.Order);
                SetFixedDisplayName(organizationElement, attrOrganization.Id, attrOrganization.DisplayName, 153, attrOrganization.GuidUserProperty);

                organizationElement.type = COMBOSELECTED;
                organizationElement.SetRequired(new MDBASFixedValue(true));
                tab.elements.Add(organizationElement);
            }

            var attrLocation = _userPropertiesService.GetAttributeLocation();
            if (attrLocation != null)
            {
                var locationElement = _elementFactory.CreateElement(attrLocation.Attribute, _guidEntity, string.Empty, attrLocation.Order);
                // Location's label is looked up under a different localization key from
                // organization's.
                SetFixedDisplayName(locationElement, attrLocation.Id, attrLocation.DisplayName, 58, attrLocation.GuidUserProperty);

                tab.elements.Add(locationElement);
            }
            tab.elements = tab.elements.OrderBy(e => e.DisplayOrder).ToList();

            // Judging by how it is used, Item1 is the organization list and Item2 the display
            // order shared by all position containers. Item3, Item5 and Item4 are the id, default
            // label and guid passed to SetFixedDisplayName.
            var attr = _userPropertiesService.GetAttributePosition();
            if (attr != null)
            {
                var attrPosition = attr.Item1;
                foreach (var organization in attrPosition)
                {
                    //Organization containter section
                    var container = CreateGroupContainer(organization.Name + @"  ");

                    // A multi-select attribute is built per organization with a new Guid. For
                    // organization id 12 its name is "Positions[idOrg=12]", and the factory
                    // receives the filter "idOrg=12".
                    var attribute = new Attribute
                    {
                        AttributeType = EAttributeType.SELECT_MULTI,
                        DataType = EDataType.Text,
                        DisplayName = "Positions",
                        Id = Guid.NewGuid(),
                        Name = $"Positions[idOrg={organization.Id}]",                        
                    };

                    attribute.RelatedEntity = new Entity(entityPosition.Guid, entityPosition.Name);
                    var positionElement = _elementFactory.CreatePositionsElement(attribute, _guidEntity, $"idOrg={organization.Id}");
                    SetFixedDisplayName(positionElement, attr.Item3, attr.Item5, 153, attr.Item4);

                    container.elements.Add(positionElement);

                    // All position containers get the same DisplayOrder. Being added after the
                    // sort, they stay in the order of the organization list.
                    container.DisplayOrder = attr.Item2;

                    tab.elements.Add(container);

                    var organizationValue = new JSONObject();
                    organizationValue.put("value", organization.Id);
                    organizationValue.put("label", organization.Name);

                    // Each organization's action carries a {value, label} object and the guid of
                    // its own container, tying that action to its group.
                    var actionOrganization = _userPropertiesService.GetActionsOrganizations(_guidEntity.ToString(), "Organizations", null, organizationValue, container.guid.ToString());
                    Actions.Add(actionOrganization);
                }
            }
        }

        private void ProcessConfigurationTab()
        {
            var tab = CreateTabItem("AdminUserTabConfigUser");
            var attributes = _userPropertiesService.GetAttributesConfigurationTab();
            // The strings localized under key 153 are passed when that key exists, otherwise null.
            // This tab is always created, even when the factory returns no controls.
            var configurationControls = _elementFactory.CreateConfigurationElement(attributes, _guidEntity, _optionForm, _localizeInts.ContainsKey(153) ? _localizeInts[153] : null);
            foreach (var item in configurationControls)
            {
                tab.elements.Add(item);
            }
            tab.elements = tab.elements.OrderBy(e => e.DisplayOrder).ToList();
        }

        private void ProcessAdditionalInfoTab()
        {
            Container tab = null;
            var attributes = _userPropertiesService.GetAttributesAdditionalInfoTab();
            // The tab is created lazily, only if either attribute list is non-empty. With both
            // lists empty there is no additional-info tab and sorting is skipped.
            if (attributes.Any())
            {
                tab = CreateTabItem("AdminUserTabInfAdditional");
                foreach (var attr in attributes)
                {
                    //Create tab item element
                    var element = _elementFactory.CreateElement(attr.Attribute, _guidEntity, string.Empty, attr.Order);
                    element.SetEditable(new MDBASFixedValue(attr.Editable));
                    SetFixedDisplayName(element, attr.Id, attr.DisplayName, 153, attr.GuidUserProperty);
                    //Process default values
                    SetHelpText(element, String.Empty);
                    //Adding the element to the Tab Item
                    tab.elements.Add(element);
                }

            }

            var attributesAdminFactInfo = _userPropertiesService.GetFactsAttributeAdittionalInformation();
            if (attributesAdminFactInfo.Any())
            {
                //creating the tab if it doesn't exist
                if (tab == null)
                {
                    tab = CreateTabItem("AdminUserTabInfAdditional");
                }

                foreach (var attr in attributesAdminFactInfo)
                {

                    //Create tab item element
                    var element = _elementFactory.CreateElement(attr.Attribute, _guidEntity, string.Empty, attr.Order);
                    element.SetEditable(new MDBASFixedValue(attr.Editable));
                    // Fact attributes use localization key 51 instead of 153 and are turned into
                    // combos below.
                    SetFixedDisplayName(element, attr.Id, attr.DisplayName, 51, attr.GuidUserProperty);
                    //Process default values
                    SetHelpText(element, String.Empty);

                    //Convert the attributes to Comboselect
                    element.type = COMBOSELECTED;
                    //Adding the element to the Tab Item
                    tab.elements.Add(element);
                }
            }

            //Sorting elements
            if (tab != null)
            {
                tab.elements = tab.elements.OrderBy(e => e.DisplayOrder).ToList();
            }
        }

        /// <summary>
        /// Creates a tab item
        /// </summary>
        /// <param name="name">Tab name</param>
        /// <returns></returns>
        private Container CreateTabItem(string name)
        {
            // Requires Generate to have placed the tab container at Form.elements[0] first;
            // otherwise the index or the cast fails.
            var tab = (Container)Form.elements[0];
            var item = _elementFactory.CreateContainer("tabitem", name);
            tab.elements.Add(item);
            return (Container)item;
        }

        /// <summary>
        /// Create a container group
        /// </summary>
        /// <param name="name">Group name</param>
        /// <returns></returns>
        private Container CreateGroupContainer(string name)
        {
            // Unlike CreateTabItem, this does not attach the group to anything; callers add it to
            // a tab themselves.
            var item = _elementFactory.CreateContainer("group", name);
            return (Container)item;
        }

        /// <summary>
        /// Sets the formPlugin editable value
        /// </summary>
        /// <param name="editable">Determines if the field is editable or not</param>
        private MDBASFixedValue SetEditable(bool editable)
        {
            // Wraps the bool's string form, "True" or "False", whereas the other MDBASFixedValue
            // calls in this class pass a bool.
            return new MDBASFixedValue(editable.ToString());
        }

        #region Set actions        

        private void ProcessActions()
        {
            // Actions are appended in this order: the delegate requirement, the email action, then
            // the mode-dependent ones. All follow the organization actions already in the array.
            var actionRequired = _userPropertiesService.GetActionsRequired(_guidEntity.ToString(), "DelegateEnabled", "idDelegate");
            Actions.Add(actionRequired);

            // True for PrireNor and Mixed, so the password actions below are added for both.
            var isAuthPrirenorOrMixed = _authType == EAuthenticationType.PrireNor || _authType == EAuthenticationType.Mixed;
            var actionEmail = _userPropertiesService.GetActionsEmail(_guidEntity.ToString(), isAuthPrirenorOrMixed);
            Actions.Add(actionEmail);

            // Ignores case, so "Edit" also gets the user/domain auto-suggestion action.
            if (_optionForm.Equals("edit", StringComparison.OrdinalIgnoreCase))
            {
                var actionAutoSuggestion = _userPropertiesService.GetActionsUserDomain(_guidEntity.ToString(),
                    "userName", "domain", "enabled");
                Actions.Add(actionAutoSuggestion);
            }

            if (isAuthPrirenorOrMixed && _optionForm.Equals("add", StringComparison.OrdinalIgnoreCase))
            {
                var actionPassword = _userPropertiesService.GetActionsPassword(_guidEntity.ToString());
                Actions.Add(actionPassword);
                // A missing ForcePasswordChange option is treated as false.
                if (IsExpirePassDisable())
                {
                    // Added only when ForcePasswordChange is true, matching the expiredAccount
                    // lock applied in ProcessBasicTab.
                    var actionForcePassword = _userPropertiesService.GetEnforcePassword(_guidEntity.ToString());
                    Actions.Add(actionForcePassword);
                }
            }

            if (_authType == EAuthenticationType.Mixed)
            {
                // In Mixed mode _userPasswordContainer was created by ProcessBasicTab, which must
                // therefore run before this; the PrirenorDomain option must be present, or
                // ToString on null throws.
                var actionShowHide = _userPropertiesService.GetActionsUserPasswordContainer(_guidEntity.ToString(), _userPasswordContainer.guid.ToString(), _authOptions["PrirenorDomain"].ToString());
                Actions.Add(actionShowHide);
            }
        }

        private void ProcessValidations()
        {
            // A single validation, tying contactEmail to notifByEmail.
            var validation = _userPropertiesService.GetValidations(_guidEntity.ToString(),
                    "contactEmail", "notifByEmail");
            Validations.Add(validation);
        }
        #endregion

        #region Auxiliar methods

        private void SetFixedDisplayName(Element element, int idUserProperty, string defaultText, int metadataType, Guid guidUserProperty)
        {
            // MULTILANGUAGE is read from settings once, when the static field is initialized, so
            // later changes to the setting are not seen by this class.
            if (!MULTILANGUAGE)
            {
                // Looks up the list stored under metadataType and takes the first tuple with a
                // matching id. Example: key 153 holding [(7,"Email")] with id 7 gives localizable
                // "Email"; id 8, or no such key, falls back to the fixed defaultText.
                var lstLocalize = _localizeInts.ContainsKey(metadataType) ? _localizeInts[metadataType] : null;
                var localizeString = lstLocalize != null
                                ? lstLocalize.FirstOrDefault(a => a.Item1 == idUserProperty)
                                : null;
                if (localizeString == null)
                {
                    element.SetFixedDisplayName(defaultText);
                }
                else
                {
                    element.SetLocalizableString(localizeString.Item2);
                }
            }
            else
            {
                // In multilanguage mode defaultText is ignored and the label is a key built from
                // the property guid, as "<guid>:DisplayName".
                element.SetFixedDisplayName(string.Format("{0}:DisplayName", guidUserProperty));
            }
        }

        /// <summary>
        /// Sets the help text
        /// </summary>
        /// <param name="element">Element to decorate</param>
        /// <param name="helpTextDefaultText">Help text default</param>
        private void SetHelpText(Element element, string helpTextDefaultText)
        {
            // The help text is keyed by the element's own guid, so the element must already be
            // created.
            element.SetHelpText(element.guid, helpTextDefaultText);
        }
        #endregion
    }
}
