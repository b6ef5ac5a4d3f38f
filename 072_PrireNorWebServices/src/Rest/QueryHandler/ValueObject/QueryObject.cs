/*
 * Describes one entry in a tree of queries: its own Id, an IdParent, a name, a numeric Type and
 * child entries in ChildsQuerys. It also holds the ids of an associated query form, stored query
 * and cube, plus a prefix string. Parent and child links are held separately, and nothing here
 * keeps them consistent.
 */
using System;
using System.Collections.Generic;
namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    public class QueryObject
    {
        private Int32 _id;
        private Int32 _idParent;
        private String _name;
        /// <summary>
        /// Type is a bare Int32 whose meaning is decided by the code that builds and reads these
        /// objects.
        /// </summary>
        private Int32 _type;
        /// <summary>
        /// ChildsQuerys is not created on demand: it stays null unless assigned, so callers must
        /// check for null before iterating or adding children.
        /// </summary>
        private List<QueryObject> _childsQuerys;
        private Int32 _idQueryForm;
        private Int32 _idStoredQuery;
        private Int32 _idCube;
        private String _prefix;

        public Int32 Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public Int32 IdParent
        {
            get
            {
                return this._idParent;
            }
            set
            {
                this._idParent = value;
            }
        }

        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public Int32 Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        public List<QueryObject> ChildsQuerys
        {
            get
            {
                return this._childsQuerys;
            }
            set
            {
                this._childsQuerys = value;
            }
        }

        public Int32 IdQueryForm
        {
            get
            {
                return this._idQueryForm;
            }
            set
            {
                this._idQueryForm = value;
            }
        }

        public Int32 IdStoredQuery
        {
            get
            {
                return this._idStoredQuery;
            }
            set
            {
                this._idStoredQuery = value;
            }
        }

        public Int32 IdCube
        {
            get
            {
                return this._idCube;
            }
            set
            {
                this._idCube = value;
            }
        }

        public String Prefix
        {
            get
            {
                return this._prefix;
            }
            set
            {
                this._prefix = value;
            }
        }

        /// <summary>
        /// Leaves every number at 0 and Name, Prefix and ChildsQuerys null.
        /// </summary>
        public QueryObject()
        {

        }

        /// <summary>
        /// Assigns through the properties in declaration order. The childsQuerys list is stored by
        /// reference, so later changes to the caller's list appear in ChildsQuerys.
        /// </summary>
        public QueryObject(Int32 id,
                            Int32 idParent,
                            String name,
                            Int32 type,
                            List<QueryObject> childsQuerys,
                            Int32 idQueryForm,
                            Int32 idStoredQuery,
                            Int32 idCube,
                            String prefix
                            )
        {
            this.Id = id;
            this.IdParent = idParent;
            this.Name = name;
            this.Type = type;
            this.ChildsQuerys = childsQuerys;
            this.IdQueryForm = idQueryForm;
            this.IdStoredQuery = idStoredQuery;
            this.IdCube = idCube;
            this.Prefix = prefix;
        }

    }
}
