/*
 * Describes a sequence node that keeps its child attribute nodes in a list and accepts new ones
 * one at a time.
 */
using System.Collections.Generic;
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    public interface ISequenceNode
    {
        List<AbstractAtributeNode> ChildNodes { get; }
        void AddAbstractAttributeNode(AbstractAtributeNode attributeNode);
    }
}
