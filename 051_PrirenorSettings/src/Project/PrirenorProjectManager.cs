/*
 * Looks up projects by name in a single XML file kept in a given folder. Every Find reloads the
 * file into a ProjectCollection before searching it.
 */
using System;
using System.IO;
using System.Linq;

namespace Prirenor.Settings.Project
{
    public class PrirenorProjectManager
    {
        #region Fields
        /// <summary>
        /// Static, so all instances share one lock, even those reading different folders.
        /// </summary>
        private static readonly object IndexLock = new object();
        private ProjectCollection _prireNorProjects = null;
        private string _xmlPath = null;
        private const string FileName = "PrireNorProjects.xml";
        #endregion

        #region Constructors
        public PrirenorProjectManager(string xmlPath)
        {
            // Expects a folder without a trailing separator: "C:\Data" gives
            // "C:\Data\PrireNorProjects.xml".
            this._xmlPath = xmlPath + "\\" + FileName;
        }
        #endregion

        #region Methods

        #region Load From File
        /// <summary>
        /// Load information from file 
        /// </summary>
        /// <returns>True if the projects were loaded</returns>
        public bool LoadFromFile(out String message)
        {
            lock (IndexLock)
            {
                message = string.Empty;
                bool result = false;
                //Validate if the file exits
                if (File.Exists(_xmlPath))
                {
                    Exception exception;
                    // If loading fails, the out parameter leaves the field null.
                    result = ProjectCollection.LoadFromFile(_xmlPath, out this._prireNorProjects, out exception);
                    if (!result)
                    {
                        message = exception.Message;
                    }
                }
                else
                {
                    // A missing file counts as a successful load with no projects, so Find returns
                    // null instead of throwing.
                    _prireNorProjects = new ProjectCollection();
                    result = true;
                }

                return result;
            }
        }

        #endregion

        public Project Find(string nameToFind)
        {
            String message;
            if (!LoadFromFile(out message))
            {
                // A failed load becomes an exception carrying the load error's message.
                throw new InvalidOperationException(message);
            }
            // Returns the first match or null; the comparison ignores case, so "alpha" matches
            // "ALPHA".
            return _prireNorProjects.Project.Find(delegate (Project project)
            {
                int compare = String.Compare(project.Name, nameToFind, StringComparison.OrdinalIgnoreCase);
                return compare == 0;
            });
        }

        #endregion
    }
}
