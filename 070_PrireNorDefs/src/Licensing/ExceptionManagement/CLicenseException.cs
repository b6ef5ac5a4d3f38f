using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs.Licensing.ExceptionManagement
{
	/// <summary>
	/// Represent the license exception
	/// </summary>
	[Serializable]
	public class CLicenseException :BaseApplicationException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public CLicenseException()
		{
            // The default constructor also fixes the error code to 908; the other constructors
            // leave the code to the base class.
            Prefix = EPrefix.Licensing;
            codError = 908;
		}

		/// <summary>
		/// Second constructor
		/// </summary>
		/// <param name="idError"></param>
		/// <param name="message"></param>
		public CLicenseException(ENumberError idError,string message):base(idError,message)
		{
            Prefix = EPrefix.Licensing;
        }

		/// <summary>
		/// Third constructor
		/// </summary>
		/// <param name="idError"></param>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public CLicenseException(ENumberError idError,string message,Exception inner):base(idError,message,inner)
		{
            Prefix = EPrefix.Licensing;
        }

		/// <summary>
		/// Fourth constructor
		/// </summary>
		/// <param name="idError"></param>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		/// <param name="sRule"></param>
		public CLicenseException(ENumberError idError,string message,Exception inner, string sRule) :base(idError,message,inner)
		{
            // sRule is accepted but not stored.
            Prefix = EPrefix.Licensing; 
        }

        /// <summary>
        /// Fifth constructor
        /// </summary>
        /// <param name="idError"></param>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        /// <param name="sRule"></param>
        /// <param name="Prefix"></param>
        public CLicenseException(ENumberError idError, string message, Exception inner, string sRule,EPrefix Prefix) : base(idError, message, inner)
        {
            // Only this overload lets the caller choose the prefix; every other constructor forces
            // Licensing.
            this.Prefix = Prefix;
        }

        /// <summary>
        /// Deserializer constructor needed by .NET to clone/serialize/deserialize exceptions
		/// </summary>
        /// <param name="info"></param>
		/// <param name="context"></param>
		protected CLicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The prefix is forced back to Licensing after deserialization, overriding whatever
            // was stored.
            Prefix = EPrefix.Licensing;
        }
    }
}
