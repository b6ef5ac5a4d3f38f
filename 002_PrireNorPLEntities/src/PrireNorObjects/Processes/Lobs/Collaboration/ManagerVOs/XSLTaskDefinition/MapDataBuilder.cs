/*
 * Turns an XSLDefinitionVO into a MapData graph made of a source table, a destination table, a
 * list of function nodes and links between nodes. GetMapData creates a new builder for each call.
 * FillData then runs four steps in a fixed order, because GenerateLinks looks up nodes under the
 * roots that the two table builders add and among the functions built just before it. Each side's
 * single root comes either from the entity node tree of the XSD task definition or from the flat
 * list of XSD elements, chosen by the mapping's IsFromPrireNor and IsToPrireNor flags. A field
 * that cannot be resolved is linked to a detached placeholder node rather than failing.
 */
using System;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSLTaskDefinition;
using PrireNor.PL.Entities.Commons.XPaths;
using PrireNor.PL.Entities.Util.Mapping;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.ManagerVOs.XSLTaskDefinition
{
	/// <summary>
	/// Description of MapDataBuilder.
	/// </summary>
	internal class MapDataBuilder
	{
		/// <summary>
		/// Chooses the root that GetNode starts from: From uses the source table and To uses the
		/// destination table.
		/// </summary>
		private enum MapDirection
		{
			From,
			To
		}

		private XSLDefinitionVO _xslDef;
		/// <summary>
		/// Result being built; it is created in BuilderProcessor and filled in place by every build
		/// step.
		/// </summary>
		private MapData _mapData; 

		/// <summary>
		/// Private, so a builder is only reached through GetMapData and its state lives for one
		/// build.
		/// </summary>
		private MapDataBuilder(XSLDefinitionVO xslDef)
		{
			_xslDef = xslDef;
		}

		internal static MapData GetMapData(XSLDefinitionVO xslDef)
		{
			MapDataBuilder builder = new MapDataBuilder(xslDef);
			return builder.BuilderProcessor();
		}

		private MapData BuilderProcessor()
		{	
			_mapData = new MapData();
			FillData();
			return _mapData;
		}

		private void FillData()
		{
			// Both tables and the functions must exist before GenerateLinks runs, because it reads
			// ChildNodes[0] of each table and searches the function list.
			BuildSourceTable();
			BuildDestinyTable();
			BuildFunctions();
			GenerateLinks();
		}

		private void GenerateLinks()
		{
			MessageXMLMappingVO xml = _xslDef.XMLMapping;
			// With no mapping object or no mapping list, the map keeps its tables and functions
			// but gets no links.
			if(xml != null && xml.Mappings != null)
			{
				foreach(Mapping mapping in xml.Mappings)
				{
					LinkCreator(mapping);
				}
			}
		}

		/// <summary>
		/// Resolves both ends and registers the link on each. The destination node records it as
		/// Left and the source node as Right, while the link itself holds the source as LeftNode
		/// and the destination as RightNode.
		/// </summary>
		private void LinkCreator(Mapping map)
		{
			// Creates a new link
			Link l = new Link();

			// Creates nodes
			TableNode destinyNode = GetNode(map.ToField, MapDirection.To);
			TableNode sourceNode = GetNode(map.FromField, MapDirection.From);

			// Adds link to nodes
			destinyNode.AddLink(l, LinkType.Left);
			sourceNode.AddLink(l, LinkType.Right);

			// Adds references
			l.RightNode = destinyNode;
			l.LeftNode = sourceNode;

			// Adds link
			_mapData.AddLink(l, destinyNode.HasChildNodes);
		}

		/// <summary>
		/// Returns the table node or function output for the field. Any field it cannot resolve,
		/// including an IMapField of another type, gets a new TableNode(0, "x", TableType.None)
		/// that belongs to no table.
		/// </summary>
		private TableNode GetNode(IMapField mapField, MapDirection direction)
		{
			// Gets parent table node
			TableNode parentTable = null;
			if(direction == MapDirection.From)
			{
				// This is the one root added by BuildPrirenorTable or BuildDefinitionTable.
				parentTable = (TableNode)_mapData.SourceTable.ChildNodes[0];
			}
			else
			{
				parentTable = (TableNode)_mapData.DestinyTable.ChildNodes[0];
			}
			
			// is a prirenor field
			if (mapField is MapPrireNorField)
			{
				// Each item goes one level down. Items "A" then "B" resolve to the root's child A,
				// then to A's child B. An empty item list returns the root itself.
				System.Collections.Generic.List<ISOASimpleXPathWithScopesItem> items = ((MapPrireNorField)mapField).XPath.Items;
				
				// Eache child-item suposse a child node
				foreach (ISOASimpleXPathWithScopesItem scopeItem in items)
				{
					parentTable = parentTable.GetChild(scopeItem.ValueItem) as TableNode;
					// A missing name, or a child that is not a TableNode, gives null and ends the
					// walk with the placeholder.
					if(parentTable == null)
					{
						return new TableNode(0, "x", TableType.None);
					}
				}
				return parentTable;
			}

			// is a method field
			if (mapField is MapMessageField)
			{
				string propertyName = ((MapMessageField)mapField).PropertyName;
				// Only the root's direct children are searched.
				return (parentTable.GetChild(propertyName) as TableNode) ?? new TableNode(0, "x", TableType.None);
			}

			// is a function field
			if(mapField is MapFunctionField)
			{
				MapFunctionField destinyFunction = (MapFunctionField)mapField;
				// Functions are searched by Id in the function list, not in either table, and an
				// unknown Id falls through to the placeholder. Prefix must start with an integer
				// followed by "RI", so "2RI" gives 2. A Prefix without "RI" makes Substring throw.
				TableNode result = SearchFunction(destinyFunction.Id);
				
				// null is when function is not parent function
				if(result != null)
				{
					// Extracts the index RI
					int functionIndex = 
						System.Convert.ToInt32(destinyFunction.Prefix.Substring(
						0, destinyFunction.Prefix.IndexOf("RI")));
					
					// Validates if child exists
					if(result.ChildNodes.Length >= functionIndex)
					{
						// The index is 1-based, so index 2 takes ChildNodes[1]. An existing output
						// is renamed to this field's OutFunction each time it is resolved.
						TableNode childNode = result.ChildNodes[functionIndex - 1];
						childNode.Name = destinyFunction.OutFunction;
						return childNode;
					}
					// Creates all childs needed
					else
					{
						TableNode childNode = null;
						// Pads the function with new outputs until it has exactly functionIndex
						// children. With 1 child and index 3, two nodes are added and the third is
						// returned. Every padding node gets the same OutFunction name.
						while(result.ChildNodes.Length < functionIndex)
						{
							childNode = new TableNode(result.Id, destinyFunction.OutFunction, TableType.Function);
							result.Add(childNode);
						}
						return childNode;
					}
				}
			}

			// Default not found table node
			return new TableNode(0, "x", TableType.None);;
		}

		/// <summary>
		/// Linear scan; if two functions share an Id, the first one added wins.
		/// </summary>
		private TableNode SearchFunction(int functionID)
		{
			foreach(TableNode function in _mapData.Functions)
			{
				if(function.Id == functionID)
				{
					return function;
				}	
			}
			return null;
		}

		private void BuildFunctions()
		{
			// Iterates functions loaded from XML
			foreach(Functions function in _xslDef.XMLMapping.Functions)
			{
				// Enum.Parse throws ArgumentException when Name is not a FunctionOperation member
				// name, which stops the whole build.
				FunctionOperation operation = 
					(FunctionOperation)Enum.Parse(typeof(FunctionOperation), function.Name);
				
				// The node keeps the function's Id so that SearchFunction can match
				// MapFunctionField.Id against it.
				TableNode tableFunction = new TableNode(function.Id, function.Name, TableType.Function);
				tableFunction.FunctionOperation = operation;

				// Adds function
				_mapData.AddFunction(tableFunction);
			}
		}

		private void BuildDestinyTable()
		{
			// The destination table gets Id 2 and the source table Id 1. Each gets exactly one
			// root child, which GetNode reads as ChildNodes[0].
			this._mapData.DestinyTable = 
				new TableNode(2, "Destiny", TableType.Destiny);
			// The destination is built from the entity definition when IsToPrireNor is set,
			// otherwise from the message XSD elements.
			if(_xslDef.XMLMapping.IsToPrireNor)
			{
				BuildPrirenorTable(TableType.Destiny);
			}
			else
			{
				BuildDefinitionTable(TableType.Destiny);
			}
		}

		private void BuildSourceTable()
		{
			this._mapData.SourceTable = 
				new TableNode(1, "Source", TableType.Source);
			if(_xslDef.XMLMapping.IsFromPrireNor)
			{
				BuildPrirenorTable(TableType.Source);
			}
			else
			{
				BuildDefinitionTable(TableType.Source);
			}
		}

		/// <summary>
		/// The root is named after the task definition's AppEntityDef, so AppEntityDef must be set
		/// on any side built from PrireNor.
		/// </summary>
		private void BuildPrirenorTable(TableType tableType)
		{
			// Creates sentry node
			TableNode prirenorNode = new TableNode(0, _xslDef.XSDTaskDefinition.AppEntityDef.Name, tableType);
			foreach(AbstractNode node in _xslDef.XSDTaskDefinition.ChildNodes)
			{
				FillPrirenorNodeData(node, prirenorNode, tableType);
			}
			
			// Adds root node
			if(tableType == TableType.Source)
			{
				_mapData.SourceTable.Add(prirenorNode);
			}
			else
			{
				_mapData.DestinyTable.Add(prirenorNode);
			}
		}

		/// <summary>
		/// Builds one TableNode for each recognised node type, recursing into its children, and
		/// appends it to prirenorNode. Node types not listed here add nothing. Attribute, entity
		/// and scope attribute nodes recurse over ChildNodes when the list is present.
		/// </summary>
		private void FillPrirenorNodeData(AbstractNode abstractNode, TableNode prirenorNode, TableType tableType)
		{
			TableNode child = null;
			
			// Attribute node
			if(abstractNode is AttributeNode)
			{
				AttributeNode attribute = (AttributeNode)abstractNode;
				child = new TableNode(0, attribute.AttributeDef.Name, tableType);
				if(attribute.ChildNodes != null)
				{
					foreach(AbstractAtributeNode abstractAttribute in attribute.ChildNodes)
					{
						FillPrirenorNodeData(abstractAttribute, child, tableType);
					}
				}
			
			}
			// Entity node
			else if(abstractNode is EntityNode)
			{
				EntityNode attribute = (EntityNode)abstractNode;
				child = new TableNode(0, attribute.EntityDef.Name, tableType);
				if(attribute.ChildNodes != null)
				{
					foreach(AbstractAtributeNode abstractAttribute in attribute.ChildNodes)
					{
						FillPrirenorNodeData(abstractAttribute, child, tableType);
					}
				}
			
			}
			// Fact node
			else if(abstractNode is FactNode)
			{
				FactNode factNode = (FactNode)abstractNode;
				child = new TableNode(0, factNode.FactDef.Name, tableType);
				// A fact holds a single ChildNode rather than a list, so the fact becomes Complex
				// and that child is built beneath it.
				child.NodeType = NodeType.Complex;
				FillPrirenorNodeData(factNode.ChildNode, child, tableType);
			}
			// ScopeAttribute node
			else if(abstractNode is ScopeAttributeNode)
			{
				ScopeAttributeNode attribute = (ScopeAttributeNode)abstractNode;
				child = new TableNode(0, attribute.ScopeAttributeDef.Name, tableType);
				if(attribute.ChildNodes != null)
				{
					foreach(AbstractAtributeNode abstractAttribute in attribute.ChildNodes)
					{
						FillPrirenorNodeData(abstractAttribute, child, tableType);
					}
				}
			}
			// ScopeCollection node
			else if(abstractNode is ScopeAttributeCollectionNode)
			{
				ScopeAttributeCollectionNode attribute = (ScopeAttributeCollectionNode)abstractNode;
				child = new TableNode(0, attribute.ScopeAttributeDef.Name, tableType);
				// Same shape as a fact: a Complex node with its single ChildNode built beneath it.
				child.NodeType = NodeType.Complex;
				FillPrirenorNodeData(attribute.ChildNode, child, tableType);
			}
			
			if(child != null)
			{
				prirenorNode.Add(child);
			}
		}

		/// <summary>
		/// Builds a flat table: the root, named after the mapping's MessageDefinitions, gets one
		/// leaf for each XSD element and no deeper nesting. The one-level PropertyName lookup in
		/// GetNode can therefore reach every element.
		/// </summary>
		private void BuildDefinitionTable(TableType tableType)
		{
			// Creates sentry node
			TableNode definitionNode = new TableNode(0, _xslDef.XMLMapping.MessageDefinitions.Name, tableType);
			TableNode child;
			foreach(EntityElement element in _xslDef.XSDDefinition.Elements)
			{
				child = new TableNode(0, element.Name, tableType);
				definitionNode.Add(child);
			}

			// Adds root node
			if(tableType == TableType.Source)
			{
				_mapData.SourceTable.Add(definitionNode);
			}
			else
			{
				_mapData.DestinyTable.Add(definitionNode);
			}
		}
	}
}
