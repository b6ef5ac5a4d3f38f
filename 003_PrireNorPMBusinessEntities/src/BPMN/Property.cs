using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Representa una propiedad que puede ser asignada a un servicio con el fin de obtener información
	/// </summary>
	[Serializable]
	public class Property : SupportingElement
	{
		#region Public Members

		/// <summary>
		/// Type of the property
		/// </summary>
		private string type;
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		
		/// <summary>
		/// Value asignado a la propiedad
		/// </summary>
		private Expression value;
		public Expression Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// True if property is used to correlate over
		/// </summary>
		private bool correlation;
		public bool Correlation
		{
			get
			{
				return correlation;
			}
			set
			{
				correlation = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Copia un objeto
		/// </summary>
		/// <param name="obj">Objeto a copiar</param>
		public override void CopyFrom(object obj)
		{
			//copy base class
			base.CopyFrom(obj);

			//validate type
			Property property = obj as Property;
			if (property != null)
			{
				//Copia los datos de la propiedad
				type = property.type;
				// A null source value leaves the current value unchanged instead of clearing it.
				// The expression is cloned so the copy does not share it with the source.
				if (property.value != null)
				{
					value = (Expression) property.value.Clone();
				}
				// Type and correlation are copied as they are. Only the expression is cloned
				// deeply.
				correlation = property.correlation;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Instancia de la entidad clonada</returns>
		public override object Clone()
		{
			//Create new instance
			Property entity = new Property();

			//Copy actual values
			entity.CopyFrom(this);

			return entity;
		}
		#endregion
	}
}
