/*
 * Collects the state of one mapping between a source and a destination TableNode. It holds the
 * links added, the right node of each link in a parallel list at the same index, the subset of
 * those right nodes flagged as parents, the function nodes, and a set of boolean result flags. The
 * array properties return new arrays from ToArray, so adding to or replacing entries in them
 * leaves the internal lists unchanged. Only AddLink, RemoveLinkAt, ClearLinks and AddFunction
 * change those lists. FileFieldsOK and ConcatLinksCorrect start true and the other flags start
 * false.
 */
using System.Collections.Generic;

namespace PrireNor.PL.Entities.Util.Mapping
{
	public class MapData
	{
        private List<TableNode> _linkedRightNodes = new List<TableNode>();
        private List<TableNode> _linkedParentRightNodes = new List<TableNode>();
        private List<TableNode> _functions = new List<TableNode>();
        private List<Link> _links = new List<Link>();
        private TableNode _sourceTable;
        private TableNode _destinyTable;
        private bool _fileFieldsOK = true;
        private bool _concatLinksCorrect = true;
        private bool _childToComplex;
        private bool _functionToSimple;
        private bool _multipleRootFunction;
        private bool _multipleArrivalLinks;

        public bool MultipleArrivalLinks
        {
            get { return _multipleArrivalLinks; }
            set { _multipleArrivalLinks = value; }
        }
        public bool FunctionHasMultipleRoot
        {
            get { return _multipleRootFunction; }
            set { _multipleRootFunction = value; }
        }
        public bool FunctionToSimple
        {
            get { return _functionToSimple; }
            set { _functionToSimple = value; }
        }
        public bool ConcatLinksCorrect
        {
            get { return _concatLinksCorrect; }
            set { _concatLinksCorrect = value; }
        }
        public bool FileFieldsOK
        {
            get { return _fileFieldsOK; }
            set { _fileFieldsOK = value; }
        }
        public bool ChildToComplex
        {
            get { return _childToComplex; }
            set { _childToComplex = value; }
        }
        public TableNode SourceTable
        {
            get { return _sourceTable; }
            set { _sourceTable = value; }
        }
        public TableNode DestinyTable
        {
            get { return _destinyTable; }
            set { _destinyTable = value; }
        }
        public TableNode[] Functions
        {
            get { return _functions.ToArray(); }
        }
        public Link[] Links
        {
            get { return _links.ToArray(); }
        }

        public TableNode[] LinkedRightNodes
        {
            get { return _linkedRightNodes.ToArray(); }
        }
        public TableNode[] LinkedParentRightNodes
        {
            get { return _linkedParentRightNodes.ToArray(); }
        }
        public MapData()
        {
        }

        /// <summary>
        /// Metodo para agregar links a una MapLink
        /// </summary>
        /// <param name="link">link a agregar</param>
        /// <param name="rightNodeIsParent">se indica si el nodo derecho del link es
        /// padre del  tambien nodo derecho de la tabla de mapeo</param>
 
        public void AddLink(Link link, bool rightNodeIsParent)
        {
            _links.Add(link);
            // The right node is recorded in parallel with the link. Removing or clearing links
            // also updates _linkedRightNodes and _linkedParentRightNodes.
            _linkedRightNodes.Add(link.RightNode);

            // Duplicates are kept: if several links share one right node marked as parent, that
            // node is recorded once per link.
            if(rightNodeIsParent)
                 _linkedParentRightNodes.Add(link.RightNode);
        }
        /// <summary>
        /// If index is out of range for _links, the first RemoveAt throws before any list changes;
        /// the parallel lists stay aligned only while every link goes through AddLink.
        /// </summary>
        public void RemoveLinkAt(int index)
        {
            // The right node recorded by AddLink at the same index goes with the link.
            _links.RemoveAt(index);
            // This must run before _linkedRightNodes.RemoveAt, because it reads the node at that
            // index; List.Remove drops the first equal entry, or nothing if the node was never
            // flagged as parent.
            _linkedParentRightNodes.Remove(_linkedRightNodes[index]);
            _linkedRightNodes.RemoveAt(index);
        }
        public void ClearLinks()
        {
            _links.Clear();
            _linkedRightNodes.Clear();
            _linkedParentRightNodes.Clear();
        }
        public void AddFunction(TableNode functionTable)
        {
            _functions.Add(functionTable);
        }
	}
}
