/*
 * Maps integer keys to objects in one of two modes. With bOneElementPerBucket, the key itself is
 * the array index, giving one slot per key. Otherwise the bucket is the key modulo arraySize, and
 * each bucket holds a PerformanceList chain of key/value nodes that is searched linearly. exists
 * is get != null, so a stored null value reads as absent.
 */
namespace PrireNor.PAL.ExpressionEvaluator.Util
{
	/*
	* Esta clase es una tabla hash especializada para de acceso eficiente
	*
	*/
	
	using System;
	public class PerformanceHashArray
	{
		/// <summary>
		/// Defaults to 100 buckets in chained mode, since bOneElementPerBucket stays false.
		/// </summary>
		public PerformanceHashArray()
		{
			arraySize = 100;
			array = new Object[arraySize];
		}
		
		public PerformanceHashArray(int arraySize)
		{
			this.arraySize = arraySize;
			this.array = new Object[arraySize];
		}
		
		public PerformanceHashArray(int arraySize, bool bOneElementPerBucket)
		{
			this.bOneElementPerBucket = bOneElementPerBucket;
			this.arraySize = arraySize;
			this.array = new Object[arraySize];
		}
		
		/// <summary>
		/// Stores the key, boxed, as its own value, so exists is true even for key 0.
		/// </summary>
		public void  add(int iKey)
		{
			add(iKey, iKey);
		}
		
		public void  add(int iKey, Object oValue)
		{
			// In direct mode the key is the index: it must lie in 0..arraySize-1 or
			// IndexOutOfRangeException is thrown, and adding an existing key replaces its value.
			if (bOneElementPerBucket)
			{
				array[iKey] = oValue;
			}
			else
			{
				// Chained mode appends duplicates instead, and get returns the first match, so the
				// earliest value for a key wins. A negative key gives a negative remainder and
				// therefore an out-of-range index.
				int hashCode = buildHashCode(iKey);
				PerformanceList list = (PerformanceList) array[hashCode];
				if (list == null)
				{
					list = new PerformanceList();
				}
				list.add(iKey, oValue);
				// Writing the list back matters only for a newly created list; an existing one is
				// already the same reference.
				array[hashCode] = list;
			}
		}
		
		public bool exists(int iKey)
		{
			return (get(iKey) != null);
		}
		
		public Object get(int iKey)
		{
			if (bOneElementPerBucket)
			{
				return array[iKey];
			}
			else
			{
				int hashCode = buildHashCode(iKey);
				PerformanceList list = (PerformanceList) array[hashCode];
				if (list == null)
				{
					return null;
				}
				return list.get(iKey);
			}
		}
		
		protected int buildHashCode(int iValue)
		{
			return iValue % arraySize;
		}
		
		protected int arraySize;
		protected System.Object[] array;
		protected bool bOneElementPerBucket;
        /// <summary>
        /// Singly linked list appended at the end; size counts the nodes and decides whether a new
        /// node becomes both root and end.
        /// </summary>
        public class PerformanceList
        {
            private PerformanceListNode root;
            private PerformanceListNode end;
            private int size;

            public void add(int iKey, Object oValue)
            {
                PerformanceListNode node = new PerformanceListNode(iKey, oValue);
                if (size == 0)
                {
                    root = end = node;
                }
                else
                {
                    end.setNext(node);
                    end = node;
                }
                size++;
            }
            public bool contains(int iKey)
            {
                for (PerformanceListNode node = root; node != null; node = node.getNext())
                {
                    if (node.getKey() == iKey)
                    {
                        return true;
                    }
                }
                return false;
            }
            public Object get(int iKey)
            {
                for (PerformanceListNode node = root; node != null; node = node.getNext())
                {
                    if (node.getKey() == iKey)
                    {
                        return node.getValue();
                    }
                }
                return null;
            }

            public class PerformanceListNode
            {
                private int iKey;
                private Object oValue;
                private PerformanceListNode next;

                public PerformanceListNode(int iKey, Object oValue)
                {
                    this.iKey = iKey;
                    this.oValue = oValue;
                    this.next = null;
                }

                public int getKey()
                {
                    return iKey;
                }

                public void setKey(int value)
                {
                    this.iKey = value;
                }

                public Object getValue()
                {
                    return oValue;
                }

                public void setValue(Object value)
                {
                    this.oValue = value;
                }

                public PerformanceListNode getNext()
                {
                    return next;
                }

                public void setNext(PerformanceListNode value)
                {
                    this.next = value;
                }
            }
        }
    }
}
