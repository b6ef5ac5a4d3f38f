/*
 * Maps a row of BAINTERFACEERROR through LINQ to SQL attributes and links it to one
 * InterfaceParameter. Each row pairs an XPath to check and an XPath to display with an operator
 * and a value to compare. It also holds an optional action and transition. This class stores all
 * of these as given and evaluates none of them.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.SqlTypes;

namespace Prirenor.BusinessEntities.Integration
{
    [Table(Name = "BAINTERFACEERROR")]
    public class InterfaceError
    {
        private int _id;
        /// <summary>
        /// Holds the idInterfaceParams column; the InterfaceParameter association joins this value
        /// to that parameter's Id.
        /// </summary>
        private int _idInterfaceParameter;
        private string _errorName;
        private string _xmlXPathToCheck;
        private string _xmlXPathToDisplay;
        private int? _bAOperator;
        private string _valueToCheck;
        private int? _bAAction;
        private int? _idTransition;
        private Guid _guid;

        private InterfaceParameter _interfaceParameter;

        [Column(Name = "idInterfaceError", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id { get => _id; set => _id = value; }
        [Column(Name = "idInterfaceParams")]
        public int IdInterfaceParameter { get => _idInterfaceParameter; set => _idInterfaceParameter = value; }
        [Column(Name = "errorName")]
        public string ErrorName { get => _errorName; set => _errorName = value; }
        [Column(Name = "xmlXPathToCheck")]
        public string XmlXPathToCheck { get => _xmlXPathToCheck; set => _xmlXPathToCheck = value; }
        [Column(Name = "xmlXPathToDisplay")]
        public string XmlXPathToDisplay { get => _xmlXPathToDisplay; set => _xmlXPathToDisplay = value; }
        /// <summary>
        /// Operator, action and transition are each nullable, so any of them may be NULL
        /// independently of the others.
        /// </summary>
        [Column(Name = "BAOperator")]
        public int? BAOperator { get => _bAOperator; set => _bAOperator = value; }
        [Column(Name = "ValueToCheck")]
        public string ValueToCheck { get => _valueToCheck; set => _valueToCheck = value; }
        [Column(Name = "BAAction")]
        public int? BAAction { get => _bAAction; set => _bAAction = value; }
        [Column(Name = "idTransition")]
        public int? IdTransition { get => _idTransition; set => _idTransition = value; }
        [Column(Name = "guidInterfaceError")]
        public Guid Guid { get => _guid; set => _guid = value; }
        /// <summary>
        /// The navigation property and IdInterfaceParameter live in separate fields, so setting one
        /// here does not change the other.
        /// </summary>
        [Association(ThisKey = "IdInterfaceParameter", OtherKey = "Id")]
        public InterfaceParameter InterfaceParameter { get => _interfaceParameter; set => _interfaceParameter = value; }
    }
}
