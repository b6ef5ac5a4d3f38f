using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations.Runtime
{
    /// <summary>
    /// Summary description for CRunTimeSimpleExpression.
    /// </summary>
    [Serializable, XmlRoot("simple")]
    public class RuntimeSimpleExpression : RuntimeAbstractExpression
    {
        /// <summary>
        /// XPath of the value the expression tests; serialized as the "xpath" element.
        /// </summary>
        private string			_xpath						= null;

        private string			_renderId					= null;

        private string			_containerId				= null;

        /// <summary>
        /// Name of the property on the render element that the expression updates.
        /// </summary>
        private string			_propertyToUpdate			= null;

        private string			_operator					= null;

        private string			_argument					= null;
        
        private string			_argumentType				= null;

        /// <summary>
        /// Backs BizKeyError, which has no Xml attribute and is serialized under its own property
        /// name.
        /// </summary>
        private string _errorEntName = null;

        /// <summary>
        /// Constructor
        /// </summary>

        public RuntimeSimpleExpression ()
        {
        
        }

        
        /// <summary>
        /// Property to access to the Xpath (see class CRunTimeSimpleExpression)
        /// </summary>
        [XmlElement("xpath")]
        public string Xpath
        {
            get 
            { 
                return _xpath;
            }
            set 
            { 
                _xpath = value;
            }
        }

        /// <summary>
        /// Property to access to the _renderConteinerId (see class CRunTimeSimpleExpression)
        /// </summary>
        [XmlElement("renderId")]
        public string RenderId
        {
            get 
            { 
                return _renderId;
            }
            set 
            { 
                _renderId = value;
            }
        }

        /// <summary>
        /// Property to access to the _containerId (see class CRunTimeSimpleExpression)
        /// </summary>
        [XmlElement("containerId")]
        public string ContainerId
        {
            get 
            { 
                return _containerId;
            }
            set 
            { 
                _containerId = value;
            }
        }

        /// <summary>
        /// Property to access to _propertyToUpdate (see class CRunTimeSimpleExpression)
        /// </summary>
        [XmlElement("propertyToUpdate")]
        public string PropertyToUpdate
        {
            get 
            { 
                return _propertyToUpdate;
            }
            set 
            { 
                _propertyToUpdate = value;
            }
        }

        /// <summary>
        /// Property to access to the Operator (see class CrunTimeSimpleExpresion)
        /// </summary>
        [XmlElement("operator")]
        public string Operator
        {
            get 
            { 
                return _operator;
            }
            set 
            { 
                _operator = value;
            }
        }

        /// <summary>
        /// Property to access to the Argument (see class CrunTimeSimpleExpresion)
        /// </summary>
        [XmlElement("argument")]
        public string Argument
        {
            get 
            { 
                return _argument;
            }
            set 
            { 
                _argument = value;
            }
        }

        /// <summary>
        /// Property to access to the ArgumentType (see class CrunTimeSimpleExpresion)
        /// </summary>
        [XmlElement("argumentType")]
        public string ArgumentType
        {
            get 
            { 
                return _argumentType;
            }
            set 
            { 
                _argumentType = value;
            }
        }

        /// <summary>
        /// Provides the xPath for the Bizkey in formTask
        /// </summary>
        public string BizKeyError
        {
            get 
            { 
                return _errorEntName;
            }
            set
            {
                _errorEntName = value;
            }
        }

        /// <summary>
        /// Equals and GetHashCode overrides
        /// </summary>
        public override bool Equals(object obj)
        {
            // Two instances count as equal when argument, argument type, operator, xpath, render
            // id and property to update all match; ContainerId and BizKeyError are not compared.
            if (obj == null) 
                return false; 
            
            RuntimeSimpleExpression rt = obj as RuntimeSimpleExpression;
            if (rt == null) 
                return false; 
            
            // string.Equals treats two nulls as equal, so unset fields on both sides still match.
            if (!string.Equals(this._argument, rt.Argument)) 
                return false; 
            if (!string.Equals(this.ArgumentType, rt.ArgumentType)) 
                return false; 
            if (!string.Equals(this.Operator, rt.Operator)) 
                return false;
            if (!string.Equals(this.Xpath, rt.Xpath)) 
                return false;
            if (!string.Equals(this.RenderId, rt.RenderId))
                return false;
            if (!string.Equals(this.PropertyToUpdate, rt.PropertyToUpdate)) 
                return false;
            
            return true; 
        }

        /// <summary>
        /// Only Argument, ArgumentType, Operator and Xpath feed the hash, a subset of the fields
        /// Equals compares, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Each non-null part multiplies the running value; a part whose hash is zero makes the
            // whole result zero.
            int hash = 7;
            if (Argument != null)
            {
                hash = hash * Argument.GetHashCode();
            }
            if(ArgumentType != null )
            {
                hash = hash * ArgumentType.GetHashCode();
            }
            if (Operator != null)
            {
                hash = hash * Operator.GetHashCode();
            }
            if (Xpath != null)
            {
                hash = hash * Xpath.GetHashCode();
            }
            return hash;
        }
    }
}
