/*
 * Builds the JSON form description for one entity. Generate stores the entity id and starts a
 * fresh FormContainer. ProcessAttributes then adds one element per attribute of that entity.
 * ProcessFacts adds one grid per fact, with columns from the attributes of the fact's right
 * entity. The serialized Form is returned last. Both Process methods read _guidentity and write
 * into Form, so Generate must set them first.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Services.Entities;
using Prirenor.MD.Services.Forms.AutoGenerate.Model;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Forms.AutoGenerate
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    class GenerateEntityForm : IGenerateForms
    {
        private List<Attribute> _attributes;
        private List<Fact> _facts;
        private IEntityServices _entityServices;
        private IElementFactory _elementFactory;
        private IJsonSerialize _jsonSerialize;
        /// <summary>
        /// Entity id of the current Generate call, read by both Process methods and by
        /// IsValidColumn.
        /// </summary>
        private Guid _guidentity;

        public string JsonForm { get; set; }
        public FormContainer Form { get; set; }

        public GenerateEntityForm(IEntityServices entityServices, IElementFactory elementFactory, IJsonSerialize jsonSerialize)
        {
            _entityServices = entityServices;
            _elementFactory = elementFactory;
            _jsonSerialize = jsonSerialize;
        }

        /// <summary>
        /// Serializes whatever Form currently holds, so it reflects the last Generate call or a
        /// Form assigned from outside.
        /// </summary>
        public string GetJsonForm()
        {
            return _jsonSerialize.SerializeAsJson(Form);
        }

        private void ProcessAttributes()
        {
            _attributes = _entityServices.GetAttributesByEntityId(_guidentity);
            foreach (var attribute in _attributes)
            {
                Form.elements.Add(_elementFactory.CreateElement(attribute, _guidentity, "", 0));
            }
        }

        private void ProcessFacts()
        {
            _facts = _entityServices.GetFactsByEntityId(_guidentity);
            foreach (var fact in _facts)
            {
                // The cast needs CreateGridElement to return a Container, because columns are
                // added to its elements list.
                var gridElement = (Container) _elementFactory.CreateGridElement(fact, _guidentity, "grid");
                var attributes = _entityServices.GetAttributesByEntityId(fact.RightEntity.Id);
                foreach (var attribute in attributes)
                {
                    // Skips columns whose related entity is the entity being generated, so a grid
                    // does not link back to its own form.
                    if (!IsValidColumn(attribute.RelatedEntity)) continue;
                    var columnElement = _elementFactory.CreateColumnElement(attribute, fact.RightEntity.Id);
                    if (columnElement.type == "columncombo")
                    {
                        // Combo columns get their data property reset to Guid.Empty and an empty
                        // string.
                        columnElement.SetDataProperty(Guid.Empty, string.Empty);
                    }

                    gridElement.elements.Add(columnElement);
                }
                gridElement.SetDeleteProperty(false);
                Form.elements.Add(gridElement);
            }
        }

        /// <summary>
        /// A null related entity counts as valid. Otherwise the column is rejected only when its id
        /// equals _guidentity: for entity A, a column relating to A is rejected and one relating to
        /// B is kept.
        /// </summary>
        private bool IsValidColumn(BusinessEntities.Entities.Entity relatedEntity)
        {
            if (relatedEntity == null)
            {
                return true;
            }
            if (relatedEntity.Id.CompareTo(_guidentity) == 0)
            {
                return false;
            }
            return true;
        }

        public string Generate(Guid guidentity, bool editable = false, string optionForm = "edit", EAuthenticationType authenticationType = EAuthenticationType.None)
        {
            _guidentity = guidentity;
            // A new container on each call keeps elements from earlier calls from piling up.
            Form = new FormContainer();
            ProcessAttributes();
            ProcessFacts();
            return GetJsonForm();
        }
    }
}
