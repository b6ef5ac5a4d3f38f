/*
 * Gives the ten transition kinds as fixed shared instances, each pairing an id from 1 to 10 with a
 * name and a TransitionTypeDefinition value, and maps them to the constant table TransitionType.
 * Constants builds a map of them keyed by id on its first read and hands back that same map
 * afterwards, so a stored idTransitionType value can be turned back into its instance.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;

using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant {
    [TableAttribute("TransitionType", TableContentType.Constant)]
    public class TransitionType {
        /// <summary>
        /// Each name equals its field name and its TransitionTypeDefinition member, Timer_Event
        /// included; a new entry needs an unused id and a matching Add line in Constants.
        /// </summary>
        public static readonly TransitionType Normal = new TransitionType(1, "Normal", TransitionTypeDefinition.Normal);
        public static readonly TransitionType Exception = new TransitionType(2, "Exception", TransitionTypeDefinition.Exception);
        public static readonly TransitionType Compensation = new TransitionType(3, "Compensation", TransitionTypeDefinition.Compensation);
        public static readonly TransitionType Cancel = new TransitionType(4, "Cancel", TransitionTypeDefinition.Cancel);
        public static readonly TransitionType Error = new TransitionType(5, "Error", TransitionTypeDefinition.Error);
        public static readonly TransitionType Relation = new TransitionType(6, "Relation", TransitionTypeDefinition.Relation);
        public static readonly TransitionType Timer_Event = new TransitionType(7, "Timer_Event", TransitionTypeDefinition.Timer_Event);
        public static readonly TransitionType Event = new TransitionType(8, "Event", TransitionTypeDefinition.Event);
        public static readonly TransitionType MessageEvent = new TransitionType(9, "MessageEvent", TransitionTypeDefinition.MessageEvent);
        public static readonly TransitionType SignalEvent = new TransitionType(10, "SignalEvent", TransitionTypeDefinition.SignalEvent);

        private static CDictionary<int, TransitionType> _constants;

		public static CDictionary<int, TransitionType> Constants {
			get {
				// Only the first read finds the field null and fills it; the fields above are
				// initialized by then, since static initializers run before the type's static
				// fields are first accessed.
				if (_constants == null) {
					_constants = new CDictionary<int, TransitionType>();
                    
                    _constants.Add(Normal.Id, Normal);
                    _constants.Add(Exception.Id, Exception);
                    _constants.Add(Compensation.Id, Compensation);
                    _constants.Add(Cancel.Id, Cancel);
                    _constants.Add(Error.Id, Error);
                    _constants.Add(Relation.Id, Relation);
                    _constants.Add(Timer_Event.Id, Timer_Event);
                    _constants.Add(Event.Id, Event);
                    _constants.Add(MessageEvent.Id, MessageEvent);
                    _constants.Add(SignalEvent.Id, SignalEvent);
				}
				return _constants;
			}
		}
		private int _id;
		private string _transitionTypeName;
		private TransitionTypeDefinition _type;

		/// <summary>
		/// Private, so the instances declared above are the only ones, and the fields set here are
		/// only read afterwards.
		/// </summary>
		private TransitionType(int idTransitionType, string transitionTypeName, TransitionTypeDefinition type) {
			_id = idTransitionType;
			_transitionTypeName = transitionTypeName;
			_type = type;
		}

        #region Properties

        [ColumnAttribute("idTransitionType", CanBeNull=false)]
        public int Id { get { return _id; } }

        [ColumnAttribute("transitionTypeName", CanBeNull=false)]
        public string TransitionTypeName { get { return _transitionTypeName; } }

        /// <summary>
        /// Has no ColumnAttribute; Id and TransitionTypeName are the only two properties that name
        /// columns.
        /// </summary>
        public TransitionTypeDefinition Type { get { return _type; } }

		#endregion

	}
}
