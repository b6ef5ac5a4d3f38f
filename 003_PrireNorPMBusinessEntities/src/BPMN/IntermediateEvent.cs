/*
 * Models a BPMN intermediate event whose behaviour follows its Trigger collection of event
 * details. ElementType and IsThrow are both worked out from the trigger's EventDetailType. For
 * message, link and signal kinds, the throw flag is read from and written to the first detail in
 * that collection. The constructor creates the trigger collection, and its private setter keeps
 * outside code from replacing it. CopyFrom rebuilds the trigger from clones of the source's
 * details, renames signal and link details after this event's Name, then copies the attachment,
 * target, throw and modeler fields. Clone simply builds a new instance and calls CopyFrom.
 */
using System;
using System.Drawing;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
	/// <summary>
	///  Represents a Intermediate Event element.
	/// </summary>
	[Serializable]
	public class IntermediateEvent : Event
	{
		#region Public Members

		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		/// <value>The type of the element.</value>
		public override ElementType ElementType
		{
			get
			{
				// Each trigger kind maps to its matching intermediate element type. Any value not
				// listed falls back to NoneIntermediate, the same result as None.
				switch (Trigger.EventDetailType)
				{
					case EventDetailType.None:
						return ElementType.NoneIntermediate;
					case EventDetailType.Message:
						return ElementType.MessageIntermediate;
					case EventDetailType.Timer:
						return ElementType.TimerIntermediate;
					case EventDetailType.Compensate:
						return ElementType.CompensateIntermediate;
					case EventDetailType.Conditional:
						return ElementType.ConditionalIntermediate;
					case EventDetailType.Link:
						return ElementType.LinkIntermediate;
					case EventDetailType.Signal:
						return ElementType.SignalIntermediate;
					case EventDetailType.Error:
						return ElementType.ErrorIntermediate;
					case EventDetailType.Cancel:
						return ElementType.CancelIntermediate;
					case EventDetailType.Multiple:
						return ElementType.MultipleIntermediate;
					default:
						return ElementType.NoneIntermediate;
				}
			}
		}

		/// <summary>
		/// Gets the type of the event.
		/// </summary>
		/// <value>Type of the event.</value>
		public override EventType EventType
		{
			get { return EventType.Intermediate; }
		}

		/// <summary>
		/// Gets the default graphical properties.
		/// </summary>
		/// <value>The default graphical properties.</value>
		public override GraphicalProperties DefaultGraphicalProperties
		{
			get
			{
				// Only the colours are overridden here, so size and the other settings keep the
				// values from the base defaults.
				GraphicalProperties graphics = base.DefaultGraphicalProperties;
				graphics.BorderColor = Color.FromArgb(150, 145, 73);
				graphics.BackgroundColor = Color.FromArgb(254, 250, 239);
				return graphics;
			}
		}

		/// <value>The trigger.</value>
		private EventDetailCollection trigger;
		public EventDetailCollection Trigger
		{
			get
			{
				return trigger;
			}
			private set
			{
				trigger = value;
			}
		}
		

		/// <value>The Target.</value>
		private Activity _target;
		public Activity Target
		{
			get { return _target; }
			set { _target = value; }
		}
		
		/// <value>The is attached.</value>
		private bool _isAttached;
		public bool IsAttached
		{
			get { return _isAttached; }
			set { _isAttached = value; }
		}

		/// <value><c>true</c> if this instance is throw; otherwise, <c>false</c>.</value>
		private bool _isThrow;
		public bool IsThrow
		{
			get 
			{
				// An attached event always reports false, whatever its trigger or stored flag.
				if (IsAttached)
					return false;

				EventDetailType triggerType = Trigger.EventDetailType;

				switch (triggerType)
				{
					// None and Compensate intermediates always count as throwing, with no stored
					// state consulted.
					case EventDetailType.None: return true;
					case EventDetailType.Message: 
						// For message, link and signal kinds, the flag is read from the first
						// detail in the trigger. If that detail is not of the expected class, the
						// switch breaks and the getter returns false.
						MessageEventDetail msgEvent = Trigger[0] as MessageEventDetail;
						if (msgEvent != null)
							return msgEvent.IsThrow;
						break;
					case EventDetailType.Compensate: return true;
					case EventDetailType.Link:
						LinkEventDetail linkEvent = Trigger[0] as LinkEventDetail;
						if (linkEvent != null)
							return linkEvent.IsThrow;
						break;
					case EventDetailType.Signal:
						SignalEventDetail signalEvent = Trigger[0] as SignalEventDetail;
						if (signalEvent != null)
							return signalEvent.IsThrow;
						break;
					case EventDetailType.Multiple: 
						// Only Multiple returns the stored _isThrow field; every other kind
						// ignores it.
						return this._isThrow;

					default:
						// Timer, Conditional, Error, Cancel and any other unlisted kind report
						// false.
						return false;
				}
				return false;
			}
			set 
			{
				// The requested value is forced to false for attached events, which matches what
				// the getter returns for them.
				bool tmpTrigger = value;

				if (IsAttached)
					tmpTrigger = false;

				EventDetailType triggerType = Trigger.EventDetailType;
				switch (triggerType)
				{
					case EventDetailType.Message:
						MessageEventDetail msgEvent = Trigger[0] as MessageEventDetail;
						if (msgEvent != null)
							msgEvent.IsThrow = tmpTrigger;
						break;
					case EventDetailType.Compensate:
						// Compensate stores true whatever value was passed; the getter returns
						// true for it without reading the field anyway.
						this._isThrow = true;
						break;
					case EventDetailType.Link:
						LinkEventDetail linkEvent = Trigger[0] as LinkEventDetail;
						if (linkEvent != null)
							linkEvent.IsThrow = tmpTrigger;
						break;
					case EventDetailType.Signal:
						SignalEventDetail signalEvent = Trigger[0] as SignalEventDetail;
						if (signalEvent != null)
							signalEvent.IsThrow = tmpTrigger;
						break;
					case EventDetailType.Multiple: 
						this._isThrow = tmpTrigger;
						break;

					default:
						// None and every unlisted kind reset the stored field to false. The getter
						// still answers true for None because it never reads the field in that
						// case. Example: setting IsThrow = true on a Timer event stores false, and
						// the getter then returns false.
						this._isThrow = false;
						break;
					
				}
			}
		}

        #region Additional Properties for BA Studio Modeler

        /// <summary>
        /// The modeler fields below carry no logic here; CopyFrom copies them one by one from the
        /// source.
        /// </summary>
        private int _baCost = 0;
        /// <summary>
        /// Cost for this task
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost
        {
            get { return _baCost; }
            set { this._baCost = value; }
        }

        private int _baPriority = 0;
        /// <summary>
        /// Priority for this task
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority
        {
            get { return this._baPriority; }
            set { this._baPriority = value; }
        }

        private string _baHelpText;
        /// <summary>
        /// HelpText for this state
        /// </summary>
        [Common.Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText
        {
            get { return _baHelpText; }
            set { _baHelpText = value; }
        }

        private string _baUrlHelp;
        /// <summary>
        /// Url for help of the intermediate event state
        /// </summary>
        [Common.Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp
        {
            get { return _baUrlHelp; }
            set { this._baUrlHelp = value; }
        }

        private bool _baReassign;
        /// <summary>
        /// Can Reassign
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAReassign
        {
            get { return this._baReassign; }
            set { this._baReassign = value; }
        }

        private bool _baNotify = false;
        /// <summary>
        /// Notify On Executed
        /// </summary>
        [Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BANotify
        {
            get { return this._baNotify; }
            set { this._baNotify = value; }
        }

        

        #endregion

		#endregion
		
		#region Constructors

		/// <summary>
		/// Create a new instance of the Intermediatevent class
		/// </summary>
		public IntermediateEvent()
		{
			// The collection is created here so that ElementType, IsThrow and CopyFrom can read
			// Trigger on a freshly built instance.
			this.trigger = new EventDetailCollection();
		}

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
			IntermediateEvent intermediateEvent = obj as IntermediateEvent;
			if (intermediateEvent != null)
			{	
				//Copy properties
				this.Trigger.Clear();
				// Each detail is added as its own clone, so the copy does not hold the source's
				// detail objects.
				foreach (EventDetail eventDetail in intermediateEvent.Trigger)
				{
					this.Trigger.Add((EventDetail)eventDetail.Clone());
				}
				//Checks internal class references
				foreach (EventDetail eventDetail in this.Trigger)
				{
					// Signal and link details take this event's Name as it stands after
					// base.CopyFrom. The casts rely on each detail's EventDetailType matching its
					// class.
					if (eventDetail.EventDetailType == EventDetailType.Signal)
					{
						((SignalEventDetail)eventDetail).SignalRef.Name = this.Name;
					}
					else if (eventDetail.EventDetailType == EventDetailType.Link)
					{
						((LinkEventDetail)eventDetail).Name = this.Name;
					}
				}
				// Target is copied by reference, so the copy points at the same Activity as the
				// source.
				this._target = intermediateEvent._target;
				this._isAttached = intermediateEvent._isAttached;
				// The raw field is copied rather than set through IsThrow, so the setter's
				// attached and per-kind rules are not applied here.
				this._isThrow = intermediateEvent._isThrow;

                this._baCost = intermediateEvent._baCost;
                this._baPriority = intermediateEvent._baPriority;
                this._baHelpText = intermediateEvent._baHelpText;
                this._baUrlHelp = intermediateEvent._baUrlHelp;
                this._baReassign = intermediateEvent._baReassign;
                this._baNotify = intermediateEvent._baNotify;
			}
		}

		/// <summary>
		/// Clona el objeto
		/// </summary>
		/// <returns>Clon del objeto</returns>
		public override object Clone()
		{
			// Clone starts from an empty instance and lets CopyFrom fill it, so cloning and
			// copying follow one path.
			IntermediateEvent clone = new IntermediateEvent();
			clone.CopyFrom(this);

			return clone;
		}

		#endregion
	}
}
