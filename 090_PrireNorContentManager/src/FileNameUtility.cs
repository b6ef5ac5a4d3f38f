/*
 * Converts between local file names and ECM file names built as parent entity name, underscore,
 * file id, double underscore, file name.
 */
using System;
using PrireNor.Defs;

namespace PrireNor.ContentManager
{
    public class FileNameUtility
    {
        const string fileNameConvention = "<PARENT_ENTITY_NAME>_<FILEID>__<FILENAME>";

        public static string getEcmFileName(string prirenorFileName, ECMFileContext context)
        {
            // Example: parent entity Invoice, FileId 42 and a.pdf give Invoice_42__a.pdf.
            return fileNameConvention.Replace("<PARENT_ENTITY_NAME>", context.ParentEntityName).Replace("<FILEID>", context.FileId.ToString()).Replace("<FILENAME>", prirenorFileName);
        } 

        public static string getPrireNorName(string ecmFileName)
        {
            /*Se busca las 2 __ que identifican el inicio de BA*/
            int index = ecmFileName.IndexOf("__");
            // The result starts at the first double underscore and keeps it, so Invoice_42__a.pdf
            // yields __a.pdf; without one, IndexOf returns -1 and Substring throws.
            string longComsumo = ecmFileName.Substring(index);
            return longComsumo; 
        }
    }
}
