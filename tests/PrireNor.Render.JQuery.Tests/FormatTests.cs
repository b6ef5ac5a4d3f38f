/*
 * Fixes the value conversions the form renderer does in both directions. FormatUtil.FormatToXML
 * handles values sent out and NumericFormatter.Format handles numeric display text.
 * NumericFormatter.ValueOf and FormatUtil.FormatFromHTML handle posted text. Each test pins the
 * accepted inputs, the typed result and the exceptions thrown for types or text the code does not
 * handle.
 */
using System;
using System.Globalization;
using Prirenor.DA.Defs;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.View;
using RenderType = Prirenor.BusinessEntities.Forms.RenderType;
using Xunit;

namespace PrireNor.Render.JQuery.Tests
{
    /// <summary>
    /// Rendering and submitting forms: the value rules the form renderer applies to what it sends (FormatUtil.FormatToXML,
    /// NumericFormatter.Format) and to what the client posts back (NumericFormatter.ValueOf).
    /// </summary>
    public class FormatTests
    {
        [Fact]
        public void FormatToXmlWritesNumbersAsIsAndDatesInTheFixedXmlFormat()
        {
            // A Local-kind value makes the zzz offset follow the machine's zone, so the expected
            // text below is built with the same pattern rather than written out.
            var date = new DateTime(2024, 3, 5, 14, 7, 9, DateTimeKind.Local);

            Assert.Equal("42", FormatUtil.FormatToXML(42, EDataType.Int));
            Assert.Equal(date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffffzzz"), FormatUtil.FormatToXML(date, EDataType.DateTime));
            // Only the prefix is checked for SmallDateTime, leaving its offset suffix unchecked.
            Assert.StartsWith("2024-03-05T14:07:09.0000000", FormatUtil.FormatToXML(date, EDataType.SmallDateTime));
            // Null gives an empty string even for Image, which throws as soon as a value is
            // present.
            Assert.Equal(string.Empty, FormatUtil.FormatToXML(null, EDataType.Image));
        }

        [Fact]
        public void FormatToXmlRejectsATypeItCannotWrite()
        {
            Assert.Throws<ArgumentException>(() => FormatUtil.FormatToXML(new byte[1], EDataType.Image));
        }

        [Theory]
        [InlineData(EDataType.BigInt, "40000", 40000L)]
        [InlineData(EDataType.SmallInt, "-300", (short)-300)]
        [InlineData(EDataType.Int, "7", 7L)]
        [InlineData(EDataType.Int32, "12", 12)]
        [InlineData(EDataType.Real, "1.5", 1.5d)]
        public void ValueOfParsesInvariantTextIntoTheTypeOfTheColumn(EDataType dataType, string text, object expected)
        {
            object value = NumericFormatter.ValueOf(dataType, text);

            Assert.Equal(expected, value);
            // Equal alone would let a wrong numeric type pass, so the exact runtime type is
            // checked too; for example, Int must give a long 7 and SmallInt a short -300.
            Assert.IsType(expected.GetType(), value);
        }

        [Fact]
        public void ValueOfTakesEmptyAndNullTextAsNoValueAndRejectsALocalDecimalComma()
        {
            Assert.Null(NumericFormatter.ValueOf(EDataType.Decimal, ""));
            // The literal text null counts as no value, just like the empty string.
            Assert.Null(NumericFormatter.ValueOf(EDataType.Decimal, "null"));
            // Text that does not parse as an invariant number throws FormatException rather than
            // giving null.
            Assert.Throws<FormatException>(() => NumericFormatter.ValueOf(EDataType.Decimal, "1,5x"));
        }

        [Fact]
        public void FormatWritesBlankCurrencyAsZeroAndRejectsANonNumericType()
        {
            // Whitespace-only currency text becomes 0 and null for Text gives an empty string;
            // only a non-empty value for a non-numeric type throws.
            Assert.Equal("0", NumericFormatter.Format(EDataType.Currency, "  "));
            Assert.Equal(string.Empty, NumericFormatter.Format(EDataType.Text, null));
            Assert.Throws<ArgumentException>(() => NumericFormatter.Format(EDataType.Text, "a"));
        }

        [Fact]
        public void ADatePostedForAJoinGridIsKeptAsTheClientSentIt()
        {
            var joinGrid = new ContainerControl("j1", RenderType.Join, null);
            joinGrid.addControl(new RenderControl("c1", RenderType.Date, null));

            // Inside a Join container, the posted date text comes back as the same string rather
            // than as a DateTime.
            object value = new FormatUtil(CultureInfo.InvariantCulture, null).FormatFromHTML(EDataType.DateTime, "2024-03-05T00:00:00", joinGrid);

            Assert.Equal("2024-03-05T00:00:00", value);
        }
    }
}
