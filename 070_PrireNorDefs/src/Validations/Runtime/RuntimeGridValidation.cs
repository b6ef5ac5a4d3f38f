/*
 * Runtime validation data for a grid control: message texts by culture, a message URI, an xpath
 * expression and context, and the GuidControl it targets; Clone gives a memberwise copy.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class RuntimeGridValidation : ICloneable, IRuntimeValidation
	{
		private string _messageUri;
		/// <summary>
		/// Starts empty, so Messages is not null on a new instance.
		/// </summary>
		private MessagesDictionary _messages = new MessagesDictionary();
		private string _xpathXpression;	
		private string _xpathContext;
		private string _guidControl;
		/// <summary>
		/// New instances start visible until a caller sets false.
		/// </summary>
		private bool _visible = true;
		
		/// <summary>
		/// 
		/// </summary>
		public string MessageUri
		{
			get{ return _messageUri; }
			set{ _messageUri = value; }
		}
		
		/// <summary>
		/// 
		/// </summary>
		public MessagesDictionary Messages
		{
			get{ return _messages; }
			set{ _messages = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public string XpathXpression
		{
			get{ return _xpathXpression; }
			set{ _xpathXpression = value; }
		}		
		
		/// <summary>
		/// 
		/// </summary>
		public string XpathContext
		{
			get{ return _xpathContext; }
			set{ _xpathContext = value ; }
		}
		
		/// <summary>
		/// 
		/// </summary>
		public string GuidControl
		{
			get{ return _guidControl; }
			set{ _guidControl = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool Visible
		{
			get{ return _visible; }
			set{ _visible = value; }
		}
		
		/// <summary>
		/// Clones this RuntimeGridValidation
		/// </summary>
		/// <returns></returns>
		public object Clone () {
			// The copy shares the same MessagesDictionary with the original, so adding a message
			// to one adds it to both.
			return MemberwiseClone() as RuntimeGridValidation;
		}
	}	
}
