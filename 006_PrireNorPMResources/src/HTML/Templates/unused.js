/* Not loaded by the plain documentation pages, which use only js/jquery.hashtable-1.1.js and js/jquery.autocomplete.js. */
