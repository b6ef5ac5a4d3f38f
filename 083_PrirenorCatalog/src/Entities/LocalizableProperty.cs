/*
 * Holds one localized text for an object, addressed by URI, with an optional override content. The
 * three-argument constructor delegates to the four-argument one and passes a null override.
 */
using System;

namespace Prirenor.Catalog.Entities
{
    public class LocalizableProperty    
    {        
        public LocalizableProperty()
        {
        }

        public LocalizableProperty(Guid objectId, string uri, string content):
            this (objectId,uri,content,null)
        {
        }

        public LocalizableProperty(Guid objectId, string uri, string content, string overrideContent)
        {
            ObjectId = objectId;
            URI = uri;
            Content = content;
            OverrideContent = overrideContent;
        }

        public Guid ObjectId { get; set; }

        public string URI { get; set; }

        public string Content { get; set; }

        public string OverrideContent { get; set; }
    }
}
