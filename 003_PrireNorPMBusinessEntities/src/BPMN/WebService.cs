/*
 * Holds a supporting element that refers to a participant, names an interface and lists operation
 * names. The constructor creates the operation list, and that property has a private setter, so
 * the same list instance stays with the object and copies fill it in place. Clone makes a new
 * instance and calls CopyFrom.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class WebService : SupportingElement, ICopiable
    {

        public WebService()
        {
            Operation = new List<string>();
        }

        public Participant ParticipantRef
        {
            get;
            set;
        }

        public String Interface
        {
            get;
            set;
        }

        public List<String> Operation
        {
            get;
            private set;
        }

		#region Cross cutting implementation
		#region ICopiable Members
		public override void CopyFrom(object obj)
		{
            base.CopyFrom(obj);
            WebService webService = obj as WebService;
            if (webService != null)
            {
                // The participant is assigned directly, not cloned.
                this.ParticipantRef = webService.ParticipantRef;

                this.Interface = webService.Interface;

                // Clearing before adding replaces the list content instead of appending to it, so
                // copying twice does not duplicate names. The strings themselves are shared with
                // the source.
                this.Operation.Clear();
                foreach (string op in webService.Operation)
                {
                    this.Operation.Add(op);
                }
            }
		}
		#endregion

		#region ICloneable Members

		public override object Clone()
		{
            WebService webService = new WebService();
            webService.CopyFrom(this);

            return webService;
		}
		#endregion 
		#endregion            
    }
}
