// Stand-in for Aspose.Slides' Presentation and its load/save formats (Aspose.Slides is not served by any
// registry). Opening or converting a presentation needs Aspose's rendering engine: Save throws
// NotSupportedException.
using System;
using System.IO;

namespace Aspose.Slides
{
    public enum LoadFormat
    {
        Auto,
        Ppt,
        Pptx,
        Ppsx,
        Pps,
        Odp
    }

    public class LoadOptions
    {
        public LoadOptions(LoadFormat loadFormat)
        {
            LoadFormat = loadFormat;
        }

        public LoadFormat LoadFormat { get; set; }
    }

    public class Presentation : IDisposable
    {
        public Presentation(Stream stream, LoadOptions loadOptions)
        {
        }

        public void Save(Stream stream, Export.SaveFormat format)
        {
            throw new NotSupportedException("Aspose.Slides stand-in: " + format + " output needs Aspose's rendering engine.");
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf
    }
}
