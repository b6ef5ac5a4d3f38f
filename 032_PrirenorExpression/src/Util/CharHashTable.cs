/*
 * Stores character sequences as a trie: each level is an array indexed directly by the char code,
 * and each filled slot holds a node with a value and its own child table for the next character.
 * Characters whose code is past the array length throw IndexOutOfRangeException when used as an
 * index.
 */
using System;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Util
{
    /// <summary>
    /// CharHashTable that implements a simple Hashtable with slots
    /// only for the first 256 characters.
    /// </summary>
    public class CharHashTable
    {
        /// <summary>
        /// A null slot means no stored sequence continues with that character at this level.
        /// </summary>
        protected CharNode[] array = new CharNode[256];

        public class CharNode
        {
            public CharNode(char c, object oValue)
            {
                this.c = c;
                this.oValue = oValue;
                // Every node creates its own child table at once, so each node brings a full-size
                // empty array for the next level.
                this.hashTable = new CharHashTable();
            }

            private char c;

            public char Key
            {
                get { return c; }
                set { c = value; }
            }

            private object oValue;

            public object Value
            {
                get { return oValue; }
                set { oValue = value; }
            }

            private CharHashTable hashTable;

            public CharHashTable HashTable
            {
                get { return hashTable; }
                set { hashTable = value; }
            }
        }

        public void Add(char c, object oValue)
        {
            // Leaves an existing node and its value untouched, unlike the char[] overload, which
            // overwrites the value on the final node.
            if (array[c] == null)
            {
                array[c] = new CharNode(c, oValue);
            }
        }

        public void Add(string sValue, object oValue)
        {
            Add(sValue.ToCharArray(), oValue);
        }

        /// <summary>
        /// Walks or creates one node per character, descending into each node's child table; only
        /// the last character's node gets oValue and new intermediate nodes get null, e.g. adding
        /// "&lt;=" after "&lt;" keeps '&lt;' with its value and places the new value under '&lt;'
        /// then '='. An empty array adds nothing.
        /// </summary>
        public void Add(char[] charArray, object oValue)
        {
            CharNode[] nodeArray = array;
            for (int i = 0; i < charArray.Length; i++)
            {
                char key = charArray[i];

                CharNode node = nodeArray[key];
                if (node == null)
                {
                    node = new CharNode(key, i == charArray.Length - 1 ? oValue : null);
                    nodeArray[key] = node;
                }
                else if (i == charArray.Length - 1)
                {
                    node.Value = oValue;
                }

                nodeArray = node.HashTable.Array;
            }
        }

        public Boolean Contains(int c)
        {
            return array[c] != null;
        }

        /// <summary>
        /// Returns the CharNode itself, or null, and not the stored value.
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
            get { return array; }
        }
    }
}
