/*
 * Pairs an environment GUID with a file id string to address one stored document.
 */
using System;

namespace PrireNor.Web.Services
{
    public class FileId
    {
        public Guid IdEnvironment;
        public string IdFile;
    }
}
