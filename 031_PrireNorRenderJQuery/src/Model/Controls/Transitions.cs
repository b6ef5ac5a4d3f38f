/*
 * Serializable data holder for one transition choice: a numeric id, the text to show and whether
 * it is the default. The constructor with arguments sets all three through the properties; the
 * empty one leaves them at their type defaults so a serializer can create the object.
 */
using System;

namespace PrireNor.Render.JQuery.Model.Controls
{
    [Serializable]
    public class Transitions
    {
        private int _id;
        private string _displayName;
        private bool _isDefault;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        
        public bool IsDefault 
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        public Transitions() { }

        public Transitions(int id, string displayName, bool isDefault)
        {
            this.Id = id;
            this.DisplayName = displayName;
            this.IsDefault = isDefault;
        }
    }
}
