namespace Prirenor.AutoTesting.UI
{
    #region References

    using System;

    using Prirenor.AutoTesting.UI.Tool.View.ConsoleView;
    using Prirenor.AutoTesting.UI.Tool.View.WinForms;
    using Prirenor.Injection.Factories;
    using Prirenor.Injection.Registration;

    #endregion

    /// <summary>
    ///     Application root
    /// </summary>
    public class AutoTestingApplication : IApplication, IDisposable
    {
        private LazyObject<IAutoTestingFacade> _autoTestingFacade;
        private LazyObject<ConsoleMainView> _consoleView;
        private LazyObject<MainView> _mainWindow;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AutoTestingApplication" /> class.
        /// </summary>
        internal AutoTestingApplication(
            LazyObject<IAutoTestingFacade> autoTestingFacade,
            LazyObject<MainView> mainWindow,
            LazyObject<ConsoleMainView> consoleView)
        {
            _consoleView = consoleView;
            _autoTestingFacade = autoTestingFacade;
            _mainWindow = mainWindow;
            AutoTestingOptions = Utils.GetDefaultOptions();
        }

        /// <summary>
        ///     Gets the auto testing facade.
        /// </summary>
        /// <value>The auto testing facade.</value>
        public IAutoTestingFacade AutoTestingFacade
        {
            get { return _autoTestingFacade.Value; }
        }

        /// <summary>
        ///     Gets the main window : View
        /// </summary>
        public MainView MainWindow
        {
            get { return _mainWindow.Value; }
        }

        public ConsoleMainView ConsoleView
        {
            get { return _consoleView.Value; }
        }

        public AutoTestingOptions AutoTestingOptions { get; set; }

        #region IDisposable Members

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing,
        ///     or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _autoTestingFacade = null;
            _mainWindow = null;
            _consoleView = null;
        }

        #endregion
    }
}
