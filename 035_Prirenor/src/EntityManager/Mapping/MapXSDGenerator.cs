/*
 * For each child of the destination table, it gathers the linked right-hand nodes inside that
 * child and follows their links back to source nodes. Each source node's dotted path is walked
 * from the named root entity, producing a chain of attribute and fact nodes in an EntitiesTree.
 * When that tree ends up with children, it is turned into a schema document. The map data is held
 * in a field so the path walk can reach the source table during Generate.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.EntityManager;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Mapping;
using PrireNor.PAL;
using PrireNor.Commons;
using System.Linq;

namespace PrireNor.EntityManager.Mapping
{
    /// <summary>
    /// Builds one XSD per top-level destination node. It collects the Prirenor attributes and facts
    /// linked into each node and passes that subtree to CEntityManager.GetEntitySchema.
    /// </summary>
    internal class MapXSDGenerator
    {
        /// <summary>
        /// Set at the start of Generate; FillEntitiesTree reads the source table root from it.
        /// </summary>
        MapData _mapData;

        public XmlDocument[] Generate(string rootEntityName, MapData mapData)
        {
            this._mapData = mapData;

            // Resolved by name once; every path walk starts again from this entity.
            CEntity rootEntity = CEntityManager.GetEntity(rootEntityName);
            // Entries stay null for destination nodes that have no children or no linked Prirenor
            // paths. Callers must skip null documents.
            XmlDocument[] result = new XmlDocument[mapData.DestinyTable.ChildNodes.Length];
            for (int i = 0; i < result.Length; i++)
            {
                // A fresh tree for each destination child keeps one document's members out of the
                // others.
                EntitiesTree resultTree = new EntitiesTree();

                TableNode rightNode = mapData.DestinyTable.ChildNodes[i];
                if (rightNode.HasChildNodes)
                {
                    foreach (TableNode rootLeftNode in mapData.LinkedRightNodes)
                    {
                        // Only linked nodes lying under the current destination child contribute
                        // to this document.
                        if (rootLeftNode.IsDescendantOf(rightNode))
                        {
                            List<TableNode> prirenorNodes = new List<TableNode>();
                            FillPrirenorNodesList(rootLeftNode, prirenorNodes);

                            foreach (TableNode leftNode in prirenorNodes)
                            {
                                FillEntitiesTree(rootEntity, leftNode, resultTree);
                            }
                        }
                    }

                    if (resultTree.HasChildNodes)
                    {
                        result[i] = CEntityManager.GetEntitySchema(rootEntityName, false, false, resultTree.ChildNodes);
                    }
                }
            }

            return result;
        }

        private void FillEntitiesTree(
                CEntity rootEntity,
                TableNode leftNode,
                EntitiesTree resultTree)
        {
            string path = leftNode.GetPathFromNode(this._mapData.SourceTable.ChildNodes[0].Parent);
            // Everything up to and including the first dot is dropped; if there is no dot, IndexOf
            // gives -1 and the whole path is kept. For example, "A.B.C" yields the segments B and
            // C.
            string[] children = path.Substring(path.IndexOf('.') + 1).Split('.');
            for (int i = 0; i < children.Length; i++)
            {
                // Each segment is looked up first among the current entity's attributes, then
                // among its facts. A segment that matches neither is skipped without moving the
                // walk.
                if (rootEntity.Attributes.Contains(children[i]))
                {
                    CAttribute attrib = rootEntity.Attributes[children[i]];
                    EntitiesTree attribTree = (EntitiesTree)resultTree.GetChild(attrib.Name);
                    // Existing nodes are reused by name, so paths that share a prefix merge into
                    // one branch.
                    if (attribTree == null)
                    {
                        attribTree = GetNewChildAttrib(attrib.Id, attrib.Name);
                        resultTree.Add(attribTree);
                    }

                    // Only a referenced attribute moves the walk into its related entity; a plain
                    // attribute leaves the current entity and node in place, so later segments are
                    // matched at the same level.
                    if (attrib.RelatedEntity != null)
                    {
                        rootEntity = attrib.RelatedEntity;
                        resultTree = attribTree;
                    }
                }
                //looking for facts
                else if (rootEntity.Facts.Contains(children[i]))
                {
                    CFact fact = rootEntity.Facts[children[i]];
                    EntitiesTree factTree = (EntitiesTree)resultTree.GetChild(fact.Name);
                    if (factTree == null)
                    {
                        factTree = GetNewChildFact(fact.Id, fact.Name);
                        resultTree.Add(factTree);
                    }
                    rootEntity = fact.RightEntity;
                    resultTree = factTree;
                    // The segment after a fact is skipped as well. For segments F, X and Y, where
                    // F is a fact, X is not examined and Y is matched against the fact's
                    // right-hand entity.
                    i++;
                }
            }
        }

        // This method return a new child node for the tree that contains the information to create the xsd
        private static EntitiesTree GetNewChildAttrib(int id, string name)
        {
            return new EntitiesTree() { IsAttrib = true, Name = name };
        }

        // This method return a new child node for the tree that contains the information to create the xsd
        private static EntitiesTree GetNewChildFact(int id, string name)
        {
            return new EntitiesTree() { IsFact = true, Name = name };
        }

        /// <summary>
        /// Collects the source nodes reached through a node's left link. A linked node that is not
        /// a column or argument is added as is. For a linked column or argument under a conditional
        /// parent, each of the parent's children is followed recursively. Any other column or
        /// argument, or a node with no left link, adds nothing.
        /// </summary>
        private void FillPrirenorNodesList(TableNode rightNode, List<TableNode> prirenorNodes)
        {
            if (rightNode.LeftLink != null)
            {
                TableNode remoteRightNode = rightNode.LeftLink.LeftNode;
                if (remoteRightNode.TableType == TableType.ColumnOrArgument)
                {
                    TableNode parentLeftNode = remoteRightNode.Parent;

                    if (parentLeftNode.FunctionType == FunctionType.Conditionnal)
                    {
                        // Call FillPrirenorNodesList for each child
                        foreach (TableNode childLeftNode in parentLeftNode.ChildNodes)
                        {
                            FillPrirenorNodesList(childLeftNode, prirenorNodes);
                        }
                    }
                    return;
                }
                else
                {
                    prirenorNodes.Add(remoteRightNode);
                }
            }
        }
    }
}
