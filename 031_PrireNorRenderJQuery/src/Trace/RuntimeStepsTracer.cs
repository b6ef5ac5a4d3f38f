/*
 * Writes render-process trace entries to text files under a "RenderTrace" folder in the project
 * home, with one subfolder per HTTP request named from the request object's hash code. Nothing is
 * written unless the appSetting "enableRuntimeStepsTracer" is "1" or "true" in any letter case,
 * and the setting is read again on every call. Entries of category ERROR_STACKS go to ERRORS.txt
 * and all others to GLOBAL.txt in the request's folder. OpenLevel and CloseLevel adjust a static
 * nesting counter shared by every request.
 */
using System;
using System.IO;
using System.Web;
using PrireNor.Util;
using static Prirenor.Settings.CPathManager;
using System.Configuration;

namespace PrireNor.Render.JQuery.Trace
{
    public class RuntimeStepsTracer
    {
        /// <summary>
        /// Computed once when the type is initialized, so the project home is resolved only on
        /// first use of the class.
        /// </summary>
        private static string rendertracefolder = Path.Combine(PrireNorPaths.GetProjectHome(), "RenderTrace");

        private static int level = 0;
   

        private RuntimeStepsTracer()
        {
        }

        private static void WriteTraceEntry(string fileName, RenderTracerCategory category, string traceContent)
        {
            // Opened in append mode and closed after each entry, so entries from successive calls
            // accumulate in the same file.
            using (StreamWriter writer = new StreamWriter(fileName, true))
            {
                writer.WriteLine(string.Format("[trace][Category:{0}][Time:{1}]", category.ToString(), DateTime.Now.ToString()));
                writer.WriteLine(traceContent);
                writer.WriteLine();
            }
        }

        /// <summary>
        /// Opens a nested trace level
        /// </summary>
        public static void OpenLevel()
        {
            level++;
        }

        /// <summary>
        /// Closes a nested trace level
        /// </summary>
        public static void CloseLevel()
        {
            // Clamped so that extra CloseLevel calls leave the counter at zero instead of going
            // negative.
            level = Math.Max(0, level - 1);
        }

        /// <summary>
        /// Writes render process steps to a text file.
        /// </summary>
        /// <param name="category">Tracer category</param>
        /// <param name="traceContent">The trace message</param>
        public static void Trace(RenderTracerCategory category, object traceContent)
        {
            string enableTrace = ConfigurationManager.AppSettings["enableRuntimeStepsTracer"];

            if (enableTrace == "1" || String.Equals(enableTrace, "true", StringComparison.OrdinalIgnoreCase))
            {
                // HttpContext.Current is dereferenced here, so this must run on a thread that is
                // serving an HTTP request.
                int idRequest = HttpContext.Current.Request.GetHashCode();

                if (!Directory.Exists(rendertracefolder))
                    Directory.CreateDirectory(rendertracefolder);

                string currentPath = Path.Combine(rendertracefolder, "REQUEST_" + idRequest);
                if (!Directory.Exists(currentPath))
                    Directory.CreateDirectory(currentPath);

                string fullFileName = Path.Combine(currentPath, "GLOBAL.txt");

                // Only the error-stack category is redirected; every other category shares
                // GLOBAL.txt.
                if (category == RenderTracerCategory.ERROR_STACKS)
                    fullFileName = Path.Combine(currentPath, "ERRORS.txt");

                WriteTraceEntry(fullFileName, category, traceContent.ToString());
            }
        }

    }
}
