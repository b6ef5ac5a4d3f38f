/*
 * Builds the user-preferences form as escaped JSON. Generate loads the localized user properties,
 * then fills a new Form in steps. The basic tab adds a layout container and pulls the photo
 * element into its own panel. The additional-info tab adds elements plus one combo per fact.
 * Elements are then sorted, with the layout container placed first. Actions and validations are
 * attached as JSON array strings before serialization. The localized dictionary must be loaded
 * before the tab steps, since both read its entry 153.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.Services.Forms.AutoGenerate.Helpers;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Prirenor.UtilCommon.JSON;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    class GenerateUserPreferencesForm : IGenerateForms
    {
        private const string COMBOSELECTED = "comboselected";

        private readonly IElementFactory _elementFactory;
        private readonly IJsonSerialize _jsonSerialize;
        private readonly IUserPropertiesService _userPropertiesService;

        private Guid _guidEntity;
        /// <summary>
        /// Loaded on each Generate call; the list under key 153 goes to the element factory, or
        /// null when that key is absent.
        /// </summary>
        private Dictionary<int, List<Tuple<int, string>>> _localizeInts;

        public GenerateUserPreferencesForm(IUserPropertiesService userPropertiesService, IElementFactory elementFactory, IJsonSerialize jsonSerialize)
        {
            _elementFactory = elementFactory;
            _jsonSerialize = jsonSerialize;
            _userPropertiesService = userPropertiesService;
        }

        public string JsonForm { get; set; }
        public FormContainer Form { get; set; }

        public string Generate(Guid guidentity, bool editable = false, string optionForm = "edit", EAuthenticationType authenticationType = EAuthenticationType.None)
        {
            _localizeInts = _userPropertiesService.GetLocalizedUserProperties();
            _guidEntity = guidentity;
            Form = new FormContainer();
            ProcessBasicTab();
            ProcessAdditionalInfoTab();
            SortElements();
            Form.Actions = ProcessActions();
            Form.Validations = ProcessValidations();
            // The serialized form text is passed through ScapeJson before being returned.
            return _jsonSerialize.ScapeJson(GetJsonForm());
        }

        private string GetJsonForm()
        {
            return _jsonSerialize.SerializeAsJson(Form);
        }

        private void ProcessBasicTab()
        {
            var atrributes = _userPropertiesService.GetAttributesUserPreferences();
            var container = CreateLayoutContainer();
            // Copied to a List so the photo element can be located and removed by index.
            var elements = _elementFactory.CreateUserPreferencesElement(atrributes, _guidEntity, _localizeInts.ContainsKey(153) ? _localizeInts[153] : null).ToList();
            // The photo element is the one whose referenced element is userPicture; the null check
            // lets elements without a reference be skipped.
            var indexPhoto = elements.FindIndex(a => a.properties.Xpath.MDBASInternalXpath.MDBASRefXpath.ReferencedElement != null && a.properties.Xpath.MDBASInternalXpath.MDBASRefXpath.ReferencedElement.Equals("userPicture"));
            if (indexPhoto != -1)
            {
                var containerPhoto = CreateContainer("panel", "panel");
                containerPhoto.elements.Add(elements[indexPhoto]);
                containerPhoto.properties.Width = "50%";
                container.elements.Add(containerPhoto);
                // Removed here so the later AddRange does not add the photo a second time.
                elements.Remove(elements[indexPhoto]);
            }
            Form.elements.Add(container);

            Form.elements.AddRange(elements);
        }

        private void ProcessAdditionalInfoTab()
        {
            var attributesAdditionalInfoTab = _userPropertiesService.GetAttributesUserPreferencesAdditionalInfoTab();
            var elements = _elementFactory.CreateUserPreferencesElement(attributesAdditionalInfoTab, _guidEntity, _localizeInts.ContainsKey(153) ? _localizeInts[153] : null);
            Form.elements.AddRange(elements);

            var facts = _userPropertiesService.GetFactsAttributeUserPreferences();

            // The early return only skips the fact loop; the additional-info elements are already
            // on the form.
            if (!facts.Any()) return;
            foreach (var userAttributses in facts)
            {
                // Each fact's display order, required and editable flags come from the fact, and
                // its type is overridden to the combo-selected type.
                var element = _elementFactory.CreateElement(userAttributses.Attribute, _guidEntity, "", userAttributses.Order);
                element.SetRequired(new MDBASFixedValue(userAttributses.Required));
                element.SetEditable(new MDBASFixedValue(userAttributses.Editable));
                element.type = COMBOSELECTED;
                Form.elements.Add(element);
            }
        }

        private void SortElements()
        {
            // Form.elements holds at least the layout container here, so a minimum exists.
            var min = Form.elements.Min(a => a.DisplayOrder);
            var index = Form.elements.FindIndex(a => a.properties.Type != null && a.properties.Type.Equals("horizontal"));
            if (index != -1)
            {
                // The layout container is the first top-level element with type horizontal, so it
                // moves ahead of everything. Example: minimum 10 gives it -990.
                Form.elements[index].DisplayOrder = min - 1000;
            }
            // OrderBy is stable, so elements with equal display orders keep their insertion order.
            Form.elements = Form.elements.OrderBy(o => o.DisplayOrder).ToList();
        }

        private string ProcessValidations()
        {
            var validations = new JSONArray();
            // One validation entry, built from the entity id and the contactEmail and notifByEmail
            // field names.
            var password = _userPropertiesService.GetValidations(_guidEntity.ToString(), "contactEmail", "notifByEmail");
            validations.Add(password);
            return validations.ToString();
        }

        /// <summary>
        /// Two action entries, in order: the delegate requirement keyed on DelegateEnabled and
        /// idDelegate, then the email action.
        /// </summary>
        private string ProcessActions()
        {
            var actions = new JSONArray();
            var delegateModel = _userPropertiesService.GetActionsRequired(_guidEntity.ToString(), "DelegateEnabled", "idDelegate");
            actions.Add(delegateModel);
            var contact = _userPropertiesService.GetActionsEmail(_guidEntity.ToString(), false);
            actions.Add(contact);
            return actions.ToString();
        }

        /// <summary>
        /// Builds the horizontal layout from two panels. The first panel is 100% wide and holds the
        /// title label; the second is 50% wide and holds the description label. ProcessBasicTab may
        /// append the photo panel as a third child. The labels use new Guid(), which is Guid.Empty.
        /// </summary>
        private Container CreateLayoutContainer()
        {
            var horizontalContainer = CreateContainer("horizontal", "horizontal");
            var panel1Container = CreateContainer("panel", "panel");
            panel1Container.properties.Width = "100%";
            var panel2Container = CreateContainer("panel", "panel");
            panel2Container.properties.Width = "50%";

            var labelDescription = new Element("label", "labelPhoto", new Guid());
            labelDescription.SetFixedDisplayName("PersonalInformationDescription");
            labelDescription.properties.Type = "label";
            var labelTitle = new Element("label", "labelTitle", new Guid());
            labelTitle.SetFixedDisplayName("PersonalInformation");
            labelTitle.properties.Type = "label";

            panel2Container.elements.Add(labelDescription);
            panel1Container.elements.Add(labelTitle);

            horizontalContainer.elements.Add(panel1Container);
            horizontalContainer.elements.Add(panel2Container);

            return horizontalContainer;
        }

        /// <summary>
        /// Copies the type into properties.Type, which SortElements relies on to find the
        /// horizontal container. The cast needs the factory to return a Container.
        /// </summary>
        private Container CreateContainer(string type, string name)
        {
            var container = _elementFactory.CreateContainer(type, name);
            container.properties.Type = type;
            return (Container)container;
        }
    }
}
