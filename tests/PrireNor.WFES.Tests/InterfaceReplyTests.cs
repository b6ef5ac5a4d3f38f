using System;
using System.Reflection;
using System.Xml;
using PrireNor.WFES.Interfaces;
using PrireNor.WFES.Interfaces.Model;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// The XML reply of an interface call on its way to the case: the steps it goes through
    /// before its values are written to the case data.
    /// </summary>
    [Collection("Settings")]
    public class InterfaceReplyTests
    {
        // A reply for a parameter with no input XSL goes on as it came; it used to be dropped, so
        // none of its values reached the case.
        [Fact]
        public void AReplyWithoutAnInputXslGoesOnAsItCame()
        {
            var model = new WebServiceDataModel(null, "R-14", new CInterfaceInstance { Interface = new CInterface(false) }, null, null, null);
            var reply = new XmlDocument();
            reply.LoadXml("<Customer><Name>Ana</Name></Customer>");
            model.ActualParam = new CInterfaceInstanceParam();
            model.ActualXml = reply;
            var transformer = Activator.CreateInstance(typeof(CWorkItem).Assembly.GetType("PrireNor.WFES.Interfaces.ServiceCommands.XmlTransformer"), model);

            transformer.GetType().GetMethod("Execute").Invoke(transformer, null);

            Assert.Same(reply, model.ActualXml);
        }
    }
}
