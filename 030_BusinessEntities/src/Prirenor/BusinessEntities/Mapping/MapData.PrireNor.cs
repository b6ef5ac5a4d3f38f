using System;
using System.Collections.Generic;

namespace PrireNor.BusinessEntities.Mapping {
    /// <summary>
    /// Representa una estructura de un mapeo y provee herramientas para
    /// transmitir información visual en tiempo de mapeo y validar datos
    /// de estructura en el momento de serializar.
    /// </summary>
    public class MapData {
        /// <summary>
        /// Counts invalid choice mappings; only AddInvalidChoiceMapped changes it, and it is never
        /// reset here.
        /// </summary>
        private int _choiceElementMapped = 0;
        private TableNode _sourceTable;
        private TableNode _destinyTable;
        private bool _childToComplex = false;
        private bool _functionToSimple = false;
        private bool _multipleRootFunction = false;
        private bool _multipleArrivalLinks = false;
        /// <summary>
        /// The validity flags start true and the error flags start false, so a validation pass only
        /// has to flip them when it finds a problem.
        /// </summary>
        private bool _fileFieldsOK = true;
        private bool _concatLinksCorrect = true;
        private bool _substringMapIsValid = true;

        /// <summary>
        /// These lists follow _links: RemoveLinkAt and ClearLinks remove the nodes of removed
        /// links too.
        /// </summary>
        private List<TableNode> _linkedRightNodes = new List<TableNode>();
        private List<TableNode> _linkedParentRightNodes = new List<TableNode>();
        private List<TableNode> _functions = new List<TableNode>();
        private List<Link> _links = new List<Link>();
        private Dictionary<string, string> _unlinkedParentFacts = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by node reference, so two distinct node instances for the same element are kept as
        /// separate entries.
        /// </summary>
        private Dictionary<TableNode, List<string>> _choiceElementsMapped = new Dictionary<TableNode, List<string>>();
        private List<string> _invalidFactChildrenMaps = new List<string>();
        private List<string> _mappedElementsWithFactParents = new List<string>();
        private List<string> _factsMappedWithoutFactAncestorsMapped = new List<string>();
        private List<string> _factToNonFactMapped = new List<string>();

        /// <summary>
        /// Cantidad de elementos choice mapeados.
        /// </summary>
        public int ChoiceElementMapped {
            get { return _choiceElementMapped; }
        }

        /// <summary>
        /// Contiene los elementos hijos de choices mapeados.
        /// </summary>
        public Dictionary<TableNode, List<string>> ChoiceElementsMapped {
            get { return _choiceElementsMapped; }
        }

        /// <summary>
        /// Obtiene un listado de elementos en los que se mapeó una actividad a un
        /// elemento que no es una actividad.
        /// </summary>
        public List<string> FactToNonFactMapped {
            get { return _factToNonFactMapped; }
        }

        /// <summary>
        /// Obtiene un listado de elementos tipo actividad que fueron mapeado
        /// a otro elemento (que también es actividad), pero no tienen ningún padre mapeado.
        /// </summary>
        public List<string> FactsMappedWithoutAncestorsMapped {
            get { return _factsMappedWithoutFactAncestorsMapped; }
        }

        /// <summary>
        /// Obtiene un listado de elementos que estan mapeados y tienen un elemento actividad como padre.
        /// </summary>
        public List<string> MappedElementsWithFactParents {
            get { return _mappedElementsWithFactParents; }
        }

        /// <summary>
        /// Obtiene un listado de elementos tipo actividad con hijos mapeados.
        /// </summary>
        public List<string> InvalidFactChildrenMaps {
            get { return _invalidFactChildrenMaps; }
        }

        /// <summary>
        /// Obtiene un diccionario de los elementos mapeados con su elemento padre tipo actividad no linkado.
        /// </summary>
        public Dictionary<string, string> UnlinkedParentFacts {
            get { return _unlinkedParentFacts; }
        }

