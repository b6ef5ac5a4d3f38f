/*
 * Holds two XML templates and a no-op indent for the XML variant of the formatter. Both templates
 * use the same numbered placeholders, with {0} naming the root element at both ends; the longer
 * one adds an Environment block with OS, machine, process, thread, user and CLR fields.
 */
using System;
using System.Diagnostics;

namespace Vision.Trace.Formatters
{
    internal partial class XMLFormatter : IFormatter
    {
        static readonly string[] m_asEnvironmentFormat = new string[] {
			"<{0} SessionName=\"{12}\">",
			"   <Level>{3}</Level>",
			"\t<Environment>",
			"\t\t<OSVersion>{4}</OSVersion>",
			"\t\t<Machine ProcessorCount=\"{6}\">{5}</Machine>",
			"\t\t<ProcessId>{7}</ProcessId>",
			"\t\t<ThreadId>{8}</ThreadId>",
			"\t\t<User Name=\"{9}\" Domain=\"{10}\"/>",
			"\t\t<CLR>{11}</CLR>",
			"\t</Environment>",
			"\t<Message DateTime=\"{1}\">",
			"\t    <Level>{13}</Level>",
			"       <Text>{2}</Text>",
			"   </Message>",
			"</{0}>"
		};

        static readonly string[] m_asFormat = new string[] {
			"<{0} SessionName=\"{12}\">",
			"   <Level>{3}</Level>",
			"\t<Message DateTime=\"{1}\">",
			"\t    <Level>{13}</Level>",
			"       <Text>{2}</Text>",
			"   </Message>",
			"</{0}>"
		};

        /// <summary>
        /// Always reports 0 and ignores assignments, so indentation has no effect on XML output.
        /// </summary>
        public int IndentLevel
        {
            get { return 0; }
            set {}
        }
    }
}
