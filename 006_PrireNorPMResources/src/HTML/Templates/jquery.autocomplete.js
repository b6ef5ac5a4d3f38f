/* The diagram page's search: the element names fill the search box's list; the chosen name jumps to its documentation. */
function fillNames(names) {
    var list = document.getElementById("names");
    var items = names ? names.split("|") : [];
    for (var i = 0; i < items.length; i++) {
        var option = document.createElement("option");
        option.value = items[i];
        list.appendChild(option);
    }
}

function findElement(name) {
    var id = ht.get(name);
    if (id) {
        window.location.hash = id;
    }
    return false;
}
