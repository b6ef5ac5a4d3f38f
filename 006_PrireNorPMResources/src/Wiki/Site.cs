using System;

namespace PrireNor.PM.Resources.Wiki
{
    /// <summary>
    /// Stand-in for the MediaWiki client the wiki documentation publishes through (a wiki site it logs in to,
    /// and its pages). The client is not in the tree and no registry serves it, so connecting to a site
    /// always fails: publishing to a wiki reports the error and writes nothing.
    /// </summary>
    public class Site
    {
        public Site(string site, string userName, string userPass, string cacheFolder)
        {
            throw new NotSupportedException("No MediaWiki client is available to publish to " + site + ".");
        }
    }

    /// <summary>
    /// A page of a wiki site (see Site): its title and wiki text.
    /// </summary>
    public class Page
    {
        public string text;

        public Page(Site site, string title)
        {
            Site = site;
            Title = title;
        }

        public Site Site { get; private set; }

        public string Title { get; private set; }

        public void Load()
        {
            throw new NotSupportedException("No MediaWiki client is available.");
        }

        public void Save()
        {
            throw new NotSupportedException("No MediaWiki client is available.");
        }

        public void UploadImage(string filePathName, string description, string license, string copyStatus, string source)
        {
            throw new NotSupportedException("No MediaWiki client is available.");
        }
    }
}
