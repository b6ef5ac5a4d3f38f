using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	[XmlRoot("param")]
	public class Parameter
	{
		private string _name;
        private string _type;
		private bool saveState;
        private string _metaValue;
        private MetadataPropertyType? _parameterType;

		/// <summary>
		/// 
		/// </summary>
		[XmlAttribute("saveState")]
		public bool SaveState
		{
			get{ return saveState; }
			set{ saveState = value; }
		}

		/// <summary>
		/// Metadata is saved as string, but on runtime you need the
		/// MetadataPropertyType for faster loading. 
		/// </summary>
		[XmlAttribute("type")]
		public string StringType
		{
            get { return _type; }
            set { _type = value; }
		}

        /// <summary>
		/// Metadata is saved as string, but on runtime you need the
		/// MetadataPropertyType for faster loading. 
        /// </summary>
        [XmlIgnore]
        public MetadataPropertyType? ParameterType
        {
            get
            {
                // The parsed type is cached on first read; setting StringType later does not reset
                // it, so the old type stays.
                if (_type != null && !_parameterType.HasValue)
                {
                    // An unknown type string throws here, on first access, not when the XML is
                    // loaded.
                    _parameterType = MetadataUtil.ParsePropertyType(StringType);
                }

                return _parameterType;
            }
        }

		/// <summary>
		/// 
		/// </summary>
		[XmlAttribute("name")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

        /// <summary>
        /// Value to set at metadata
        /// </summary>
        [XmlElement("metaValue")]
        public string MetaValue
        {
            get { return _metaValue; }
            set { _metaValue = value; }
        }	
	}
}
