/* The documentation pages' table of element names and their anchors (ht.add(name, id)). */
var ht = {
    items: {},
    add: function (key, value) { this.items[key] = value; },
    get: function (key) { return this.items[key]; }
};
