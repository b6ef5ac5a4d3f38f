/*
 * Models a parallel gateway with no extra XML data. It fixes its element type to ParallelGateway
 * and its gateway type to Parallel.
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
    [XmlType(TypeName = "tParallelGateway", Namespace = Namespaces.BPMN20)]
    [XmlRoot("parallelGateway", Namespace = Namespaces.BPMN20, IsNullable = false)]
    public class ParallelGateway : Gateway
    {
        public override ElementType ElementType
        {
            get { return ElementType.ParallelGateway; }
        }

        public override GatewayType GatewayType
        {
            get { return GatewayType.Parallel; }
        }
    }
}
