/*
 * A text-writer trace listener that writes to the given file and exposes that file path through
 * FileName.
 */
using System.Diagnostics;

namespace Prirenor.Trace
{
    public  class OnPremisesTraceListener: TextWriterTraceListener
    {
        public OnPremisesTraceListener(string fileName): base(fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
