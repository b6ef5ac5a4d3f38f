/*
 * Console version of the data-assert view, bound to ApplicationType.Console by
 * DataAssertViewFactory. It keeps the data asserts in a plain list property and displays nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Prirenor.Injection.Attributes;

namespace Prirenor.AutoTesting.UI.Tool.View.ConsoleView
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class ConsoleDataAssertView : IDataAssertView
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Implementation of INotifyPropertyChanged

        /// <summary>
        /// Starts null, because nothing in this class creates the list.
        /// </summary>
        public List<IDataAssert> DataAsserts { get; set; }
    }
}
