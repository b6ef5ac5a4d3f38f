using System.Collections.Generic;
using System.Xml;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem;
using PrireNor.PL.Entities.Validations.Advise;
using Vision.Defs;
using Xunit;

namespace PrireNor.PL.Entities.Tests
{
    public class DecisionTableTests
    {
        private class LiteralValue : ICustomValue
        {
            public CustomType CustomType { get { return CustomType.Simple; } }
            public object Value { get; set; }
        }

        // Decision table job: an argument whose display name holds '&' is written as XML that
        // reads back to the same display name.
        [Fact]
        public void DecisionTableArgument_DisplayNameWithAmpersand_ReadsBack()
        {
            var argument = new ArgumentItem("Price & tax", "10", EDataType.Int, new LiteralValue { Value = 10 });

            var doc = new XmlDocument();
            doc.LoadXml(new ArgumentParser().getXML(argument));

            Assert.Equal("Price & tax", doc.DocumentElement.Attributes["displayName"].Value);
            Assert.Equal("10", doc.DocumentElement.FirstChild.Attributes["value"].Value);
        }

        // A cell whose child is a literal element keeps the element's value, not its data type
        // code.
        [Fact]
        public void DecisionTableCell_LiteralElement_KeepsItsValue()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<cell><element value=\"42\" dataType=\"2\" visibleValue=\"forty-two\" /><nextCells /></cell>");

            CellItem cell = new Model(null, new AdviseDictionary()).LoadCell(doc.DocumentElement, new List<ColumnItem>(), 0);

            Assert.Equal(EDataType.Int, cell.Argument.DataType);
            Assert.Equal("42", cell.Argument.Value.Value);
            Assert.Equal("forty-two", cell.Argument.VisibleValue);
        }
    }
}
