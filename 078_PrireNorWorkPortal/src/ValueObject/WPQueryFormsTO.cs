using System;

namespace PrireNor.WorkPortal.ValueObject
{
    /// <summary>
    /// Summary description for WPQueryFormsTO.
    /// </summary>
    public class WPQueryFormsTO : IWPFolder
    {
        #region Attributes

        private int id;
        private int idParent;
        private string name;
        private string queryString;
        private string image;
        private int idQueryForm;

        private EWPQueryFormsNodeType nodeType;

        #endregion

        #region Getters & Setters

        /// <summary>
        /// Set or Get the node id
        /// </summary>
        public int getId()
        {
            return id;
        }

        /// <summary>
        /// Set or Get the parent id
        /// </summary>
        public int getIdParent()
        {
            return idParent;
        }
        /// <summary>
        /// Set or get the name query
        /// </summary>
        public string getName()
        {
            return name;
        }
        /// <summary>
        /// Set or Get the query string
        /// </summary>
        public string getQueryString()
        {
            return queryString;
        }
        /// <summary>
        /// Set/ or Get the image assigned to the form node
        /// </summary>
        public string getImage()
        {
            return image;
        }

        /// <summary>
        /// GetId
        /// </summary>
        /// <returns></returns>
        public int getIdQueryForm()
        {
            return idQueryForm;
        }

        /// <summary>
        /// Get/Set the node Type
        /// </summary>
        /// <returns></returns>
        public EWPQueryFormsNodeType getNodeType()
        {
            return nodeType;
        }

        /// <summary>
        /// Get/Set the node Type
        /// </summary>
        public void setNodeType(EWPQueryFormsNodeType nodeType)
        {
            this.nodeType = nodeType;
        }

        public void setId(int id)
        {
            this.id = id;
        }

        public void setIdQueryForm(int idQueryForm)
        {
            this.idQueryForm = idQueryForm;
        }

        /// <summary>
        /// The lower-case "id" in this name is unlike setIdParent on the other folder classes, so
        /// callers have to use this exact name.
        /// </summary>
        public void setidParent(int idParentNode)
        {
            this.idParent = idParentNode;
        }

        public void setName(string name)
        {
            this.name = name;
        }

        public void setQueryString(string queryString)
        {
            this.queryString = queryString;
        }

        public void setImage(string image)
        {
            this.image = image;
        }

        #endregion

        #region Constructor

        public WPQueryFormsTO()
        {
            id = -1;
            idParent = -1;
            name = null;
            queryString = null;
            image = null;
            nodeType = EWPQueryFormsNodeType.AllApps;
            idQueryForm = -1;
        }

        /// <summary>
        /// Sets every field at once; the order of the arguments here differs from the order the
        /// fields are declared in.
        /// </summary>
        public WPQueryFormsTO(int id, int idParentNode, string name, string queryString, string image, EWPQueryFormsNodeType nodeType, int idQueryForm)
        {
            this.id = id;
            this.idParent = idParentNode;
            this.name = name;
            this.queryString = queryString;
            this.image = image;
            this.nodeType = nodeType;
            this.idQueryForm = idQueryForm;
        }
        #endregion
    }
}
