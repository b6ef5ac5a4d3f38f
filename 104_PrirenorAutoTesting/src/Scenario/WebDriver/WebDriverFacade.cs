using System.Diagnostics.CodeAnalysis;
using Prirenor.Injection.Attributes;
using OpenQA.Selenium;
using OpenQA.Selenium.Support.UI;
using OpenQA.Selenium.Firefox;
using OpenQA.Selenium.Chrome;

namespace Prirenor.AutoTesting.Scenario.WebDriver
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    [ExcludeFromCodeCoverage]
    internal class WebDriverFacade : IWebDriverFacade
    {

        private IWebDriver _webDriver;

        /// <summary>
        /// Sets the web driver instance
        /// </summary>
        /// <param name="driverType">The type of the webdriver</param>
        private void SetWebDriverInstance(DriverType driverType)
        {
            switch (driverType)
            {
                case DriverType.Chrome:
                    _webDriver = new ChromeDriver (new ChromeOptions());
                    break;
                case DriverType.Firefox:
                    _webDriver = new FirefoxDriver();
                    break;
                default:
                    // An unsupported driver type leaves no driver, and the next call in
                    // CreateWebDriver will then throw.
                    _webDriver = null;
                    break;
            }
        }

        /// <summary>
        /// Initializes the web document
        /// </summary>
        private void InitializeWebDriver()
        {
            var urlBase = Utils.ReadConfigurationSetting("UrlBase");
            // UrlBase must end with a separator, because the page path is appended directly.
            _webDriver.Navigate().GoToUrl(urlBase + "jquery/automatictesting/html/rendering.html");
            // The page is expected to set its title to "RENDER" when it loads; this gives up after
            // ten seconds with a timeout.
            WaitForTitle("RENDER");
        }

        /// <summary>
        /// Wait for specific title
        /// </summary>
        /// <param name="title">The title text</param>
        public void WaitForTitle(string title)
        {
            var timeSpan = System.TimeSpan.FromSeconds(10);
            var wait = new WebDriverWait (_webDriver ,timeSpan);
            // The page title is upper-cased before comparing, so callers must pass the expected
            // title in upper case.
            wait.Until(d => d.Title.ToUpperInvariant().Equals(title));
        }

        /// <summary>
        /// Creates a webdriver and initializes its configuration
        /// </summary>
        /// <param name="driverType">The type of the webdriver</param>
        public void CreateWebDriver(DriverType driverType)
        {
            //Select the driver
            SetWebDriverInstance(driverType);
            InitializeWebDriver();
        }

        /// <summary>
        /// Renders a form from a json definition
        /// </summary>
        /// <param name="formData">The json form</param>
        public void RenderForm(string formData)
        {
            if (_webDriver == null)
            {
                throw new System.ArgumentNullException("_webDriver","There isn't any webdriver instance");
            }
            var jScript = _webDriver as IJavaScriptExecutor;
            // formData is inserted as raw script text, so it must be a valid JavaScript expression
            // such as a JSON object.
            var script = "var formData = " + formData + ";";
            script += "renderForm(formData);";

            if (jScript != null)
            {
                jScript.ExecuteScript(script);
            }
            // renderForm is expected to set the title to "RENDERED" when it is done; this waits
            // for that even when no script was run.
            WaitForTitle("RENDERED");
        }

        /// <summary>
        /// Returns a property of an element by Xpath
        /// </summary>
        /// <param name="xpath">The xpath location</param>
        /// <param name="property">The property to check</param>
        /// <returns>The text of the property</returns>
        public string CheckProperty(string xpath, string property)
        {
            if (_webDriver == null)
            {
                throw new System.ArgumentNullException("_webDriver", "There isn't any webdriver instance");
            }
            var jScript = _webDriver as IJavaScriptExecutor;
            // Values are passed as arguments instead of being joined into the script, so quotes in
            // the xpath cannot break it.
            var script = "return checkProperty(arguments[0], arguments[1]);";

            if (jScript != null)
            {
                var value = jScript.ExecuteScript(script, xpath, property);
                if (value == null)
                {
                    return null;
                }
                return value.ToString();
            }
            return null;
        }

        /// <summary>
        /// Closes the browser
        /// </summary>
        public void DisposeWebDriver()
        {
            if (_webDriver != null)
            {
                // Quit closes the browser but leaves the field set, so calling this twice calls
                // Quit twice.
                _webDriver.Quit();
            }
        }

    }
}
