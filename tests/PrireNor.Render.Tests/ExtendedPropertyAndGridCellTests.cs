using System;
using System.Data;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Organization;
using PrireNor.PAL;
using Xunit;

namespace PrireNor.Render.Tests
{
    /// <summary>
    /// Extended properties and grid cells of the legacy forms.
    /// </summary>
    public partial class MagicFormControlTests
    {
        private static ISite Site() => Fake<ISite>.Create((method, args) => null, out _);

        // A render whose extended properties hold only the root element has no properties.
        [Fact]
        public void ExtendedPropertiesWithOnlyTheRootAreEmpty()
        {
            Assert.Empty(new Old.Util.RenderUtil().ReadExtendedProp("<RenderEx />"));
            Assert.Empty(new CMagicForm(Site()).ReadExtendedProp("<RenderEx />"));
        }

        // A search grid cell drawn without a grid column is left to the grid's own rendering.
        [Fact]
        public void SearchGridCellWithoutAColumnIsLeftToTheGrid()
        {
            var cell = new CFieldRenderHookArgs { dcData = new DataColumn("name") };

            new CSimpleListMagicForm(Site()).FieldRenderGrid(null, cell);
            new CJSDialogMagicForm(Site()).FieldRenderGrid(null, cell);

            Assert.False(cell.bFieldRendered);
        }
    }
}
