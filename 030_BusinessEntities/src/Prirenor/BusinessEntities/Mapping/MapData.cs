using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines a class that will abstract the mapping definition
    /// </summary>
    public class MapData
    {
        /// <summary>
        /// List of right nodes linked getter
        /// </summary>
        public TableNode[] LinkedRightNodes { get => _linkedRightNodes.ToArray(); }

        /// <summary>
        /// List of right nodes linked that are parents collection getter.
        /// </summary>
        public TableNode[] LinkedParentRightNodes { get => _linkedParentRightNodes.ToArray(); }

        /// <summary>
        /// List of right nodes linked
        /// </summary>
        private readonly List<TableNode> _linkedRightNodes = new List<TableNode>();

        /// <summary>
        /// List of right nodes that are parents linked.
        /// </summary>
        private readonly List<TableNode> _linkedParentRightNodes = new List<TableNode>();

        /// <summary>
        /// List of functions mapped
        /// </summary>
        private readonly List<TableNode> _functions = new List<TableNode>();

        /// <summary>
        /// List of links
        /// </summary>
        private readonly List<Link> _links = new List<Link>();

        /// <summary>
        /// Unlinked parents that have linked children. Saves a Linked Child as Key, and its unlinked parent as value.
        /// </summary>
        private readonly Dictionary<string, string> _unlinkedParentFacts = new Dictionary<string, string>();

        /// <summary>
        /// Dictionary containing the TableNode (key) whose children are mapped as choice elements.
        /// </summary>
        private readonly Dictionary<TableNode, List<string>> _choiceElementsMapped = new Dictionary<TableNode, List<string>>();

        /// <summary>
        /// List containing the Facts mapped as non valid children.
        /// </summary>
        private readonly List<string> _invalidFactChildrenMaps = new List<string>();

        /// <summary>
        /// List containing mapped elements whose parent element is a fact.
        /// </summary>
        private readonly List<string> _mappedElementsWithFactParents = new List<string>();

        /// <summary>
        /// List containing mapped facts whose parent elements are not mapped.
        /// </summary>
        private readonly List<string> _factsMappedWithoutFactAncestorsMapped = new List<string>();

        /// <summary>
        /// List containing mapped elements whose parent element is a fact, and it should be a simple field.
        /// </summary>
        private readonly List<string> _factToNonFactMapped = new List<string>();

        /// <summary>
        /// Tells if a file or image is out of place.
        /// </summary>
        private bool _fileFieldsOK = true;

        /// <summary>
        /// Whether a link between a complex and simple node is considered a concatenation
        /// </summary>
        private bool _concatLinksCorrect = true;

        /// <summary>
        /// Validates if the substring function has been selected correctly
        /// </summary>
        private bool _substringMapIsValid = true;

        /// <summary>
        /// Counter of choice elements sent to web services
        /// </summary>
        private int _choiceElementMapped;

        /// <summary>
        /// Source table (Driver table)
        /// </summary>
        private TableNode _sourceTable;

        /// <summary>
        /// Destiny table (Receiver table)
        /// </summary>
        private TableNode _destinyTable;

        /// <summary>
        /// Indicates if the map is mapping a child table to a complex table
        /// </summary>
        private bool _childToComplex;

        /// <summary>
        /// Indicates if the map is mapping a function to a simple table
        /// </summary>
        private bool _functionToSimple;

        /// <summary>
        /// Indicates if a function has multiple roots
        /// </summary>
        private bool _multipleRootFunction;

        /// <summary>
        /// Indicates if a right node has multiple arrival links
        /// </summary>
        private bool _multipleArrivalLinks;

        /// <summary>
        /// Simple constructor
        /// </summary>
        public MapData()
        {
        }

        /// <summary>
        /// Gets the choice element mapped
        /// </summary>
        public int ChoiceElementMapped => _choiceElementMapped;

        /// <summary>
        /// Gets the dictionary of choice elements mapped (string: elements mapped, TableNode: to the parent element which is a choice).
        /// </summary>
        public Dictionary<TableNode, List<string>> ChoiceElementsMapped => _choiceElementsMapped;

        /// <summary>
        /// Gets the list of facts mapped as simple elements
        /// </summary>
        public List<string> FactToNonFactMapped => _factToNonFactMapped;

        /// <summary>
        /// Gets the list of facts mapped that have children that are mapped, but are not mapped themselves.
        /// </summary>
        public List<string> FactsMappedWithoutAncestorsMapped => _factsMappedWithoutFactAncestorsMapped;

        /// <summary>
        /// Gets the list of mapped elements whose parent element is a fact.
        /// </summary>
        public List<string> MappedElementsWithFactParents => _mappedElementsWithFactParents;

        /// <summary>
        /// Gets the list of facts that have children mapped and the children are not fact valid childs.
        /// </summary>
        public List<string> InvalidFactChildrenMaps => _invalidFactChildrenMaps;

        /// <summary>
        /// Gets the unlinked parents that have a child that its mapped. 
        /// Returns a dictionary with key: Linked Child Node name; value: Unlinked Fact Name
        /// </summary>
        public Dictionary<string, string> UnlinkedParentFacts => _unlinkedParentFacts;

        /// <summary>
        /// Gets or sets a Boolean that validates if the substring map is valid
        /// </summary>
        public bool SubstringMapIsValid { get => _substringMapIsValid; set => _substringMapIsValid = value; }

        /// <summary>
        /// Gets or sets a Boolean that validates if a right node has multiple arrival links
        /// </summary>
        public bool MultipleArrivalLinks { get => _multipleArrivalLinks; set => _multipleArrivalLinks = value; }

        /// <summary>
        /// Gets or sets a Boolean that validates if a function has multiple roots
        /// </summary>
        public bool FunctionHasMultipleRoot { get => _multipleRootFunction; set => _multipleRootFunction = value; }

        /// <summary>
        /// Gets or sets a Boolean that validates if we are mapping a function to a simple attribute
        /// </summary>
        public bool FunctionToSimple { get => _functionToSimple; set => _functionToSimple = value; }

        /// <summary>
        /// Gets or sets a Bool that tells if links between complex-simple elements are concatenations
        /// </summary>
        public bool ConcatLinksCorrect { get => _concatLinksCorrect; set => _concatLinksCorrect = value; }

        /// <summary>
        /// Gets or sets a Bool that tells if files are mapped to fields
        /// </summary>
        public bool FileFieldsOK { get => _fileFieldsOK; set => _fileFieldsOK = value; }

        /// <summary>
        /// Gets or sets a Boolean indicating if it is mapping a child table to a complex table
        /// </summary>
        public bool ChildToComplex { get => _childToComplex; set => _childToComplex = value; }

        /// <summary>
        /// Gets or sets the source table for the mapping (Driver)
        /// </summary>
        public TableNode SourceTable { get => _sourceTable; set => _sourceTable = value; }

        /// <summary>
        /// Gets or sets the destiny table for the mapping (Receiver)
        /// </summary>
        public TableNode DestinyTable { get => _destinyTable; set => _destinyTable = value; }

        /// <summary>
        /// Gets the list of functions inside the map
        /// </summary>
        public TableNode[] Functions => _functions.ToArray();

        /// <summary>
        /// List of links
        /// </summary>
        public Link[] Links => _links.ToArray();

        /// <summary>
        /// Adds a link to the map data
        /// </summary>
        /// <param name="link"></param>
        /// <param name="rightNodeIsParent"></param>
        public void AddLink(Link link, bool rightNodeIsParent)
        {
            // The right node is recorded on every add, so a node linked twice appears twice in
            // LinkedRightNodes; there is no duplicate check here.
            _links.Add(link);
            _linkedRightNodes.Add(link.RightNode);

            if (rightNodeIsParent)
            {
                // A parent right node goes into both lists, so LinkedParentRightNodes is always a
                // subset of LinkedRightNodes.
                _linkedParentRightNodes.Add(link.RightNode);
            }
        }

        /// <summary>
        /// Removes a link at an already determined index
        /// </summary>
        /// <param name="index"></param>
        public void RemoveLinkAt(int index)
        {
            // The right node recorded by AddLink at the same index goes with the link.
            _links.RemoveAt(index);
            _linkedParentRightNodes.Remove(_linkedRightNodes[index]);
            _linkedRightNodes.RemoveAt(index);
        }

        /// <summary>
        /// Clears links
        /// </summary>
        public void ClearLinks()
        {
            // As with RemoveLinkAt, the linked right node lists are cleared too; the links' own
            // nodes keep their references to the removed links.
            _links.Clear();
            _linkedRightNodes.Clear();
            _linkedParentRightNodes.Clear();
        }

        /// <summary>
        /// Adds a function to the map data
        /// </summary>
        /// <param name="functionTable"></param>
        public void AddFunction(TableNode functionTable)
        {
            // Functions are kept in insertion order with no duplicate check; the same node added
            // twice is listed twice.
            _functions.Add(functionTable);
        }
        /// <summary>
        /// Adds a key-value pair of an unlinked fact parent
        /// </summary>
        /// <param name="linkedChild"></param>
        /// <param name="unlinkedFact"></param>
        public void AddUnlinkedParentFact(string linkedChild, string unlinkedFact)
        {
            // The first parent recorded for a child wins; later calls with the same child name are
            // ignored rather than overwriting the value.
            if (!_unlinkedParentFacts.ContainsKey(linkedChild))
            {
                _unlinkedParentFacts.Add(linkedChild, unlinkedFact);
            }
        }

        /// <summary>
        /// Adds the facts that have mapped children that are not valid children to the fact
        /// </summary>
        /// <param name="factName"></param>
        public void AddInvalidFactChildMapped(string factName)
        {
            // Each list below is kept free of duplicates by a linear Contains check, so adding is
            // O(n) in the list size; names compare case-sensitively.
            if (!_invalidFactChildrenMaps.Contains(factName))
            {
                _invalidFactChildrenMaps.Add(factName);
            }
        }

        /// <summary>
        /// Increments the counter of elements mapped with a choice as a parent
        /// </summary>
        public void AddInvalidChoiceMapped()
        {
            // This only counts calls, so the same element reported twice is counted twice, unlike
            // the per-parent name lists in ChoiceElementsMapped.
            _choiceElementMapped++;
        }

        /// <summary>
        /// Adds an element mapped with a fact as a parent to the data map list
        /// </summary>
        /// <param name="mappedElement"></param>
        public void AddMappedElementWithFactParent(string mappedElement)
        {
            if (!_mappedElementsWithFactParents.Contains(mappedElement))
            {
                _mappedElementsWithFactParents.Add(mappedElement);
            }
        }

        /// <summary>
        /// Adds an element mapped with a choice as a parent to data map list
        /// </summary>
        /// <param name="mappedElement"></param>
        /// <param name="parentElement"></param>
        public void AddMappedElementWithChoiceParent(string mappedElement, TableNode parentElement)
        {
            // The parent node is the dictionary key, so it is matched by TableNode's equality,
            // which here is reference identity unless ClassTree overrides it.
            if (!_choiceElementsMapped.ContainsKey(parentElement))
            {
                _choiceElementsMapped.Add(parentElement, new List<string>());
            }

            // Within one choice parent a mapped element name is stored once; the same name under
            // another parent is kept separately.
            if (!_choiceElementsMapped[parentElement].Contains(mappedElement))
            {
                _choiceElementsMapped[parentElement].Add(mappedElement);
            }
        }

        /// <summary>
        /// Adds a mapped fact inside the list if its ancestors are not mapped
        /// </summary>
        /// <param name="element"></param>
        public void AddFactMappedWithoutAncestorFactMapped(string element)
        {
            if (!_factsMappedWithoutFactAncestorsMapped.Contains(element))
            {
                _factsMappedWithoutFactAncestorsMapped.Add(element);
            }
        }

        /// <summary>
        /// Adds a mapped element as a fact if it has no children mapped to its lower level
        /// </summary>
        /// <param name="element"></param>
        public void AddFactToNonFactMapped(string element)
        {
            if (!_factToNonFactMapped.Contains(element))
            {
                _factToNonFactMapped.Add(element);
            }
        }

        /// <summary>
        /// Clears the data contained in the FactToNonFactMapped member
        /// </summary>
        public void ClearFactToNonFactMapped()
        {
            // Only this list is reset; the other validation lists and flags keep their values, so
            // a reused MapData carries earlier results.
            _factToNonFactMapped.Clear();
        }
    }
}
