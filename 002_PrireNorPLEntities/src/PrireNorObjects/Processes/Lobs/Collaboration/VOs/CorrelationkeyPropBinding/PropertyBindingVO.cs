/*
 * Value object that holds an XML mapping, a task message id and a name for a correlation property
 * binding. It has no behaviour beyond storing these three values, and each can be changed after
 * construction.
 */
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XMLMapping;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.CorrelationkeyPropBinding
{
	/// <summary>
	/// PropertyBinding value object class
	/// </summary>
	public class PropertyBindingVO : IValueObject
	{
		private MessageXMLMappingVO _xmlMapping;
		private int _idTaskMessage;
		private string _name;

		public MessageXMLMappingVO XMLMapping {
			get {
				return _xmlMapping;
			}
			set {
				_xmlMapping = value;
			}
		}

		public int IdTaskMessage
		{
			get{
				return _idTaskMessage;
			}
			set{
				_idTaskMessage = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		#region Constructors
		/// <summary>
		/// Assigns through the properties without checks, so a null mapping or name is stored as
		/// given.
		/// </summary>
		public PropertyBindingVO(MessageXMLMappingVO xmlMapping, int idTaskMessage, string name){
			this.XMLMapping = xmlMapping;
			this.IdTaskMessage = idTaskMessage;
			this.Name = name;
		}
		#endregion
	}
}
