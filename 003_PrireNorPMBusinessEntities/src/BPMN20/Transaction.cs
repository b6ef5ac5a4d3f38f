/*
 * Maps the BPMN 2.0 transaction element as a sub-process that also carries a method attribute and
 * reports its kind as Transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable()]
    [XmlType(TypeName = "tTransaction", Namespace = Namespaces.BPMN20)]
    [XmlRoot("transaction", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class Transaction : SubProcess
    {
        /// <summary>
        /// DefaultValue makes the serializer leave out method when it is Compensate, and the
        /// matching initializer makes a missing attribute read back as Compensate.
        /// </summary>
        [XmlAttribute(AttributeName = "method"), DefaultValue(TransactionMethod.Compensate)]
        public TransactionMethod Method { get; set; } = TransactionMethod.Compensate;

        public override SubProcessType SubProcessType
        {
            get { return SubProcessType.Transaction; }
        }
    }
}
