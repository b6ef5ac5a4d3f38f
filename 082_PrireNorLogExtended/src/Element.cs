using System;

namespace PrireNor.Log.Extended
{
    /// <summary>
    /// One logged change of a value at an XPath of a bean, stamped with the local time it was
    /// created and the work item current at that moment.
    /// </summary>
    public class Element
    {
        private string BeanClass;
        private long BeanId;

        private string xpath;
        private object oldValue;
        private object newValue;
        private DateTime entryDate;
        private long idWorkItem;
        private object parentEntity;
        private string xpathTargetEntity;
        private bool formData;
        private bool forceUpdate;

        /// <summary> Constructor that receives an element to log.</summary>
        internal Element(
            string pBeanClass,
            long pBeanId,
            string xpath,
            object oldValue,
            object newValue,
            long idWorkItem,
            object parentEntity,
            string xpathTargetEntity,
            bool formData,
            bool forceUpdate)
        {
            this.BeanClass = pBeanClass;
            this.BeanId = pBeanId;

            this.xpath = xpath;

            // Local time taken here, not when saved, so rows written in one batch keep the order
            // and spacing of the actual changes.
            this.entryDate = System.DateTime.Now;
            this.idWorkItem = idWorkItem;
            this.parentEntity = parentEntity;
            this.xpathTargetEntity = xpathTargetEntity;
            this.formData = formData;

            this.oldValue = oldValue;
            this.newValue = newValue;

            // Kept so isChangedElement can report a change even when old and new values are equal.
            this.forceUpdate = forceUpdate;
        }

        /// <summary> Gets the java class</summary>
        public string getBeanClass()
        {
            return this.BeanClass;
        }

        /// <summary> Gets the java id</summary>
        public long getBeanId()
        {
            return BeanId;
        }

        /// <summary> Gets the xpath</summary>
        public string getXPath()
        {
            return xpath;
        }

        /// <summary> Gets the old value</summary>
        public object getOldValue()
        {
            return oldValue;
        }

        /// <summary> Gets the new value</summary>
        public object getNewValue()
        {
            return newValue;
        }

        /// <summary> Gets the entry date value</summary>
        public DateTime getEntryDate()
        {
            return entryDate;
        }

        /// <summary> Test the element depending the 'forceUpdate' parameter of the BeanxLogger.log method.</summary>
        /// <summary> If 'forceUpdate' is true we consider the element as changed, return 'true'. </summary>
        /// <summary> Else we compare the value of the element to log: </summary>
        /// <summary> If the two compared objects are nulls we returns true. 
        /// If the first value is null we use the second to compare it, if the second value is null
        /// we use the first value to compare it, the return true or false 
        /// depending the result of the comparison.</summary>
        public bool isChangedElement()
        {
            // A forced update always counts as a change, so it is written even when the values
            // match.
            if (this.forceUpdate)
                return true;

            // Two nulls count as changed, so a field that stays empty is still written.
            if (oldValue == null && newValue == null)
                return true;

            // Equals runs on whichever side is not null; with one null and one value, either this
            // check or the next returns true.
            if (oldValue != null && !oldValue.Equals(newValue))
                return true;

            if (newValue != null && !newValue.Equals(oldValue))
                return true;

            // Reached only when both values are non-null and equal in both directions.
            return false;
        }

        /// <summary> Sets the idWorkItem of this element.</summary>
        public void setIdWorkItem(long idWorkItem)
        {
            this.idWorkItem = idWorkItem;
        }

        /// <summary> Gets the idWorkItem of this element.</summary>
        public long getIdWorkItem()
        {
            return this.idWorkItem;
        }

        /// <summary> Gets the parent entity of the beans.</summary>
        public object getParentEntity()
        {
            return parentEntity;
        }

        /// <summary> Gets the xpath of the target entyty from the parente entity.</summary>
        public string getXpathTargetEntity()
        {
            return xpathTargetEntity;
        }

        /// <summary> Sets the xpath of the target entity.</summary>
        public void setXpathTargetEntity(string xpath)
        {
            // Changes only this element; elements already in the log keep the target they were
            // created with.
            xpathTargetEntity = xpath;
        }

        /// <summary> Indicates if the element to log was gotten from the form data.</summary>
        public bool isFormData()
        {
            return formData;
        }

        /// <summary> Sets the form data value.</summary>
        public void setFormData(bool formData)
        {
            this.formData = formData;
        }
    }
} 
