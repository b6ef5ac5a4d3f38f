/*
 * Stores values under strings in a trie. Each level is an array of 256 CharNode slots indexed
 * directly by character code, and each node carries a value and its own child table for the next
 * character. Characters at or above 256 fall outside the array.
 */
namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Util
{
	public class CharHashTable
	{
		protected CharNode[] array = new CharNode[256];
		public void Add(char c, object oValue)
		{
			// Only fills an empty slot; an existing node keeps its value.
			if (array[c] == null)
			{
				array[c] = new CharNode(c, oValue);
			}
		}
		public void Add(string sValue, object oValue)
		{
			Add(sValue.ToCharArray(), oValue);
		}
		public void Add(char[] charArray, object oValue)
		{
			CharNode[] node = array;
			for (int i = 0; i < charArray.Length; i++)
			{
				char c = charArray[i];
				CharNode cNode = node[c];
				if (cNode == null)
				{
					// Nodes created along the way get a null value, so a prefix stored only as
					// part of a longer key has no value. The last node gets oValue, replacing any
					// value already there.
					object oUsedValue = i == charArray.Length - 1 ? oValue : null;
					cNode = new CharNode(c, oUsedValue);
					node[c] = cNode;
				}
				else if (i == charArray.Length - 1)
				{
					cNode.Value = oValue;
				}
				node = cNode.HashTable.Array;
			}
		}
		public bool Contains(int c)
		{
			return array[c] != null;
		}
		/// <summary>
		/// Returns the CharNode itself, not its stored value.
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
			private char c;
			private object oValue;
			private CharHashTable hashTable;
			public CharNode(char c, object oValue)
			{
				this.c = c;
				this.oValue = oValue;
				// Every node allocates its child table of 256 slots immediately.
				hashTable = new CharHashTable();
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
