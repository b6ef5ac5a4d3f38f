/*
 * Pairs an item name with an item type, both plain strings set and read through get and set
 * methods with no checks or defaults.
 */
using System;

namespace PrireNor.EntityManager.ClassGenerator.DA
{
    public class ScopeItemTO
    {
        private String itemName;
        private String itemType;
        public ScopeItemTO()
        {
        }
        public String getItemName()
        {
            return itemName;
        }
        public void setItemName(String itemName)
        {
            this.itemName = itemName;
        }
        public String getItemType()
        {
            return itemType;
        }
        public void setItemType(String itemType)
        {
            this.itemType = itemType;
        }
    }
}
