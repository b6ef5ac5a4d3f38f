/*
 * Holds the text produced for a message field together with its mail attachments. Attachments is
 * created on first read, so reading it never returns null, even after null has been assigned.
 */
using System.Collections.ObjectModel;
using System.Net.Mail;

namespace PrireNor.Rules.Templates.Utils
{
    internal class MessageFieldResult
    {
        private Collection<Attachment> _attachments;

        public string TextResult { get; set; }

        public Collection<Attachment> Attachments 
        { 
            get 
            {
                if (_attachments == null)
                {
                    _attachments = new Collection<Attachment>();
                }

                return _attachments;
            }
            set
            {
                _attachments = value; 
            }
        }
    }
}
