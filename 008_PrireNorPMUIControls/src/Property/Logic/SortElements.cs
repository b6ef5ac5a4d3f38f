/*
 * Orders BPMN graphical elements in two ways: by position on the canvas, or by following sequence
 * flows from start nodes. The position ordering copies the input, bubble-sorts the copy on Y, and
 * then walks it in rows of equal Y, gathering each row's members for an X sort. The path ordering
 * builds an adjacency matrix over the valid elements from every SequenceFlow in the full list. It
 * finds the flow nodes that no flow targets and walks the matrix depth-first from each one,
 * clearing edges as it goes, so later start nodes do not reuse edges already followed. Valid
 * elements that are never reached are appended at the end in their input order.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Property.Logic
{
    public class SortElements
    {
        #region Sort Elements by Position

        /// <summary>
        /// Returns null for a null list; otherwise it returns workArea, a new list holding the
        /// input's elements ordered by Y, so the caller's list keeps its order.
        /// </summary>
        public List<GraphicalElementBase> SortElementsByPosition(List<GraphicalElementBase> list)
        {
            if (list != null)
            {
                // The copy is needed because SortByYPosition swaps elements in place on the list
                // it receives.
                List<GraphicalElementBase> workArea = new List<GraphicalElementBase>();
                foreach (GraphicalElementBase element in list)
                {
                    workArea.Add(element);
                }

                // Organize elements positions on Y axis using bubble algorithm sortting
                workArea = SortByYPosition(workArea);
                List<GraphicalElementBase> auxArea = new List<GraphicalElementBase>();
                float position = float.NaN;

                // Organize elements positions on X axis using bubble algorithm sortting
                List<GraphicalElementBase> auxList = new List<GraphicalElementBase>();

                foreach (GraphicalElementBase item in workArea)
                {
                    // A new Y value starts a new row; position starts as NaN, so the first shape
                    // always starts a row.
                    if (item.GraphicalProperties.Y != position)
                    {
                        // Just if the list is not empty do the sorting action
                        if (auxList.Count != 0)
                        {
                            // auxList is copied before sorting because it is cleared next and then
                            // replaced by the sorted copy.
                            List<GraphicalElementBase> auxiliary = new List<GraphicalElementBase>();

                            foreach (GraphicalElementBase element in auxList)
                            {
                                auxiliary.Add(element);
                            }

                            auxList.Clear();
                            auxList = SortByXPosition(auxiliary);
                            auxArea.Remove(auxList[0]);

                            foreach (GraphicalElementBase element in auxList)
                            {
                                auxArea.Add(element);
                            }

                            auxList.Clear();
                        }

                        // The first element of each row goes to auxArea at once, and position
                        // keeps that row's Y, so later elements with the same Y fall into the else
                        // branch.
                        auxArea.Add(item);
                        position = item.GraphicalProperties.Y;
                    }
                    else
                    {
                        if (auxList.Count == 0)
                        {
                            // The row's first member was already added to auxArea, so it seeds
                            // auxList here. With Y values 10, 10, 20, the second shape makes
                            // auxList hold both Y=10 shapes, and the third shape starts a new row
                            // and triggers their X sort.
                            auxList.Add(auxArea[auxArea.Count - 1]);
                        }

                        auxList.Add(item);
                    }
                }

                return workArea;
            }
            return null;
        }

        #endregion

        #region Sort elements by path
        /// <summary>
        /// Sorts by path the elements.
        /// </summary>
        /// <param name="allElements">All the elements.</param>
        /// <param name="validElements">The elements to sort.</param>
        /// <returns></returns>
        /// <remarks>
        /// This method should be in the model assembly
        /// </remarks>
        public List<GraphicalElementBase> SortElementsByPath(List<GraphicalElementBase> allElements, List<GraphicalElementBase> validElements)
        {
            // The matrix is built only when both lists are non-null; its row and column indices
            // are positions in validElements.
            int[,] graph = (allElements != null && validElements != null) ? FillGraph(allElements, validElements) : null;
            List<GraphicalElementBase> sortedSequence = new List<GraphicalElementBase>();

            if (allElements != null && validElements != null)
            {
                // Search elements with out an entry
                List<GraphicalElementBase> elementsWithOutEntry = ElementsWithOutEntry(allElements);
                List<GraphicalElementBase> sequenceFlow = GetSequenceFlow(allElements);

                // Start nodes are visited in allElements order, and the matrix is shared, so edges
                // already cleared by an earlier start are not followed again.
                foreach (GraphicalElementBase element in elementsWithOutEntry)
                {
                    // Connecting objects, groups and text annotations are never used as starting
                    // points for the walk.
                    if (element as IConnectingObject == null
                        && element as Group == null
                        && element as TextAnnotation == null)
                    {
                        if (!sortedSequence.Contains(element))
                        {
                            sortedSequence.Add(element);
                        }

                        // The start element is added before its index is looked up, so it appears
                        // in the result even when GetPosition finds no match; in that case its
                        // paths are not walked.
                        int position = GetPosition(validElements, element);

                        if (position >= 0)
                        {
                            ResolveMatrix(graph, position, 0, ref sortedSequence, validElements.Count, validElements);
                        }
                    }
                }

                // Add Elements that doesn't have a path
                foreach (GraphicalElementBase item in validElements)
                {
                    if (!sortedSequence.Contains(item))
                    {
                        sortedSequence.Add(item);
                    }
                }

                return sortedSequence;
            }
            return null;

        }
        #endregion

        #region Private Methods

        #region Sort elements

        /// <summary>
        /// In-place bubble sort on Y: pass i moves the smallest remaining Y from the end down to
        /// index i-1. Swapping only on a strictly smaller Y keeps equal-Y elements in their input
        /// order, and lists of zero or one element pass through unchanged.
        /// </summary>
        private List<GraphicalElementBase> SortByYPosition(List<GraphicalElementBase> list)
        {
            int n = list.Count;
            GraphicalElementBase aux;

            for (int i = 1; i < n; i++)
            {
                for (int j = n - 1; j >= i; j--)
                {
                    if (list[j].GraphicalProperties.Y < list[j - 1].GraphicalProperties.Y)
                    {
                        aux = list[j];
                        list[j] = list[j - 1];
                        list[j - 1] = aux;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Same in-place bubble sort on X; elements with equal X keep their relative order.
        /// </summary>
        private List<GraphicalElementBase> SortByXPosition(List<GraphicalElementBase> list)
        {
            int n = list.Count;
            GraphicalElementBase aux;

            for (int i = 1; i < n; i++)
            {
                for (int j = n - 1; j >= i; j--)
                {
                    if (list[j].GraphicalProperties.X < list[j - 1].GraphicalProperties.X)
                    {
                        aux = list[j];
                        list[j] = list[j - 1];
                        list[j - 1] = aux;
                    }
                }
            }

            return list;
        }
        #endregion

        #region Other methods

        /// <summary>
        /// Returns the FlowNode elements of list that are not the target of any sequence flow, in
        /// list order, or null for a null list. The input is copied so removals do not touch the
        /// caller's list.
        /// </summary>
        private List<GraphicalElementBase> ElementsWithOutEntry(List<GraphicalElementBase> list)
        {
            if (list != null)
            {
                List<GraphicalElementBase> elements = new List<GraphicalElementBase>();

                foreach (GraphicalElementBase element in list)
                {
                    elements.Add(element);
                }

                List<GraphicalElementBase> sequenceList = GetSequenceFlow(list);

                foreach (GraphicalElementBase element in sequenceList)
                {
                    SequenceFlow seq = (SequenceFlow)element;

                    // A flow is removed together with its target only while that target is still
                    // present. A later flow to the same target stays in elements, and only the
                    // FlowNode filter below decides whether it is kept.
                    if (elements.Contains(seq.Target))
                    {
                        elements.Remove(seq.Target);
                        // Remove the sequence element
                        elements.Remove(seq);
                    }
                }

                List<GraphicalElementBase> result = new List<GraphicalElementBase>();

                foreach (GraphicalElementBase element in elements)
                {
                    if (element as FlowNode != null)
                    {
                        result.Add(element);
                    }
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Search in a list of elements the sequence flows
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        private List<GraphicalElementBase> GetSequenceFlow(List<GraphicalElementBase> list)
        {
            List<GraphicalElementBase> sequenceList = new List<GraphicalElementBase>();

            if (list != null)
            {
                foreach (GraphicalElementBase element in list)
                {
                    if (element as SequenceFlow != null)
                    {
                        sequenceList.Add(element);
                    }
                }
                return sequenceList;
            }

            return null;
        }

        /// <summary>
        /// Search the targets of the element source in the sequence flow list
        /// and return them in a target list
        /// </summary>
        /// <param name="sequenceList">The sequence list.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        private List<GraphicalElementBase> GetTargets(List<GraphicalElementBase> sequenceList, GraphicalElementBase source)
        {
            List<GraphicalElementBase> targetsList = new List<GraphicalElementBase>();

            foreach (GraphicalElementBase element in sequenceList)
            {
                // Sources are matched with ==, while FillGraph maps targets to indices by Id
                // string. Duplicate targets are skipped, so each target appears once per source.
                if (element as SequenceFlow != null && ((SequenceFlow)element).Source == source)
                {
                    if (!targetsList.Contains(((SequenceFlow)element).Target))
                    {
                        targetsList.Add(((SequenceFlow)element).Target);
                    }
                }
            }

            return targetsList;
        }

        /// <summary>
        /// Builds an n×n matrix of 0s and 1s, with n = validElements.Count: graph[i, j] is 1 when a
        /// sequence flow runs from validElements[i] to validElements[j]. Targets outside
        /// validElements are dropped. For valid elements [A, B, C] with flows A→B and B→C,
        /// graph[0,1] and graph[1,2] are 1 and every other cell is 0.
        /// </summary>
        private int[,] FillGraph(List<GraphicalElementBase> allElements, List<GraphicalElementBase> validElements)
        {
            int[,] graph = new int[validElements.Count, validElements.Count];
            List<GraphicalElementBase> SequenceList = GetSequenceFlow(allElements);

            for (int i = 0; i < validElements.Count; i++)
            {
                List<GraphicalElementBase> targetList = GetTargets(SequenceList, validElements[i]);

                foreach (GraphicalElementBase target in targetList)
                {
                    int j = GetPosition(validElements, target);
                    if (j != - 1)
                    {
                        graph[i, j] = 1;
                    }
                    
                }
            }

            return graph;
        }

        /// <summary>
        /// Linear search that matches when the string forms of the Ids compare to 0. It returns the
        /// first matching index, or -1 when element is null or no Id matches.
        /// </summary>
        private int GetPosition(List<GraphicalElementBase> list, GraphicalElementBase element)
        {
            if (element != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Id.ToString().CompareTo(element.Id.ToString()) == 0)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Depth-first walk: it scans rows posX to size-1, each from column posY, and sets every
        /// edge it finds to 0 before recursing, so a cycle cannot recurse forever and no edge is
        /// followed twice. The recursive call passes size j + 1, so it scans only row j. For valid
        /// elements [S, A, B] with edges S→A and A→B, starting at row 0 adds A, recurses into row
        /// 1, adds B, then finds no edges in row 2.
        /// </summary>
        private void ResolveMatrix(int[,] graph, int posX, int posY, ref List<GraphicalElementBase> elements, int size, List<GraphicalElementBase> validElements)
        {

            // At the top level size is validElements.Count, so after the start row every later row
            // is also scanned and its remaining edges are followed.
            for (int i = posX; i < size; i++)
            {
                for (int j = posY; j < validElements.Count; j++)
                {
                    if (graph[i, j] == 1)
                    {
                        graph[i, j] = 0;

                        if (!elements.Contains(validElements[j]))
                        {
                            elements.Add(validElements[j]);
                        }

                        ResolveMatrix(graph, j, 0, ref elements, j + 1, validElements);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
