/*
 * Holds two XML templates with numbered placeholders, one with an environment block and one
 * without, plus an IndentLevel that always reads 0 and ignores assignments.
 */
using System;

namespace Prirenor.Trace.Formatters
{
    internal class XMLFormatter
    {
        /// <summary>
        /// Placeholder 0 names the element and is reused in the closing tag, so both tags always
        /// match.
        /// </summary>
        private static readonly String[] m_asEnvironmentFormat = new[]
        {
            "<{0} SessionName=\"{12}\">",
            "   <Level>{3}</Level>",
            "	<Environment>",
            "		<OSVersion>{4}</OSVersion>",
            "		<Machine ProcessorCount=\"{6}\">{5}</Machine>",
            "		<ProcessId>{7}</ProcessId>",
            "		<ThreadId>{8}</ThreadId>",
            "		<User Name=\"{9}\" Domain=\"{10}\"/>",
            "		<CLR>{11}</CLR>",
            "	</Environment>",
            "	<Message DateTime=\"{1}\">",
            "	    <Level>{13}</Level>",
            "       <Text>{2}</Text>",
            "   </Message>",
            "</{0}>"
        };

        /// <summary>
        /// Same message layout as above, without the Environment section.
        /// </summary>
        private static readonly string[] m_asFormat = new[]
        {
            "<{0} SessionName=\"{12}\">",
            "   <Level>{3}</Level>",
            "	<Message DateTime=\"{1}\">",
            "	    <Level>{13}</Level>",
            "       <Text>{2}</Text>",
            "   </Message>",
            "</{0}>"
        };

        public Int32 IndentLevel
        {
            get
            {
                return (0);
            }
            set
            {
                // do nothing. Not used for this formatter.
            }
        }
    }
}
