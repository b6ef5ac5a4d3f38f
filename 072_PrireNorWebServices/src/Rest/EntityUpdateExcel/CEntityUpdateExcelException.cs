/*
 * Exception raised by the Excel entity-update code, carrying an error number, a message and an
 * optional inner exception. Each constructor sets Prefix after the base constructor runs. Four of
 * them fix it to EPrefix.Web, the serialization one included, while the last two take the prefix
 * from the caller.
 */
using PrireNor.Defs;
using System;
using System.Runtime.Serialization;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel
{
    [Serializable()]
    public class CEntityUpdateExcelException : BaseApplicationException
    {
        #region Constructor

        public CEntityUpdateExcelException() : base()
        {
            Prefix = BaseApplicationException.EPrefix.Web;
        }

        public CEntityUpdateExcelException(BaseApplicationException.ENumberError idError, string sMessage) : base(idError, sMessage)
        {
            Prefix = BaseApplicationException.EPrefix.Web;
        }

        public CEntityUpdateExcelException(BaseApplicationException.ENumberError idError, string sMessage, Exception inner) : base(idError, sMessage, inner)
        {
            Prefix = BaseApplicationException.EPrefix.Web;
        }
        protected CEntityUpdateExcelException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Prefix = BaseApplicationException.EPrefix.Web;
        }
        public CEntityUpdateExcelException(ENumberError idError, string message, EPrefix sPrefix) : base(idError, message)
        {
            Prefix = sPrefix;
        }
        /// <summary>
        /// The parameter named Prefix hides the property, so this.Prefix is needed to assign the
        /// property rather than the parameter to itself.
        /// </summary>
        public CEntityUpdateExcelException(ENumberError idError, string message, Exception inner, EPrefix Prefix) : base(idError, message, inner)
        {
            this.Prefix = Prefix;
        }
        #endregion
    }

}
