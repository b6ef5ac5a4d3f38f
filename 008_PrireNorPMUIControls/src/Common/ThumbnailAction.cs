/*
 * Describes a named command (image, tooltip text, enabled flag and free Tag) that a thumbnail
 * shows as a button, plus the event data that carries that command to click handlers. The
 * constructor requires a name because the thumbnail keys its buttons by Name.
 */
using System;
using System.Drawing;

namespace PrireNor.PM.UI.Controls.Common
{
    public class ThumbnailActionEventArgs : EventArgs
    {
        public ThumbnailActionEventArgs()
        {

        }

        public ThumbnailActionEventArgs(ThumbnailAction action)
        {
            this.Action = action;
        }

        public ThumbnailAction Action
        {
            get;
            set;
        }
    }

    public class ThumbnailAction
    {
        public ThumbnailAction(string name, Image image)
            : this(name, image, String.Empty)
        {
        }

        public ThumbnailAction(string name, Image image, string description)
        {
            // Only the name is validated; a null image or description is accepted. IsEnabled
            // starts true, so a newly added action is laid out and shown on hover.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The ThumbnailAction name can't be null or empty.", "name");
            }

            this.Name = name;
            this.Image = image;
            this.Description = description;
            this.IsEnabled = true;
        }

        public string Description
        {
            get;
            set;
        }

        public Image Image
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public object Tag
        {
            get;
            set;
        }
    }
}
