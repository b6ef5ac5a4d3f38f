/*
 * Declares a delegate with the standard sender and EventArgs event signature.
 */
using System;

namespace PrireNor.Render.Util
{
    public delegate void ExportToExcelEvent(object sender, EventArgs e);
}
