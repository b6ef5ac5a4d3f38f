/*
 * Groups schema items with tag definitions, index definitions, an I18NDefinition and a version
 * number. Constructors take either one item, as text or as a SchemaItem, or a whole list of items.
 * The longer constructors chain to these and then overwrite tags, indexes, version and i18n with
 * the given values. Each getter creates an empty instance when its field is null, so Items, Tags,
 * Indexes and I18NDefinition never return null.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Catalog.Tags.Entities
{
    public class Schema
    {
        private List<SchemaItem> _items;
        private List<TagDefinition> _tags;
        private List<IndexDefinition> _indexes;
        private I18NDefinition _i18NDefinition;

        public Schema(String def) : this(new SchemaItem(def))
        {
        }

        public Schema(SchemaItem def)
        {
            _tags = new List<TagDefinition>();
            _indexes = new List<IndexDefinition>();
            // Goes through the Items getter rather than _items, because _items is still null here
            // and the getter creates the list first.
            Items.Add(def);
        }

        public Schema(List<SchemaItem> def)
        {
            _tags = new List<TagDefinition>();
            _indexes = new List<IndexDefinition>();
            // The caller's list is kept, not copied, so the caller's later changes show here; a
            // null list falls back to a new one through Items.
            _items = def;
        }

        public Schema(String def, List<TagDefinition> tags, List<IndexDefinition> indexes, int version, I18NDefinition i18NDefinition) : this(new SchemaItem(def))
        {
            // Null tags or indexes are allowed here, because the getters replace them with empty
            // lists; the short constructors leave Version at 0.
            _tags = tags;
            Version = version;
            _indexes = indexes;
            _i18NDefinition = i18NDefinition;
        }

        public Schema(SchemaItem def, List<TagDefinition> tags, List<IndexDefinition> indexes, int version, I18NDefinition i18NDefinition) : this(def)
        {
            _tags = tags;
            Version = version;
            _indexes = indexes;
            _i18NDefinition = i18NDefinition;
        }

        public Schema(List<SchemaItem> def, List<TagDefinition> tags, List<IndexDefinition> indexes, int version, I18NDefinition i18NDefinition) : this(def)
        {
            _tags = tags;
            Version = version;
            _indexes = indexes;
            _i18NDefinition = i18NDefinition;
        }

        public List<SchemaItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<SchemaItem>();
                }
                return _items;
            }
            private set
            {
                _items = value;
            }
        }

        public List<TagDefinition> Tags
        {
            get
            {
                if (_tags == null)
                {
                    _tags = new List<TagDefinition>();
                }
                return _tags;
            }
        }

        public List<IndexDefinition> Indexes
        {
            get
            {
                if (_indexes == null)
                {
                    _indexes = new List<IndexDefinition>();
                }
                return _indexes;
            }
        }

        public I18NDefinition I18NDefinition
        {
            get
            {
                if (_i18NDefinition == null)
                {
                    _i18NDefinition = new I18NDefinition();
                }
                return _i18NDefinition;
            }
        }

        public int Version { get; set; }

    }
}
