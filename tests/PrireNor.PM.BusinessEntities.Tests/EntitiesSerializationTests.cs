/*
 * Serializes business entities with XmlSerializer and reads them back, checking that extended
 * attribute definitions and values, BPMN 2.0 definitions and XPDL 2.2 packages survive the trip.
 * Other tests check the keyed lookups the loaded collections rely on. One test checks that the
 * XPDL 2.2 package type refuses a root in another namespace, and another checks the schema shape
 * XmlSerializer infers for a data input or output. RoundTrip is the shared helper and writes
 * nothing to disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BackwardCompatibility.CustomProperties;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using Xunit;
using Xpdl = PrireNor.PM.BusinessEntities.XPDL;
using Xpdl22 = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.BusinessEntities.Tests
{
    public class EntitiesSerializationTests
    {
        /// <summary>
        /// Writes value to an in-memory string and deserializes that string with the same
        /// serializer, so the assertions see only what the XML carried.
        /// </summary>
        private static T RoundTrip<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                using (var reader = new StringReader(writer.ToString()))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
        }

        // A model's extended attribute definitions and their values are saved to and
        // loaded from XML (SerializableExtendedAttributes / DiagramAttributeValues files).
        [Fact]
        public void ExtendedAttributesAndValues_RoundTripThroughXml()
        {
            var attribute = new ExtendedAttribute<ElementType> { Id = Guid.NewGuid(), Name = "Owner", AttributeType = ExtendedAttributeType.Text };
            // The element type added here must be found again on the loaded copy.
            attribute.ElementTypes.GetOrCreateItem(ElementType.UserTask);
            var definitions = new SerializableExtendedAttributes<ElementType>
            {
                SerializableExtendedAttributeCollection = new ExtendedAttributeCollection<ElementType> { attribute },
                SerializableExtendedAttributeOrder = new System.Collections.Generic.List<ExtendedAttributeOrder<ElementType>>()
            };
            var elementId = Guid.NewGuid();
            // The entry is built with the same elementId that the indexer lookups below use.
            var values = new DiagramAttributeValues { new ElementAttributeValues(elementId) };
            // The value points back to its definition through ExtendedAttributeId, which is also
            // the key the loaded Values collection is indexed by.
            values[elementId].Values.Add(new ExtendedAttributeValue { ExtendedAttributeId = attribute.Id, Content = "Sales" });

            var loadedDefinitions = RoundTrip(definitions);
            var loadedValues = RoundTrip(values);

            // The loaded collection is indexed by the attribute's Guid, so the lookup works only
            // if Id survives serialization.
            var loadedAttribute = loadedDefinitions.SerializableExtendedAttributeCollection[attribute.Id];
            Assert.Equal("Owner", loadedAttribute.Name);
            Assert.True(loadedAttribute.ElementTypes.Contains(ElementType.UserTask));
            Assert.Equal("Sales", loadedValues[elementId].Values[attribute.Id].Content);
        }

        // A diagram exported as a BPMN 2.0 definitions document reads back with its root elements.
        [Fact]
        public void Bpmn20Definitions_RoundTripKeepsRootElements()
        {
            var definitions = new Definitions { BpmnId = "_def1", TargetNamespace = "http://example.test/defs" };
            definitions.Elements.Add(new Signal { BpmnId = "_sig1", DisplayName = "Done" });

            var loaded = RoundTrip(definitions);

            Assert.Equal("_def1", loaded.BpmnId);
            // Single fails unless exactly one root element came back, and IsType requires it to be
            // rebuilt as a Signal, not as a base element type.
            var signal = Assert.IsType<Signal>(Assert.Single(loaded.Elements));
            Assert.Equal("_sig1", signal.BpmnId);
        }

        // An XPDL 2.2 package reads back with its processes.
        [Fact]
        public void Xpdl22Package_RoundTripKeepsProcesses()
        {
            var package = new Xpdl22.PackageType { Id = "pkg1", Name = "Orders" };
            package.WorkflowProcesses = new Xpdl22.WorkflowProcesses
            {
                WorkflowProcess = { new Xpdl22.ProcessType { Id = "proc1", Name = "Handle order" } }
            };

            var loaded = RoundTrip(package);

            Assert.Equal("Orders", loaded.Name);
            Assert.Equal("proc1", loaded.WorkflowProcesses.WorkflowProcess.Single().Id);
        }

        // Error path: a file whose root is not an XPDL 2.2 Package is refused.
        [Fact]
        public void Xpdl22Package_RejectsOtherRoot()
        {
            var serializer = new XmlSerializer(typeof(Xpdl22.PackageType));
            // The root is named Package but declared in the XPDL 1.0 namespace, not the namespace
            // the 2.2 type maps to.
            using (var reader = new StringReader("<Package xmlns=\"http://www.wfmc.org/2002/XPDL1.0\" Id=\"x\" />"))
            {
                // XmlSerializer reports an unexpected root element by throwing
                // InvalidOperationException, so that exact type is expected.
                Assert.Throws<InvalidOperationException>(() => serializer.Deserialize(reader));
            }
        }

        // Lookups the load relies on: by element type, by custom artifact type, and absent ids.
        [Fact]
        public void AttributeElementCollection_FindsItemsByTypeAndCustomArtifact()
        {
            var items = new AttributeElementCollection<ElementType>();
            var artifactTypeId = Guid.NewGuid();
            var task = items.GetOrCreateItem(ElementType.UserTask);
            var custom = items.GetOrCreateItem(artifactTypeId);

            // Asking again for UserTask returns the instance created first rather than a new one.
            Assert.Same(task, items.GetOrCreateItem(ElementType.UserTask));
            Assert.Same(custom, items[artifactTypeId]);
            // An item created from a Guid is given ElementType.CustomArtifact.
            Assert.Equal(ElementType.CustomArtifact, custom.ElementType);
            // An unknown Guid yields null from the indexer rather than an exception, both here and
            // on an empty DiagramAttributeValues.
            Assert.Null(items[Guid.NewGuid()]);
            Assert.Null(new DiagramAttributeValues()[Guid.NewGuid()]);
        }

        // A Table custom property of an older file: its columns are found by their own ids.
        [Fact]
        public void CustomPropertyCollection_FindsTableColumnsById()
        {
            var column = new CustomProperty { Id = Guid.NewGuid(), Name = "Amount", CustomPropertyType = CustomPropertyType.Text };
            var table = new CustomProperty { Id = Guid.NewGuid(), Name = "Lines", CustomPropertyType = CustomPropertyType.Table };
            // Columns sit in the table's TableColumns, not in the collection itself, so finding
            // column below requires the collection's indexer to search nested columns too.
            table.TableColumns.Add(new CustomProperty { Id = Guid.NewGuid(), Name = "Item", CustomPropertyType = CustomPropertyType.Text });
            table.TableColumns.Add(column);
            var properties = new CustomPropertyCollection { table };

            Assert.Same(table, properties[table.Id]);
            Assert.Same(column, properties[column.Id]);
            Assert.True(properties.Contains(column.Id));
            Assert.Null(properties[Guid.NewGuid()]);
        }

        // An XPDL 2.2 data input or output names its formal parameter by Id alone, as the schema's
        // FormalParameterRef element does.
        [Fact]
        public void Xpdl22DataInputOutput_FormalParameterRefHoldsOnlyAnId()
        {
            var schemas = new XmlSchemas();
            // The reflection importer maps the type as XmlSerializer would, and the exporter adds
            // the resulting schema types to schemas.
            new XmlSchemaExporter(schemas).ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(typeof(Xpdl22.DataInputOutput)));
            // Single throws unless exactly one complex type named DataInputOutput exists across
            // all exported schemas.
            var dataInputOutput = schemas.SelectMany(schema => schema.Items.OfType<XmlSchemaComplexType>()).Single(type => type.Name == "DataInputOutput");
            // The cast assumes the type's content is a sequence; a choice or all group would throw
            // here.
            var reference = ((XmlSchemaSequence)dataInputOutput.Particle).Items.OfType<XmlSchemaElement>().Single(element => element.Name == "FormalParameterRef");

            var referenceType = Assert.IsType<XmlSchemaComplexType>(reference.SchemaType);
            // A null particle means FormalParameterRef has no child elements. The single attribute
            // checked next must be named Id.
            Assert.Null(referenceType.Particle);
            Assert.Equal("Id", Assert.IsType<XmlSchemaAttribute>(Assert.Single(referenceType.Attributes.Cast<XmlSchemaObject>())).Name);
        }
    }
}
