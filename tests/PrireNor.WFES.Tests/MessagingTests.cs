using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.MessageTemplate;
using PrireNor.Web.Interfaces.MessageTemplate.Model;
using PrireNor.WFES.Messaging;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Messaging: the facade message templates ask for the case link, and a template's tokens
    /// handed to the external parser.
    /// </summary>
    [Collection("Settings")]
    public class MessagingTests
    {
        private static IMessagingWfesFacade Facade(ISystemMessagesService service) =>
            (IMessagingWfesFacade)Activator.CreateInstance(typeof(CMailer).Assembly.GetType("PrireNor.WFES.Messaging.MessagingFacade"), service);

        [Fact]
        public void TheFacadeGivesTheCaseLinkOfTheCaseInTheMessageData()
        {
            var service = new Fake<ISystemMessagesService>().On("GetCaseLink", a => a[0] == null ? "none" : "https://portal.example/case");
            FakeDatabase.Instance.Reset();
            var process = new CProcess();

            Assert.Equal("https://portal.example/case", Facade(service.Object).GetCaseLink(new MessagingBizData { Process = process }));
            Assert.Equal("none", Facade(service.Object).GetCaseLink(new MessagingBizData { Process = "12" }));
        }

        // Without a root entity no token can be read from data: each one goes to the external
        // parser, which writes the resultant texts; text around the tokens stays.
        [Fact]
        public void ATemplateWithoutRootEntityHandsEachTokenToTheParser()
        {
            var template = new CMessageTemplate(3, EMessageTemplateType.Default, "Case <RadNumber> due <Case:Date>", "Dear <User>, see <Case:Link>.");
            var seen = new List<object>();
            template.evtParseTemplate += (sender, e) =>
            {
                seen.Add(sender);
                var t = (CMessageTemplate)sender;
                t.ResultantSubject = t.ResultantSubject.Replace("<RadNumber>", "R-12");
            };

            template.resolveTemplate(null, null, null);

            Assert.Equal(4, seen.Count);
            Assert.All(seen, s => Assert.Same(template, s));
            Assert.Equal("Case R-12 due <Case:Date>", template.ResultantSubject);
            Assert.Equal("Dear <User>, see <Case:Link>.", template.ResultantBody);
        }

        // A hyperlink field of an RTF body (Word writes its target in double quotes) becomes a
        // link to that target in the mail's HTML.
        [Fact]
        public void AnRtfHyperlinkBecomesALinkToItsTarget()
        {
            string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 See {\field{\*\fldinst HYPERLINK ""https://portal.example/case/12""}{\fldrslt case 12}} now.\par}";

            string html = new RTFTanslator(rtf).GetHTML();

            Assert.Contains("<a href=\"https://portal.example/case/12\" >", html);
        }
    }
}
