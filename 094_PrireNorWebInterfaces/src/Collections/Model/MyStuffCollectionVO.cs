/*
 * Pairs a list of EntityFact items with a list of VirtualCollectionVO entries. The constructor
 * stores both lists by reference, without copying or null checks, so later changes made by the
 * caller show through.
 */
using System.Collections.Generic;
using PrireNor.Web.Interfaces.Facts.Model;

namespace Prirenor.Web.Interfaces.Collections.Model
{
    public class MyStuffCollectionVO
    {
        public List<EntityFact> Facts { get; set; }

        public List<VirtualCollectionVO> VirtualCollections { get; set; }

        public MyStuffCollectionVO(List<EntityFact> facts, List<VirtualCollectionVO> virtualCollections)
        {
            Facts = facts;
            VirtualCollections = virtualCollections;
        }      
    }
}
