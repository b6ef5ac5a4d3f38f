/*
 * A lockable priority queue built as an unbalanced binary search tree, where smaller compare
 * results come out first. References to the leftmost (minimum) and rightmost (maximum) nodes are
 * cached, so inserting a new minimum or maximum skips the tree walk. Dequeue always removes the
 * cached minimum and then walks from the root to find the next leftmost node. Enqueue, Dequeue and
 * TryDequeue lock on the instance; enumeration works on a list copied in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Priority queue
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PriorityQueue<T> : IEnumerable<T>
    {
        Func<T, T, int> compare;
        PQNode root;

        int count;

        /// <summary>
        /// Cached leftmost node; Dequeue reads and removes it, and Remove finds it again
        /// afterwards.
        /// </summary>
        private PQNode minnode;
        /// <summary>
        /// Cached rightmost node; it changes only when a new maximum is inserted or the queue
        /// becomes empty, which is enough because Dequeue removes only the minimum.
        /// </summary>
        private PQNode maxnode;

        /// <summary>
        /// Item count
        /// </summary>
        public int Count { get { return this.count; } }


        public PriorityQueue(Func<T, T, int> priorityComparer)
        {
            compare = priorityComparer;
        }

        private PQNode FindMinNode()
        {
            if(root == null)
            {
                throw new Exception("There are no items in the queue");
            }

            var node = root;
            while(node.left != null)
            {
                node = node.left;
            }
            if(node == root)
            {
                return root;
            }
            return node;
        }

        void Insert(T newValue)
        {

            if(root == null)
            {
                //First node in the list
                root = new PQNode{ value = newValue};
                minnode = maxnode = root;
                ++count;
                return;
            }

            // A value equal to the current minimum also goes to its left, so equal items at the
            // front come out newest first. Example: enqueue A(5) then B(5), and B is dequeued
            // before A.
            if(compare(newValue, minnode.value) != 1)
            {
                //new mininum value (maxnode is root)
                minnode.left = new PQNode{ value = newValue, parent = minnode};
                minnode = minnode.left;
                ++count;
                return;
            }

            if(compare(newValue, maxnode.value) == 1)
            {
                //new maximum value (minnode is root)
                maxnode.right = new PQNode{ value = newValue, parent = maxnode};
                maxnode = maxnode.right;
                ++count;
                return;
            }

            // General case, for a value between the minimum and the maximum: walk down, going left
            // on less than or equal and right on greater, until a free child slot is found.
            // Example: tree 5 with 3 on the left and 9 on the right; inserting 4 goes left of 5,
            // then right of 3.
            var nodeEvaluation = root;
            var codedInserted = false;
            var currentComparisson = -1;

            do
            {
                currentComparisson = compare(newValue, nodeEvaluation.value);
                if(currentComparisson <= 0) //Same priority is encued
                {
                    //We will evaluate left
                    if (nodeEvaluation.left == null)
                    {
                        nodeEvaluation.left = new PQNode{ value = newValue, parent = nodeEvaluation };
                        codedInserted = true;
                        continue;
                    }

                    nodeEvaluation = nodeEvaluation.left;
                    continue;
                }

                //Right
                if(nodeEvaluation.right == null)
                {
                    nodeEvaluation.right = new PQNode{ value = newValue, parent = nodeEvaluation };
                    codedInserted = true;
                    continue;
                }

                nodeEvaluation = nodeEvaluation.right;
                continue;

            } while (!codedInserted);

            ++count;
        }


        /// <summary>
        /// Used only with the minimum node, which has no left child, so its right subtree takes its
        /// place under its parent.
        /// </summary>
        void Remove(PQNode node)
        {
            if(node.parent != null)
            {

                if(node.parent.left == node)
                {
                    if(node.right != null)
                    {
                        node.right.parent = node.parent;
                    }
                    node.parent.left = node.right;
                }
                else
                {
                    if(node.right != null)
                    {
                        node.right.parent = node.parent;
                    }
                    node.parent.right = node.right;
                }
                
                node.parent = null;
            }
            else if(node.right != null)
            {
                //No parent?
                //Right is the new root
                root = node.right;
                root.parent = null;
                minnode = root;
            }
            else
            {
                //Queue is empty
                root = null;
                minnode = maxnode = null;
            }

            if (root != null)
            {
                // Walks left from the root to find the next minimum. Example: removing 3 from 5
                // with 3 on the left and 4 under 3's right makes 4 the left child of 5 and the new
                // minimum.
                minnode = FindMinNode();
            }

            --count;
        }

        /// <summary>
        /// Add item to the queue
        /// </summary>
        /// <param name="newValue"></param>
        public void Enqueue(T newValue)
        {
            // Locks on the instance, the same lock that Dequeue and TryDequeue use.
            lock(this)
            {
                this.Insert(newValue);
            }
        }

        /// <summary>
        /// Dequeues a value
        /// </summary>
        /// <returns>Item</returns>
        public T Dequeue()
        {
            T outputValue;
            lock(this)
            {
                // Needs a non-empty queue, because minnode is null when empty; TryDequeue checks
                // the count first.
                outputValue = minnode.value;
                Remove(minnode);
            }
            return outputValue;
        }

        /// <summary>
        /// Dequeues a value without throwing an exception if the queue is empty.
        /// </summary>
        /// <param name="output"></param>
        /// <returns>True if the dequeueing was susccessful</returns>
        public bool TryDequeue(out T output)
        {
            var result = false;
            lock(this)
            {
                if(this.count > 0)
                {
                    // The lock is re-entrant, so calling Dequeue while holding it is allowed.
                    output = this.Dequeue();
                    result = true;
                }
                else
                {
                    output = default(T);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// An in-order walk (left, node, right) adds values in ascending priority.
        /// </summary>
        void EvaluateNode(List<T> targetList, PQNode node)
        {
            if(node.left != null)
            {
                EvaluateNode(targetList, node.left);
            }

            targetList.Add(node.value);

            if(node.right != null)
            {
                EvaluateNode(targetList, node.right);
            }
        }

        /// <summary>
        /// Convert to list
        /// </summary>
        /// <returns>List in ascendent proiority sequence</returns>
        public List<T> ToList()
        {
            var newList = new List<T>(this.count);
            if(this.root != null)
            {
                EvaluateNode(newList, this.root);
            }
            return newList;
        }

        /// <summary>
        /// Return enumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a list copied at call time, so later Enqueue or Dequeue calls do not
            // change an enumeration already in progress.
            return ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ToList().GetEnumerator();
        }

        class PQNode
        {
            internal T value;

            internal PQNode parent;
            internal PQNode left;
            internal PQNode right;
        }
    }
}
