/*
 * Carries the parameters of a letter request: the ids of the case, work item, scope, workflow
 * class, entity, key, attribute and letter template, the attribute xpath, the file name and two
 * flags. They are filled from the query string and from the case's process.
 */
namespace PrireNor.UI.WFBiz
{
    using PrireNor.Defs;
    using PrireNor.PAL;

    /// <summary>
    /// Information needed for the letter servlet
    /// </summary>
    public class LetterRequestInfo
    {
        #region Propertys

        public IScopeable Scope { get; set; }

        public bool GenerateAlways { get; set; }

        public int IdLetter { get; set; }

        public int IdAttrib { get; set; }

        public int IdWFClass { get; set; }

        public long IdScope { get; set; }

        public int IdKey { get; set; }

        public int IdEntity { get; set; }

        public bool ScopeEnabled { get; set; }

        public string Xpath { get; set; }

        public string FileName { get; set; }

        public int IdCase { get; set; }

        public long IdWorkitem { get; set; }

        #endregion
    }
}
