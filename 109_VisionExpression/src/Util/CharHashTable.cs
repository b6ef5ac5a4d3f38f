/*
 * Stores values under character sequences as a trie. Each level is a 256-slot array indexed
 * directly by character code, and each CharNode owns the next level as its own CharHashTable.
 * Adding a sequence walks or creates one node per character and attaches the value only to the
 * last node. Intermediate nodes hold null until some shorter sequence ends there.
 * OperatorTokenHashTable builds on this layout and reads the Array levels directly.
 */
using System;

namespace Vision.Expression.Util
{
    public class CharHashTable
    {
        /// <summary>
        /// Indexed by the character code itself, so only codes below 256 have a slot.
        /// </summary>
        protected CharNode[] array = new CharNode[256];
        /// <summary>
        /// An existing node is left untouched, so the first value added for a character wins.
        /// </summary>
        public void Add(char c, object oValue)
        {
            CharNode node = array[c];
            if (node == null)
            {
                array[c] = new CharNode(c, oValue);
            }
        }

        public void Add(string sValue, object oValue)
        {
            Add(sValue.ToCharArray(), oValue);
        }

        /// <summary>
        /// Adding "&lt;" and then "&lt;=" keeps "&lt;" with its value and gives it a child "="
        /// holding the second value. Adding "&lt;=" first creates "&lt;" with a null value, which a
        /// later "&lt;" fills in.
        /// </summary>
        public void Add(char[] charArray, object oValue)
        {
            CharNode[] _array = array;
            for (int i = 0; i < charArray.Length; i++)
            {
                char c = charArray[i];
                CharNode node = _array[c];
                if (node == null)
                {
                    object value = i == charArray.Length - 1? oValue : null;

                    node = new CharNode(c, value);
                    _array[c] =  node;
                }
                else
                {
                    // An existing final node has its value replaced, so re-adding the same
                    // sequence keeps the last value given.
                    if (i == charArray.Length - 1)
                    {
                        node.Value = oValue;
                    }
                }
                _array = node.HashTable.Array;
            }
        }

        /// <summary>
        /// Checks the first level only, not whole sequences.
        /// </summary>
        public bool Contains(int c)
        {
            return array[c] != null;
        }

        /// <summary>
        /// Returns the CharNode stored for the character, not its Value.
        /// </summary>
        public object this[char c]
        {
            get
            {
                return array[c];
            }
        }
        public CharNode[] Array
        {
            get
            {
                return array;
            }
        }
        public class CharNode
        {
            char c;
            object oValue;
            CharHashTable hashTable;
            public CharNode(char c, object oValue)
            {
                this.c = c;
                this.oValue = oValue;
                this.hashTable = new CharHashTable();
            }
            public char Key
            {
                get
                {
                    return c;
                }
                set
                {
                    c = value;
                }
            }
            public object Value
            {
                get
                {
                    return oValue;
                }
                set
                {
                    oValue = value;
                }
            }
            public CharHashTable HashTable
            {
                get
                {
                    return hashTable;
                }
                set
                {
                    hashTable = value;
                }
            }
        }
    }
}
