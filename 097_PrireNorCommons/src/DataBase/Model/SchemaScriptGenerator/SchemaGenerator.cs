/*
 * Describes a schema change as objects: tables holding columns, a primary key, indexes and further
 * alter actions, each tagged with a SchemaActionType that says what is done to it. All of them
 * derive from the DotLiquid Drop class, which lets a DotLiquid template read their properties
 * while a script is rendered. A column's DBType is later looked up by ColumnFilter to produce the
 * provider-specific type name.
 */
using System;
using System.Collections.Generic;
using DotLiquid;

namespace PrireNor.Commons.DataBase.Model.SchemaScriptGenerator
{
    public abstract class SchemaAction : Drop
    {
        public SchemaActionType SchemaActionType { get; set; }

        public SchemaAction()
        {

        }

        public SchemaAction(SchemaActionType schemaActionType)
        {
            SchemaActionType = schemaActionType;
        }
    }

    public class SColumn : SchemaAction
    {
        private string _dbType;

        public string Name { get; private set; }

        public string DBType
        {
            get { return _dbType; }
            // The type is lowercased on assignment, so ColumnFilter's lookups keyed by the stored
            // text match whatever case was supplied. Assigning null throws NullReferenceException.
            set { _dbType = value.ToLower(); }
        }

        public int Size { get; set; }

        public int? NumericPresicion { get; set; }

        public int? NumericScale { get; set; }

        public bool Required { get; set; }

        /// <summary>
        /// This constructor leaves SchemaActionType at its default value, while the other
        /// constructors set it explicitly.
        /// </summary>
        public SColumn(string name)
        {
            Name = name;
        }

        public SColumn(string name, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            Name = name;
        }

        public SColumn(string name, string dbType, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            Name = name;
            DBType = dbType;
        }
    }



    public class SConstraint : SchemaAction
    {
        public string Name { get; set; }
        public string Column { get; set; }
        public string Default { get; set; }

        public SConstraint(string name, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            Name = name;
        }
        public SConstraint(string name, string column)
        {
            Name = name;
            Column = column;
        }

        public SConstraint(string name, string column, string @default, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            Name = name;
            Column = column;
            Default = @default;
        }
    }

    public class SIndex : SchemaAction
    {
        public SIndexType IndexType { get; private set; }

        public string Name { get; private set; }

        public List<SColumn> Columns { get; private set; }

        public SIndex(string name, SIndexType indexType, List<SColumn> columns, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            IndexType = indexType;
            Name = name;
            Columns = columns;
        }

        /// <summary>
        /// Columns stays null when this constructor is used, so code that reads Columns must handle
        /// null.
        /// </summary>
        public SIndex(string name, SIndexType indexType, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            IndexType = indexType;
            Name = name;
        }
    }

    public class STable : SchemaAction
    {
        public string Name { get; private set; }

        public List<SColumn> Columns { get; private set; }

        public SIndex Primarykey { get; set; }

        public List<SIndex> Indexes { get; private set; }

        public List<SchemaAction> AlterActions { get; set; }

        public STable(string name)
        {
            Name = name;
            this.InitializeLists();
        }

        public STable(string name, SchemaActionType schemaActionType) : base(schemaActionType)
        {
            Name = name;

            this.InitializeLists();
        }

        /// <summary>
        /// Both constructors call this, so Columns, Indexes and AlterActions are never null after
        /// construction. Primarykey stays null until it is assigned.
        /// </summary>
        private void InitializeLists()
        {
            Columns = new List<SColumn>();
            Indexes = new List<SIndex>();
            AlterActions = new List<SchemaAction>();
        }
    }
}
