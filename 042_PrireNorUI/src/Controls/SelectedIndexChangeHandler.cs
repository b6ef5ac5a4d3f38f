using System;

namespace PrireNor.UI.Controls
{
    /// <summary>
    /// Delegate SelectedIndexChangeHandler
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event Arguments</param>
    public delegate void SelectedIndexChangeHandler(object sender, EventArgs e);
}
