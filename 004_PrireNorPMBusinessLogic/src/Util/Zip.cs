/*
 * Packs a whole directory tree into a zip file at the given path, replacing any file already
 * there, with SharpZipLib's FastZip writing into the file stream.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace PrireNor.PM.BusinessLogic.Util
{
    public class Zip
    {
        public void CreateZip(string filesPath, string zipFilePath)
        {
            try
            {
                // Create stream
                using (FileStream fs = new FileStream(zipFilePath, FileMode.Create))
                {
                    // Zip files
                    FastZip fastZip = new FastZip();
                    // Recursion is on and the file filter matches every name, so all files under
                    // filesPath go into the archive.
                    fastZip.CreateZip(fs, filesPath + Path.DirectorySeparatorChar, true, @".*$", "");
                }//using
            }
            catch (Exception)
            {
                throw;
            }
        }//CreateZip
    }//class
}//namespace
