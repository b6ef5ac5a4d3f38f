/*
 * Converts between a task-definition XSD string and an XSDTaskDefinitionVO tree, in both
 * directions. ParseXSD reads and compiles the schema, then walks its elements recursively through
 * ProcessXSDElement and CreateAbstractNode. Each element's annotation supplies an "id" and a
 * "type", which pick the definition to load from the persistence manager and the kind of node to
 * build. GenerateXSD goes the other way: GetXSDElement and GetEntityXSDElement rebuild nested
 * schema elements from the nodes and write the same id/type annotations, so generated output can
 * be parsed back. Both directions keep the tree being read or built in the shared _xsdDefinitionVO
 * field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Scopes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSDTaskDefinition {
	/// <summary>
	/// Parses XML files replresenting XSD schemas and generates an object model of the 
	/// taks XSD definition
	/// </summary>
	public class XSDTaskDefinitionParser {

		/// <summary>
		/// Used for every definition lookup while parsing; the default constructor leaves it null,
		/// so ParseXSD needs an instance built with the other constructor, while GenerateXSD never
		/// touches it.
		/// </summary>
		private PrireNor.PL.PersistenceEngine.IPersistenceManager _persistenceManager;
		/// <summary>
		/// Shared working state for all methods, so one instance should run only one parse or
		/// generate at a time.
		/// </summary>
		private XSDTaskDefinitionVO _xsdDefinitionVO;

		public XSDTaskDefinitionParser( PrireNor.PL.PersistenceEngine.IPersistenceManager persistenceManager ) {
			_persistenceManager = persistenceManager;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public XSDTaskDefinitionParser() {
		}


		/// <summary>
		/// Parses an XSD and generates the XSDTaskDefinitionVO
		/// </summary>
		/// <param name="xsd">Task definition XSD</param>
		/// <returns></returns>
		public XSDTaskDefinitionVO ParseXSD( String xsd ) {
			// This VO is replaced as soon as a root element is processed; it is only what gets
			// returned if the schema has no top-level items.
			_xsdDefinitionVO = new XSDTaskDefinitionVO();

			//Gets the schema
			XmlSchema schema = new XmlSchema();
			TextReader textReader = new StringReader( xsd );
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// DTDs are ignored and no resolver is set, so no external resources are fetched while
			// reading the schema text.
			readerSettings.DtdProcessing = DtdProcessing.Ignore;
			readerSettings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create( textReader, readerSettings );
			// With no validation handler passed, read errors surface as exceptions rather than
			// being collected.
			schema = XmlSchema.Read( xmlReader, null );
			xmlReader.Close();
			textReader.Close();

			// Compiling is required before the walk: ElementSchemaType, which ProcessXSDElement
			// reads, is only filled in after compilation.
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.Add( schema );
			schemaSet.Compile();

			//Gets data for the TaskDefinition
			foreach ( XmlSchemaObject obj in schema.Items ) {
				ProcessXSDElement( obj as XmlSchemaElement, true, null );
			}

			return _xsdDefinitionVO;
		}


		/// <summary>
		/// Process a XmlSchemaElement
		/// </summary>
		/// <param name="elem">Element to process</param>
		/// <param name="isRoot">true when is the root element</param>
		/// <param name="currentParentNode">Current parent node</param>
		private void ProcessXSDElement( XmlSchemaElement elem, bool isRoot, AbstractNode currentParentNode ) {
			// The annotation is expected to carry "id" and "type" keys; the dictionary indexer
			// throws if either is absent.
			Dictionary<string, string> dic = Util.Mapping.MappingUtil.GetAnnotationToDictionary( elem.Annotation );
			if ( isRoot ) {
				// Each root element starts a fresh VO, so with several top-level elements only the
				// last one's tree is returned.
				_xsdDefinitionVO = new XSDTaskDefinitionVO();
				//Task definition 
				_xsdDefinitionVO.AppEntityDef = _persistenceManager.Load<Entity>( Convert.ToInt32( dic["id"] ) );
				//All sub levels
				ProcessAppEntityElement( elem );

			} else {
				// Complex elements recurse into their sequence; simple-typed elements become leaf
				// nodes via CreateAbstractNode.
				if ( elem.ElementSchemaType is XmlSchemaComplexType ) {
					XmlSchemaComplexType complexType = elem.ElementSchemaType as XmlSchemaComplexType;
					XmlSchemaSequence sequence = complexType.Particle as XmlSchemaSequence;

					// An ENTITY element is not a node in the parent's child list; it becomes the
					// ChildNode of the enclosing fact or scope collection.
					if ( dic["type"].Equals( "ENTITY" ) ) {
						//last occurrence of an object of the scope definition
						EntityNode cNode = null;

						Entity entityDef = _persistenceManager.Load<Entity>( Convert.ToInt32( dic["id"] ) );
						if ( entityDef != null ) {
							cNode = new EntityNode( entityDef );
							// Example: the id loads a definition named "Customer" but the element
							// is "Client"; the node still wraps the definition but carries
							// InvalidNode(id, "Client") as its error.
							if ( !entityDef.Name.Equals( elem.Name ) ) {
								cNode.NodeError = new InvalidNode( Convert.ToInt32( dic["id"] ), elem.Name );
							}

						} else {
							cNode = new EntityNode( new InvalidNode( Convert.ToInt32( dic["id"] ), elem.Name ) );
						}

						// Any parent that is not a FactNode is cast to
						// ScopeAttributeCollectionNode, so an ENTITY element must sit under one of
						// these two.
						if ( currentParentNode is FactNode )
							( ( FactNode )currentParentNode ).ChildNode = cNode;
						else
							( ( ScopeAttributeCollectionNode )currentParentNode ).ChildNode = cNode;

						// Children keep the fact or collection as their parent, not the entity
						// node; CreateAbstractNode then adds them into that parent's ChildNode,
						// which is why the ChildNode is attached first.
						foreach ( XmlSchemaObject xso in sequence.Items ) {
							XmlSchemaElement subElement = ( XmlSchemaElement )xso;
							ProcessXSDElement( subElement, false, currentParentNode );
						}
					} else {
						// The new node becomes the parent for this element's own children.
						currentParentNode = CreateAbstractNode( elem, currentParentNode );

						foreach ( XmlSchemaObject xso in sequence.Items ) {
							XmlSchemaElement subElement = ( XmlSchemaElement )xso;
							ProcessXSDElement( subElement, false, currentParentNode );
						}
					}
				} else {
					CreateAbstractNode( elem, currentParentNode );
				}
			}
		}


		/// <summary>
		/// Processes the application entity
		/// </summary>
		/// <param name="appEntityElement">Application Entity element</param>
		private void ProcessAppEntityElement( XmlSchemaElement appEntityElement ) {
			// The root entity's children get a null parent, which makes CreateAbstractNode add
			// them directly to the VO's top-level list.
			XmlSchemaComplexType ct = appEntityElement.ElementSchemaType as XmlSchemaComplexType;
			XmlSchemaSequence s = ct.Particle as XmlSchemaSequence;
			foreach ( XmlSchemaObject xso in s.Items ) {
				XmlSchemaElement e = ( XmlSchemaElement )xso;
				ProcessXSDElement( e, false, null );
			}
		}

		/// <summary>
		/// Creates an abstract node and adds it on its parent
		/// </summary>
		/// <param name="element">Element</param>
		/// <param name="parentNode">Parent node</param>
		/// <returns>The new abstract node</returns>
		private AbstractNode CreateAbstractNode( XmlSchemaElement element, AbstractNode parentNode ) {
			// Stays null when the type is none of FACT, ATTRIB or a BASCOPEITEMDEF prefix.
			AbstractNode abstractNode = null;

			Dictionary<string, string> dic = Util.Mapping.MappingUtil.GetAnnotationToDictionary( element.Annotation );
			// The same id is used for the lookup and for any InvalidNode, so a mismatch or missing
			// definition keeps the id from the schema.
			int id = Convert.ToInt32( dic["id"] );
			//fact 
			if ( dic["type"].Equals( "FACT" ) ) {
				Fact entityDef = _persistenceManager.Load<Fact>( id );
				if ( entityDef != null ) {
					abstractNode = new FactNode( entityDef );
					if ( !entityDef.Name.Equals( element.Name ) ) {
						abstractNode.NodeError = new InvalidNode( id, element.Name );
					}
				
				} else {
					abstractNode = new FactNode( new InvalidNode( id, element.Name ) );
				}
				//Attribute
			} else if ( dic["type"].Equals( "ATTRIB" ) ) {
				PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute attributeDef = _persistenceManager.Load<PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute>( id );
				if ( attributeDef != null ) {
					abstractNode = new AttributeNode( attributeDef );
					if ( !attributeDef.Name.Equals( element.Name ) ) {
						abstractNode.NodeError = new InvalidNode( id, element.Name );
					}
				} else {
					// A missing attribute definition yields an AttributeNode flagged as invalid.
					abstractNode = new AttributeNode( new InvalidNode( id, element.Name ) );
				}

				// Only elements that reference a named type get an XsdType; inline complex types
				// have an empty type name.
				if ( element.SchemaTypeName != null && !element.SchemaTypeName.IsEmpty ) {
					( ( AttributeNode )abstractNode ).XsdType = element.SchemaTypeName.Name;
				}
				//Scope attribute
			} else if ( dic["type"].StartsWith( "BASCOPEITEMDEF" ) ) {
				// The type is matched by prefix here, while GenerateXSD writes exactly
				// "BASCOPEITEMDEF".
				ScopeItemDefinition scopeAttrDef = _persistenceManager.Load<ScopeItemDefinition>( id );
				if ( scopeAttrDef != null ) {
					// Item type 3 yields a collection node that can later own an entity ChildNode;
					// any other item type yields a ScopeAttributeNode.
					if ( scopeAttrDef.ItemType == 3 ) {
						abstractNode = new ScopeAttributeCollectionNode( scopeAttrDef );
					} else {
						abstractNode = new ScopeAttributeNode( scopeAttrDef );
						// For item type 2 the referenced type name is copied, e.g. an element
						// typed xs:decimal gives XsdType "decimal".
						if ( scopeAttrDef.ItemType == 2 ) {
							( ( ScopeAttributeNode )abstractNode ).XsdType = element.SchemaTypeName.Name;
						}
					}

					if ( !scopeAttrDef.Name.Equals( element.Name ) ) {
						abstractNode.NodeError = new InvalidNode( id, element.Name );
					}
				} else {
					abstractNode = new ScopeAttributeNode( new InvalidNode( id, element.Name ) );
				}
			}

			//add the node to the correct parent
			if ( parentNode == null ) {
				// A null parent means the node belongs to the root entity's sequence.
				_xsdDefinitionVO.AddChildNode( abstractNode );
			} else if ( parentNode is ISequenceNode ) {
				( ( ISequenceNode )parentNode ).AddAbstractAttributeNode( abstractNode as AbstractAtributeNode );
			} else if ( parentNode is FactNode ) {
				( ( FactNode )parentNode ).ChildNode.AddAbstractAttributeNode( abstractNode as AbstractAtributeNode );
			} else if ( parentNode is ScopeAttributeCollectionNode ) {
				( ( ScopeAttributeCollectionNode )parentNode ).ChildNode.AddAbstractAttributeNode( abstractNode as AbstractAtributeNode );
			}
			return abstractNode;
		}


		/// <summary>
		/// Generates the XSD data from the TaskDefinitionVO
		/// </summary>
		/// <param name="xsdDefinitionVO">TaskDefinitionVO</param>
		/// <returns>XSD</returns>
		public String GenerateXSD( XSDTaskDefinitionVO xsdDefinitionVO ) {
			// Generation reads only the VO passed in and never loads definitions, so it works
			// without a persistence manager.
			_xsdDefinitionVO = xsdDefinitionVO;
			XmlSchema schema = new XmlSchema();
			// Qualified forms apply to the whole schema, so every element written is
			// namespace-qualified.
			schema.AttributeFormDefault = XmlSchemaForm.Qualified;
			schema.ElementFormDefault = XmlSchemaForm.Qualified;

			XmlSchemaElement appEntityElement = new XmlSchemaElement();
			appEntityElement.Name = _xsdDefinitionVO.AppEntityDef.Name;
			Dictionary<string, string> dic = new Dictionary<string, string>();
			// The root gets the same id/type annotation that ProcessXSDElement reads back when it
			// parses a root element.
			dic.Add( "id", Convert.ToString( _xsdDefinitionVO.AppEntityDef.Id ) );
			dic.Add( "type", "ENTITY" );
			appEntityElement.Annotation = Util.Mapping.MappingUtil.GenerateAnnotation( dic );
			schema.Items.Add( appEntityElement );

			//Complex Type
			XmlSchemaComplexType appEntityComplexType = new XmlSchemaComplexType();
			appEntityElement.SchemaType = appEntityComplexType;
			//Sequence
			XmlSchemaSequence appEntitySequence = new XmlSchemaSequence();
			appEntityComplexType.Particle = appEntitySequence;

			// Each top-level node of the VO becomes one element in the root entity's inline
			// sequence.
			foreach ( AbstractNode node in _xsdDefinitionVO.ChildNodes ) {
				appEntitySequence.Items.Add( GetXSDElement( node ) );
			}


			//validation
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			// Compiling checks the built schema before it is turned into text.
			schemaSet.Add( schema );
			schemaSet.Compile();


			MemoryStream ms = new System.IO.MemoryStream();
			schema.Write( ms );
			ms.Flush();
			// The written bytes are decoded as UTF-8 to return the schema as a string.
			String strOutput = System.Text.Encoding.UTF8.GetString( ms.ToArray() );
			ms.Close();

			return strOutput;
		}

		/// <summary>
		/// Returns an element from an AbstractNode
		/// </summary>
		/// <param name="node">Node</param>
		/// <returns>the element from the node</returns>
		private XmlSchemaElement GetXSDElement( AbstractNode node ) {
			XmlSchemaElement newElement = new XmlSchemaElement();
			Dictionary<string, String> dic = new Dictionary<string, string>();
			// Defaults to an optional single occurrence; facts and scope collections override the
			// maximum to unbounded below.
			newElement.MinOccurs = 0;
			newElement.MaxOccursString = "1";
			// Attribute
			if ( node is AttributeNode ) {
				newElement.Name = ( ( AttributeNode )node ).AttributeDef.Name;

				dic.Add( "id", Convert.ToString( ( ( AttributeNode )node ).AttributeDef.Id ) );
				dic.Add( "type", "ATTRIB" );
				if ( ( ( AttributeNode )node ).ChildNodes == null ) {
					// Leaf attributes reference a built-in XSD type, e.g. XsdType "string" becomes
					// xs:string.
					newElement.SchemaTypeName = new System.Xml.XmlQualifiedName( ( ( AttributeNode )node ).XsdType, "http://www.w3.org/2001/XMLSchema" );
				}
			} else if ( node is FactNode ) {
				newElement.Name = ( ( FactNode )node ).FactDef.Name;
				dic.Add( "id", Convert.ToString( ( ( FactNode )node ).FactDef.Id ) );
				dic.Add( "type", "FACT" );
				// A fact element wraps a repeatable sequence holding exactly one entity element
				// built from its ChildNode.
				newElement.MaxOccursString = "unbounded";
				XmlSchemaComplexType sequenceComplexType = new XmlSchemaComplexType();
				newElement.SchemaType = sequenceComplexType;
				XmlSchemaSequence seqEntity = new XmlSchemaSequence();
				sequenceComplexType.Particle = seqEntity;
				seqEntity.Items.Add( GetEntityXSDElement( ( ( FactNode )node ).ChildNode ) );

			} else if ( node is AbstractScopeAttributeNode ) {
				newElement.Name = ( ( AbstractScopeAttributeNode )node ).ScopeAttributeDef.Name;
				dic.Add( "id", Convert.ToString( ( ( AbstractScopeAttributeNode )node ).ScopeAttributeDef.Id ) );
				// Written without any suffix; parsing accepts any type starting with this text.
				dic.Add( "type", "BASCOPEITEMDEF" );
				if ( node is ScopeAttributeNode ) {
					if ( ( ( ScopeAttributeNode )node ).ChildNodes == null ) {
						newElement.SchemaTypeName = new System.Xml.XmlQualifiedName( ( ( ScopeAttributeNode )node ).XsdType, "http://www.w3.org/2001/XMLSchema" );
					}
				} else {
					// A scope collection, like a fact, wraps its entity ChildNode in an unbounded
					// inline sequence.
					newElement.MaxOccursString = "unbounded";

					XmlSchemaComplexType sequenceComplexType = new XmlSchemaComplexType();
					newElement.SchemaType = sequenceComplexType;
					XmlSchemaSequence seqEntity = new XmlSchemaSequence();
					sequenceComplexType.Particle = seqEntity;
					seqEntity.Items.Add( GetEntityXSDElement( ( ( ScopeAttributeCollectionNode )node ).ChildNode ) );
				}
			}
			newElement.Annotation = Util.Mapping.MappingUtil.GenerateAnnotation( dic );


			// Sequence nodes with children get a new inline complex type listing each child
			// recursively, replacing any schema type set above.
			if ( node is ISequenceNode && ( ( ISequenceNode )node ).ChildNodes != null ) {
				XmlSchemaComplexType sequenceComplexType = new XmlSchemaComplexType();
				newElement.SchemaType = sequenceComplexType;
				XmlSchemaSequence seqEntity = new XmlSchemaSequence();
				sequenceComplexType.Particle = seqEntity;
				foreach ( AbstractNode child in ( ( ISequenceNode )node ).ChildNodes ) {
					seqEntity.Items.Add( GetXSDElement( child ) );
				}
			}
			return newElement;
		}

		/// <summary>
		/// Builds the repeatable entity element under a fact or scope collection, annotated as
		/// ENTITY so ProcessXSDElement attaches it as that parent's ChildNode.
		/// </summary>
		private XmlSchemaElement GetEntityXSDElement( EntityNode eNode ) {
			XmlSchemaElement newElement = new XmlSchemaElement();
			newElement.Name = eNode.EntityDef.Name;
			newElement.MinOccurs = 0;
			newElement.MaxOccursString = "unbounded";
			Dictionary<string, String> dic = new Dictionary<string, string>();
			dic.Add( "id", Convert.ToString( eNode.EntityDef.Id ) );
			dic.Add( "type", "ENTITY" );

			newElement.Annotation = Util.Mapping.MappingUtil.GenerateAnnotation( dic );
			XmlSchemaComplexType sequenceComplexType = new XmlSchemaComplexType();
			newElement.SchemaType = sequenceComplexType;
			XmlSchemaSequence seqEntity = new XmlSchemaSequence();
			sequenceComplexType.Particle = seqEntity;
			// ChildNodes must be non-null here; each child is turned into an element through
			// GetXSDElement.
			foreach ( AbstractNode child in eNode.ChildNodes ) {
				seqEntity.Items.Add( GetXSDElement( child ) );
			}

			return newElement;
		}

	}
}
