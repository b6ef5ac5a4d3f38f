using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.BusinessEntities.Systems;

namespace PrireNor.BusinessEntities.Mapping {
    /// <summary>
    /// Representa un elemento de una estructura de Entidad.
    /// </summary>
    public class TableNode : ClassTree {
        private TableType _tableType;
        private List<Link> _links = new List<Link>();
        private Link _rightLink;
        private Link _leftLink;
        /// <summary>
        /// New nodes default to the "string" data type until set.
        /// </summary>
        private String _valueType = "string";
        private bool _isLinked;
        private XmlNode _xmlNode;
        private bool _savedToVariable;
        private bool _addSelectValue;
        private TableNode _leftContext;
        private NodeType _nodeType;
        private string _nameSpace;
        private string _functionResultVariableName;
        private bool _nullable;
        private FunctionOperation _functionOperation;
        /// <summary>
        /// Counts every left link ever added; RemoveLink and RemoveLinks do not lower it.
        /// </summary>
        private int _leftLinksCount = 0;
        private SerializationType _serializationType;
        /// <summary>
        /// Kept in step by Add; RemoveLinks and other tree changes do not update it, and the setter
        /// can overwrite it.
        /// </summary>
        private int _serializationAttributeCount = 0;
        private NewRecordAction _recordAction;

        /// <summary>
        /// A node starts unlinked; only AddLink sets it as linked.
        /// </summary>
        public TableNode(int id, string name, TableType type)
            : base(id, name) {
            _isLinked = false;
            _tableType = type;
        }

        /// <summary>
        /// Agrega nodos al árbol. Este método se re-definió para realizar
        /// un conteo de los atributos.
        /// </summary>
        /// <param name="value">Nodo que se desea agregar.</param>
        public override void Add(ClassTree value) {           
            // The cast requires every child of a TableNode to be a TableNode; another ClassTree
            // would throw an InvalidCastException after base.Add has already inserted it.
            base.Add(value);

            // The child's SerializationType is read when it is added, so changing it later does
            // not update the count.
            if (((TableNode)value).SerializationType == SerializationType.Attribute) {
                _serializationAttributeCount++;
            }
        }

        /// <summary>
        /// Obtiene o asigna el tipo de dato de la estructura que tiene asociada el nodo.
        /// </summary>
        public String ValueType {
            get { return _valueType; }
            set { _valueType = value; }
        }

        /// <summary>
        /// Obtiene o asigna la cantidad de atributos que tiene asociado el nodo.
        /// </summary>
        public int ChildAttributeCount {
            // When this equals the number of children, all children are attributes, which
            // CopyLinks uses to set AddSelectValue.
            get { return _serializationAttributeCount; }
            set { _serializationAttributeCount = value; }
        }

        /// <summary>
        /// Obtiene o asigna la acción que se realiza en el actualizador de entidades
        /// </summary>
        public NewRecordAction RecordAction {
            get { return _recordAction; }
            set { _recordAction = value; }
        }

        /// <summary>
        /// Obtiene o asigna el tipo de serialización del nodo.
        /// </summary>
        public SerializationType SerializationType {
            get { return _serializationType; }
            set { _serializationType = value; }
        }

        /// <summary>
        /// Obtiene la cantidad de links por la izquierda que tiene asociado el nodo.
        /// </summary>
        public int LeftLinksCount {
            get { return _leftLinksCount; }
        }

        /// <summary>
        /// Obtiene o asigna si el nodo puede ser nulo.
        /// </summary>
        public Boolean Nullable {
            get { return _nullable; }
            set { _nullable = value; }
        }

        /// <summary>
        /// Obtiene o asigna el namespace del nodo.
        /// </summary>
        public String NameSpace {
            get { return _nameSpace; }
            set { _nameSpace = value; }
        }