        /// <summary>
        /// Obtiene o asigna si un mapeo con funciones de tipo substring es válido.
        /// </summary>
        public bool SubstringMapIsValid {
            get { return _substringMapIsValid; }
            set { _substringMapIsValid = value; }
        }

        /// <summary>
        /// Obtiene o asigna si mapeos con múltiples arribos ya han sido encontrados.
        /// </summary>
        public bool MultipleArrivalLinks {
            get { return _multipleArrivalLinks; }
            set { _multipleArrivalLinks = value; }
        }

        /// <summary>
        /// Obtiene o asigna si hay funciones con múltiples arrivos.
        /// </summary>
        public bool FunctionHasMultipleRoot {
            get { return _multipleRootFunction; }
            set { _multipleRootFunction = value; }
        }

        /// <summary>
        /// Obtiene o asigna si una función está mapeada a un elemento simple.
        /// </summary>
        public bool FunctionToSimple {
            get { return _functionToSimple; }
            set { _functionToSimple = value; }
        }

        /// <summary>
        /// Obtiene o asigna si todos los links tipo concat están correctos.
        /// </summary>
        public bool ConcatLinksCorrect {
            get { return _concatLinksCorrect; }
            set { _concatLinksCorrect = value; }
        }

        /// <summary>
        /// Obtiene o asigna si los campos tipo file están correctos.
        /// </summary>
        public bool FileFieldsOK {
            get { return _fileFieldsOK; }
            set { _fileFieldsOK = value; }
        }

        /// <summary>
        /// Obtiene o asigna si los links arriban hijos a elementos complejos.
        /// </summary>
        public bool ChildToComplex {
            get { return _childToComplex; }
            set { _childToComplex = value; }
        }

        /// <summary>
        /// Obtiene o asigna el elemento raíz donde inicia el mapeo.
        /// </summary>
        public TableNode SourceTable {
            get { return _sourceTable; }
            set { _sourceTable = value; }
        }

        /// <summary>
        /// Obtiene o asigna el elemento final del mapeo.
        /// </summary>
        public TableNode DestinyTable {
            get { return _destinyTable; }
            set { _destinyTable = value; }
        }

        /// <summary>
        /// Obtiene un arreglo con los nodos que son funciones.
        /// </summary>
        public TableNode[] Functions {
            // A fresh array is returned, so changing it does not change the stored functions.
            get { return _functions.ToArray(); }
        }

        /// <summary>
        /// Obtiene un arreglo con las líneas de mapeo
        /// </summary>
        public Link[] Links {
            // A new copy is built on every call; cache it in loops instead of reading it per
            // iteration.
            get { return _links.ToArray(); }
        }

        /// <summary>
        /// Obtiene un arreglo de elementos finales de mapeo.
        /// </summary>
        public TableNode[] LinkedRightNodes {
            get { return _linkedRightNodes.ToArray(); }
        }

        /// <summary>
        /// Obtiene un arreglo de elementos finales de mapeo que son padres en la jerarquía.
        /// </summary>
        public TableNode[] LinkedParentRightNodes {
            get { return _linkedParentRightNodes.ToArray(); }
        }

        /// <summary>
        /// Adiciona una línea de mapeo.
        /// </summary>
        /// <param name="link">Línea de mapeo</param>
        /// <param name="rightNodeIsParent">Indica si el nodo final es el padre en la jerarquía de la estructura</param>
        public void AddLink(Link link, bool rightNodeIsParent) {
            // The same right node is added again for each link that reaches it, so
            // LinkedRightNodes can hold duplicates; MultipleArrivalLinks relies on this kind of
            // repeated arrival.
            _links.Add(link);

            _linkedRightNodes.Add(link.RightNode);
            if (rightNodeIsParent)
                _linkedParentRightNodes.Add(link.RightNode);
        }

        /// <summary>
        /// Elimina una línea de mapeo por su posición.
        /// </summary>
        /// <param name="index">Posición</param>
        public void RemoveLinkAt(int index) {
            // The right node recorded by AddLink at the same index goes with the link.
            _links.RemoveAt(index);
            _linkedParentRightNodes.Remove(_linkedRightNodes[index]);
            _linkedRightNodes.RemoveAt(index);
        }

