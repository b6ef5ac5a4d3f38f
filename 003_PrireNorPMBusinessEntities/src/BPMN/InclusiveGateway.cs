using System;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	/// Representa un gateway inclusivo
	/// </summary>
	[Serializable]
	public class InclusiveGateway : Gateway
	{
		#region Public Properties
		
		/// <summary>
		/// Tipo del elemento
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.InclusiveGateway; }
		}

		/// <summary>
		/// Tipo del Gateway
		/// </summary>
		public override GatewayType GatewayType
		{
			get { return GatewayType.Inclusive; }
		}

		/// <summary>
		/// Contiene el valor del gateway que se debe ejecutar
		/// </summary>
		private Gate defaultGate;
		public Gate DefaultGate
		{
			get	{ return defaultGate; }
			set { defaultGate = value; }
		}

        #region Additonal Properties for BA Studio Modeler

        private Guid _baTaskToSynch = Guid.Empty;
        /// <summary>
        /// Task to syncronize
        /// </summary>
        [Common.Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public Guid BATaskToSynch
        {
            get { return this._baTaskToSynch; }
            set { this._baTaskToSynch = value; }
        }

        #endregion

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Copias las propiedades de un objeto
		/// </summary>
		/// <param name="obj">Objeto a copiar</param>
		public override void CopyFrom(object obj)
		{
			//Copy base
			base.CopyFrom(obj);

			//Validates type of activity
			InclusiveGateway exclusiveGateway = obj as InclusiveGateway;
			// The default gate is found again among this gateway's own Gates by matching the
			// outgoing flow id. This keeps the copy from pointing at the source's gate object.
			if (exclusiveGateway != null)
			{	
				//Copy properties
				this.defaultGate = null;
				// This relies on base.CopyFrom having filled Gates first. If no gate matches,
				// defaultGate stays null.
				if (exclusiveGateway.defaultGate != null)
				{
					foreach (Gate gate in Gates)
					{
						// Each gate must have an OutgoingSequenceFlowRef, or this comparison
						// fails.
						if (gate.OutgoingSequenceFlowRef.Id.CompareTo(exclusiveGateway.defaultGate.OutgoingSequenceFlowRef.Id) == 0)
						{
							this.defaultGate = gate; 
							break;
						}
					}
				}

                // BA Properties
                this._baTaskToSynch = exclusiveGateway._baTaskToSynch;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Clon del objeto</returns>
		public override object Clone()
		{
			InclusiveGateway clone = new InclusiveGateway();
			clone.CopyFrom(this);

			return clone;
		}
		#endregion
	}
}
