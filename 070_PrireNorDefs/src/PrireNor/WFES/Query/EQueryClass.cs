/*
 * Lists query classes without explicit values, so inserting a member renumbers every member after
 * it.
 */
namespace PrireNor.WFES.Query{
    public enum EQueryClass {
        CASES,
        ENTITIES,
        WPCASES,
        ANALYSISCASES,
        NEWENTITIES,
        WORKITEMS,
        Runtime,
        InstanceExplorer,
        // Names 035 (the entity manager) uses.
        READER,
        BasicQuery
    }

}