        /// <summary>
        /// Limpia la lista de links.
        /// </summary>
        public void ClearLinks() {
            _links.Clear();
            _linkedRightNodes.Clear();
            _linkedParentRightNodes.Clear();
        }

        /// <summary>
        /// Adiciona un elemento que represente a una función.
        /// </summary>
        /// <param name="functionTable">Elemento que representa la función.</param>
        public void AddFunction(TableNode functionTable) {
            _functions.Add(functionTable);
        }

        /// <summary>
        /// Adiciona un elemento no linkado en el árbol final que representa
        /// la jerarquía padre de un elemento mapeado.
        /// </summary>
        /// <param name="linkedChild">Nombre del hijo del elemento.</param>
        /// <param name="unlinkedFact">Elemento no linkado padre.</param>
        public void AddUnlinkedParentFact(string linkedChild, string unlinkedFact) {
            // The first parent recorded for a child wins; later calls for the same child are
            // ignored instead of throwing on a duplicate key.
            if (_unlinkedParentFacts.ContainsKey(linkedChild))
                return;

            _unlinkedParentFacts.Add(linkedChild, unlinkedFact);
        }

        /// <summary>
        /// Adiciona un elemento tipo actividad con hijos mapeados.
        /// </summary>
        /// <param name="factName">Nombre del elemento </param>
        public void AddInvalidFactChildMapped(string factName) {
            // Each name is recorded once; the linear Contains is fine for the small lists built
            // during one validation.
            if (_invalidFactChildrenMaps.Contains(factName))
                return;

            _invalidFactChildrenMaps.Add(factName);
        }

        /// <summary>
        /// Aumenta la cantidad de elementos tipo choice mapeados inválidamente.
        /// </summary>
        public void AddInvalidChoiceMapped() {
            // Each call adds one, even for the same element, unlike the name lists, which drop
            // duplicates.
            _choiceElementMapped++;
        }

        /// <summary>
        /// Adiciona un elemento mapeado que tiene un padre mapeado tipo actividad.
        /// </summary>
        /// <param name="mappedElement">Elemento</param>
        public void AddMappedElementWithFactParent(string mappedElement) {
            if (_mappedElementsWithFactParents.Contains(mappedElement))
                return;

            _mappedElementsWithFactParents.Add(mappedElement);
        }

        /// <summary>
        /// Adiciona un elemento mapeado que tiene un padre mapeado tipo choice.
        /// </summary>
        /// <param name="mappedElement">Elemento</param>
        /// <param name="parentElement">Elemento del choice</param>
        public void AddMappedElementWithChoiceParent(string mappedElement, TableNode parentElement) {
            // The list for a choice parent is created on first use, so every key present has at
            // least one element.
            if (!_choiceElementsMapped.ContainsKey(parentElement))
                _choiceElementsMapped.Add(parentElement, new List<string>());

            if (_choiceElementsMapped[parentElement].Contains(mappedElement))
                return;

            _choiceElementsMapped[parentElement].Add(mappedElement);
        }

        /// <summary>
        /// Adiciona un elemento que es tipo actividad y no tiene un padre tipo actividad.
        /// </summary>
        /// <param name="element">Elemento</param>
        public void AddFactMappedWithoutAncestorFactMapped(string element) {
            if (_factsMappedWithoutFactAncestorsMapped.Contains(element))
                return;

            _factsMappedWithoutFactAncestorsMapped.Add(element);
        }

        /// <summary>
        /// Adiciona un elemento mapeado a un elemento que no es tipo actividad.
        /// </summary>
        /// <param name="element">Elemento</param>
        public void AddFactToNonFactMapped(string element) {
            if (_factToNonFactMapped.Contains(element))
                return;

            _factToNonFactMapped.Add(element);
        }

        /// <summary>
        /// Lets a validation pass start again for this list only; the other lists are not cleared.
        /// </summary>
        public void ClearFactToNonFactMapped() {
            _factToNonFactMapped.Clear();
        }
    }
}
