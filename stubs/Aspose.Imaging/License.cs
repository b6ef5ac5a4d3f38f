// Stand-in for Aspose.Imaging.License (Aspose.Imaging is not served by any registry). No licence service
// stands behind it, so no licence is ever accepted: SetLicense reads nothing and throws, as the
// real component does for a licence it rejects, and the component stays in evaluation mode.
using System;
using System.IO;

namespace Aspose.Imaging
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Imaging stand-in: no licence can be applied; the component runs in evaluation mode.");
        }
    }
}
