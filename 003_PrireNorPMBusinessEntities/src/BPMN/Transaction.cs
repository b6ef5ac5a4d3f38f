/*
 * The transaction details of a BPMN 1.x transaction sub-process: an id, a protocol and a method.
 * CopyFrom takes all three from another Transaction after the base copy. Clone builds a new
 * Transaction and copies into it.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x transaction of a transaction sub-process.
    /// </summary>
    [Serializable]
    public class Transaction : SupportingElement
    {
        public string TransactionId { get; set; }

        public string TransactionProtocol { get; set; }

        public TransactionMethod TransactionMethod { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Transaction transaction = obj as Transaction;
            if (transaction != null)
            {
                this.TransactionId = transaction.TransactionId;
                this.TransactionProtocol = transaction.TransactionProtocol;
                this.TransactionMethod = transaction.TransactionMethod;
            }
        }

        public override object Clone()
        {
            Transaction result = new Transaction();
            result.CopyFrom(this);
            return result;
        }
    }
}
