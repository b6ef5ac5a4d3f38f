/*
 * Pairs a color with a count and orders instances by count alone.
 */
using System;

namespace PrireNor.Web.Services.Rest.InboxHandler.Model
{
    public class CaseStateCount : IComparable<CaseStateCount>
    {
        private string _color;
        private int _count;

        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
            }
        }

        /// <summary>
        /// Color is ignored, so a count of 3 against a count of 5 gives -1 whatever the colors. Any
        /// instance sorts after null, so an ascending sort puts null entries first and then the
        /// lowest counts.
        /// </summary>
        public int CompareTo(CaseStateCount other)
        {
            if (other == null)
            {
                return 1;
            }

            if (_count > other._count)
                return 1;
            else if (_count < other._count)
                return -1;
            else
                return 0;
        }
    }
}
