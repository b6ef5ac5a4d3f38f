/*
 * Exception type for the rendering layer that carries optional Process, Task and Form names
 * alongside the error number and message held by BaseApplicationException. Every constructor sets
 * the inherited Prefix. The default is EPrefix.Render, and a second set of overloads lets the
 * caller pass a different prefix. The three context names start as empty strings and are filled
 * only from a non-empty NameValueCollection.
 */
#region Using block

using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using PrireNor.Defs;
#endregion
#region namespace block
namespace PrireNor.Render.ExceptionManagement
{
    #region class definition
    [Serializable()]
    public class CMagicFormException : BaseApplicationException
    {
        #region Properties
        private string m_Form = String.Empty;
        public string SForm
        {
            get { return m_Form; }
            set { m_Form = value; }
        }
        private string m_sTask = String.Empty;
        public string STask
        {
            get { return m_sTask; }
            set { m_sTask = value; }
        }
        private string m_sProcess = String.Empty;
        public string SProcess
        {
            get { return m_sProcess; }
            set { m_sProcess = value; }
        }
        private string m_sPrefix = String.Empty;
        #endregion
        #region Constructors
        public CMagicFormException()
        {
            Prefix = EPrefix.Render;
        }
        public CMagicFormException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.Render;
        }       
        public CMagicFormException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Render;
        }
        public CMagicFormException(ENumberError idError, string message, Exception inner, NameValueCollection parameters)
            : base(idError, message, inner)
        {
            // Keys are looked up by name. In a non-empty collection, a missing key yields null
            // from the indexer, and that null replaces the empty-string default.
            if (parameters != null && parameters.Count > 0)
            {
                m_sProcess = parameters["Process"];
                m_sTask = parameters["Task"];
                m_Form = parameters["Form"];
            }
            Prefix = EPrefix.Render; ;
        }          
        /// <summary>
        /// Restores only what the base serialization constructor reads; the three context names
        /// keep their empty-string initial values.
        /// </summary>
        protected CMagicFormException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Render; ;
        }
        #endregion
        #region Methods
        private static bool isCurrentException(Exception inner, Type exceptionToManage)
        {
            if (exceptionToManage == inner.GetType())
            {
                return true;
            }
            return false;
        }

        //----------------------------------
        //HERE WE OVER LOAD THE CONSTRUCTORS
        //TO USE A CUSTOM PREFIX
        //----------------------------------
        public CMagicFormException(ENumberError idError, string message, EPrefix Prefix)
            : base(idError, message)
        {
            // The parameter shadows the inherited Prefix member, so this. is needed to assign the
            // property instead of assigning the argument to itself.
            this.Prefix = Prefix;
        }
        public CMagicFormException(ENumberError idError, string message, Exception inner, EPrefix Prefix)
            : base(idError, message, inner)
        {
            this.Prefix = Prefix;
        }
        public CMagicFormException(ENumberError idError, string message, Exception inner, NameValueCollection parameters, EPrefix Prefix)
            : base(idError, message, inner)
        {
            // Same parameter handling as the Render-prefixed overload, but the caller's prefix is
            // kept.
            if (parameters != null && parameters.Count > 0)
            {
                m_sProcess = parameters["Process"];
                m_sTask = parameters["Task"];
                m_Form = parameters["Form"];
            }
            this.Prefix = Prefix;
        }

        #endregion

    }
    #endregion
}
#endregion