        /// <summary>
        /// Obtiene o asigna el tipo del nodo.
        /// </summary>
        public NodeType NodeType {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        /// <summary>
        /// Obtiene o asigna el contexto del nodo.
        /// </summary>
        public TableNode LeftContext {
            get { return _leftContext; }
            set { _leftContext = value; }
        }

        /// <summary>
        /// Obtiene o asigna si se le debe añadir valores en la función select.
        /// </summary>
        public Boolean AddSelectValue {
            get { return _addSelectValue; }
            set { _addSelectValue = value; }
        }

        /// <summary>
        /// Obtiene o asigna si el nodo ya está guardado en una variable.
        /// </summary>
        public Boolean SavedToVariable {
            get { return _savedToVariable; }
            set { _savedToVariable = value; }
        }

        /// <summary>
        /// Obtiene o asigna el objeto XmlNode que representa el xml.
        /// </summary>
        public XmlNode XmlNode {
            get { return _xmlNode; }
            set { _xmlNode = value; }
        }

        /// <summary>
        /// Obtiene un arreglo con los links asociados al nodo.
        /// </summary>
        public Link[] Links {
            get { return _links.ToArray(); }
        }

        /// <summary>
        /// Obtiene o asigna el link que sale por la derecha.
        /// </summary>
        public Link RightLink {
            get { return _rightLink; }
            set { _rightLink = value; }
        }

        /// <summary>
        /// Obtiene o asigna el link que sale por la izquierda.
        /// </summary>
        public Link LeftLink {
            get { return _leftLink; }
            set { _leftLink = value; }
        }

        /// <summary>
        /// Obtiene o asigna el tipo de elemento de estructura de Entidad (Simple,Estructure[,Function])
        /// </summary>
        public TableType TableType {
            get { return _tableType; }
            set { _tableType = value; }
        }

        /// <summary>
        /// Obtiene si el nodo se encuentra linkado (mapeado).
        /// </summary>
        public Boolean IsLinked {
            // True while at least one link remains; RemoveLink clears it only when the list
            // becomes empty.
            get { return _isLinked; }
        }

        /// <summary>
        ///  Obtiene el tipo función
        /// </summary>
        public FunctionType FunctionType {
            get {
                // EmptyInstance, CaseId and CaseInfo fall through to default on purpose, so they
                // and any unlisted operation count as CommonOperator.
                switch (_functionOperation) {
                    case FunctionOperation.ConstantNumber:
                    case FunctionOperation.ConstantString:
                    case FunctionOperation.XPath:
                        return FunctionType.Constant;
                    case FunctionOperation.BusinessKey:
                        return FunctionType.SpecialOperation;
                    case FunctionOperation.TodayDateShort:
                    case FunctionOperation.TodayDateLong:
                        return FunctionType.TodayDate;
                    case FunctionOperation.EmptyInstance:
                    case FunctionOperation.CaseId:
                    case FunctionOperation.CaseInfo:
                    default:
                        return FunctionType.CommonOperator;
                }
            }
        }

        /// <summary>
        /// Obtiene o asigna la operación que realiza la función.
        /// </summary>
        public FunctionOperation FunctionOperation {
            get { return _functionOperation; }
            set { _functionOperation = value; }
        }

        /// <summary>
        /// Obtiene o asigna el nombre de la variable en la cual se va a guardar
        /// el resultado de la función.
        /// </summary>
        public string FunctionResultVariableName {
            get { return _functionResultVariableName; }
            set { _functionResultVariableName = value; }
        }

        /// <summary>
        /// Obtiene el nodo anterior en el árbol.
        /// </summary>
        public new TableNode PreviousSibling {
            get { return (TableNode)base.PreviousSibling; }
        }

        /// <summary>
        /// Obtiene el nodo siguiente en el árbol.
        /// </summary>
        public new TableNode NextSibling {
            get { return (TableNode)base.NextSibling; }
        }

        /// <summary>
        /// Obtiene al nodo padre.
        /// </summary>
        public new TableNode Parent {
            // The cast assumes the parent is also a TableNode; a root node returns null.
            get { return (TableNode)_parent; }
        }

        /// <summary>
        /// Obtiene un arreglo con los nodos hijos.
        /// </summary>
        public new TableNode[] ChildNodes {
            get {
                // Every child is cast; a child that is not a TableNode throws an
                // InvalidCastException here.
                Converter<ClassTree, TableNode> tableNodeConverter = new Converter<ClassTree, TableNode>(ToTableNode);
                List<TableNode> classTrees = _mainList.ConvertAll<TableNode>(tableNodeConverter);
                return classTrees.ToArray();
            }
        }

        /// <summary>
        /// Añade un link a la estructura el cual determina el mapeo
        /// </summary>
        /// <param name="link">Instancia del objeto link</param>
        /// <param name="linkType">Determina la dirección del link que se desea agregar</param>
        public void AddLink(Link link, LinkType linkType) {
            // The same link can be added twice; nothing checks for duplicates.
            _links.Add(link);
            _isLinked = true;
            // A right link replaces any earlier RightLink; each left link increments the count and
            // replaces LeftLink, so only the last one is kept. LinkType.None only adds the link to
            // the list.
            if (linkType == LinkType.Right) {
                RightLink = link;
            } else if (linkType == LinkType.Left) {
                _leftLinksCount++;
                LeftLink = link;
            }
        }

        /// <summary>
        /// Elimina un link específico.
        /// </summary>
        /// <param name="link">Instancia del objeto link a eliminar</param>
        public void RemoveLink(Link link) {
            // RightLink and LeftLink are not cleared, so they can still point at the removed link.
            _links.Remove(link);
            if (_links.Count <= 0) {
                _isLinked = false;
            }
        }

        /// <summary>
        /// Elimina todos los links asociados al nodo.
        /// </summary>
        public void RemoveLinks() {
            // Like RemoveLink, this leaves RightLink, LeftLink and LeftLinksCount as they were.
            _links.Clear();
            _isLinked = false;
        }

        /// <summary>
        /// Realiza una copia de los links de un nodo dado.
        /// </summary>
        /// <param name="originNode">Nodo del cual se quieren copiar los links.</param>
        public void CopyLinks(TableNode originNode) {
            // The origin's Links property builds a new array each time it is read; the loop reads
            // it every iteration.
            for (int i = 0; i < originNode.Links.Length; i++) {
                Link link = originNode.Links[i];
                // The direction is taken from the origin's own RightLink or LeftLink; a link that
                // matches neither is added as None.
                LinkType linkType = GetLinkType(originNode, link);
                AddLink(link, linkType);

                if (!originNode.HasChildNodes) {
                    AddSelectValue = true;
                }

                // Covers leaf nodes and nodes whose children are all attributes, for example 2
                // children with ChildAttributeCount 2.
                if (!originNode.HasChildNodes
                    || (originNode.HasChildNodes && originNode.ChildNodes.Length == originNode.ChildAttributeCount)) {
                    AddSelectValue = true;
                }
            }
        }

        /// <summary>
        /// Obtiene el nodo hace atrás mapeado.
        /// </summary>
        /// <returns></returns>
        public TableNode GetPreviousLinkedNode() {
            // The search starts at the parent, so this node itself is never returned; null means
            // no linked ancestor exists.
            TableNode node = this.Parent;
            while (node != null) {
                if (node.IsLinked) {
                    break;
                }
                node = node.Parent;
            }
            return node;
        }

        /// <summary>
        /// Obtiene la dirección de un link.
        /// </summary>
        /// <param name="originNode">Nodo par del Link.</param>
        /// <param name="link">Link</param>
        /// <returns></returns>
        private LinkType GetLinkType(TableNode originNode, Link link) {
            LinkType linkType = LinkType.None;
            // Links are compared by reference, so an equal but separate Link instance gives None.
            if (originNode.RightLink == link) {
                linkType = LinkType.Right;
            } else if (originNode.LeftLink == link) {
                linkType = LinkType.Left;
            }
            return linkType;
        }

        /// <summary>
        /// Convierte el objeto a uno de tipo TableNode.
        /// </summary>
        /// <param name="classTree"></param>
        /// <returns></returns>
        private static TableNode ToTableNode(ClassTree classTree) {
            TableNode tn = (TableNode)classTree;
            return tn;
        }
    }
}
