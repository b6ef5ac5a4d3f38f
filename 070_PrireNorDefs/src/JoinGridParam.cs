namespace PrireNor.Defs
{
    /// <summary>
    /// Parameters for a join grid. The fact and the left and right entities are untyped, so they
    /// can hold either ids or objects.
    /// </summary>
    public struct JoinGridParam
    {
        /// <summary>
        /// Draw to excecute
        /// </summary>
        public int idRender;
        /// <summary>
        /// Fact id
        /// </summary>
        public object oFact;
        /// <summary>
        /// Left entity id
        /// </summary>
        public object oLeftEntity;
        /// <summary>
        /// right entity id
        /// </summary>
        public object oRightEntity;
        /// <summary>
        /// Editable form id
        /// </summary>
        public int idEditForm;
        /// <summary>
        /// Statica form id
        /// </summary>
        public int idAddForm;

        /// <summary>
        /// Allows delete record
        /// </summary>
        public bool bAllowDelete;
    }
}
