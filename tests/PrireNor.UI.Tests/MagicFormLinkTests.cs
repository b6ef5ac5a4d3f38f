/*
 * Checks that the form link writes the stored address as the anchor's href. A web address has its
 * "&" encoded, relative and UNC paths stay as given, and a javascript: address becomes
 * javascript:void(0).
 */
using System.Text;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.UI.WFBase;
using Xunit;

namespace PrireNor.UI.Tests
{
    /// <summary>
    /// The work portal's form link ("Ver documento"): a stored web, file or relative address is the link's target;
    /// a script address is not followed.
    /// </summary>
    [Collection("ServiceLocator")]
    public class MagicFormLinkTests : Portal
    {
        [Theory]
        [InlineData("http://docs.example.com/a.pdf?v=1&x=2", "http://docs.example.com/a.pdf?v=1&amp;x=2")]
        [InlineData("../Docs/Letter 7.pdf", "../Docs/Letter 7.pdf")]
        [InlineData("\\\\files\\docs\\a.pdf", "\\\\files\\docs\\a.pdf")]
        [InlineData("javascript:history.back()", "javascript:void(0)")]
        public void TheLinkTargetIsAWebFileOrRelativeAddress(string stored, string target)
        {
            var page = new StringBuilder();
            // An empty scope manager fake is registered so the container can supply one.
            Injector.RegisterInstance<IScopeManager>(new Fake<IScopeManager>().Object);
            // Only RespWrite output is collected into page; every other site member answers null.
            var site = Fake<ISite>.Create((method, a) =>
            {
                if (method == "RespWrite")
                    page.Append(a[0]);
                return null;
            }, out _);

            new Form(site).dLink("Contract", "doc", stored);

            Assert.Contains("<a href=\"" + target + "\" target=\"_blank\">", page.ToString());
        }

        /// <summary>
        /// Form only passes the fake site to CMagicForm's constructor.
        /// </summary>
        private sealed class Form : CMagicForm
        {
            public Form(ISite site) : base(site)
            {
            }
        }
    }
}
