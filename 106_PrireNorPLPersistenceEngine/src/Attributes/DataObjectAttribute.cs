using System;

namespace PrireNor.PL.PersistenceEngine.Attributes
{
	/// <summary>
	/// Inherited is false, so a subclass does not pick up this marker from its base class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple= false, Inherited= false)]
	public sealed class DataObjectAttribute : Attribute
	{
		private bool _isDataObject;

		public bool IsDataObject 
		{
			get { return _isDataObject; }
			set { _isDataObject = value; }
		}

		/// <summary>
		/// Construye el atributo. Por defecto esta en true.
		/// </summary>
		public DataObjectAttribute ()
		{
			// Applying the attribute with no argument marks the class as a data object.
			_isDataObject = true;
		}

		/// <summary>
		/// Constructor que recibe como parametro si es o no un DataObject.
		/// </summary>
		/// <param name="isDataObject">Indica si es o no un DataObject</param>
		public DataObjectAttribute(bool isDataObject)
		{
			_isDataObject = isDataObject;
		}
	}
}
