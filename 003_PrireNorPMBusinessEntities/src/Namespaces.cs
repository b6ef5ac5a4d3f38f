namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// XML namespaces of the serialized BPMN 2.0 model.
    /// </summary>
    public static class Namespaces
    {
        public const string BPMN20 = "http://www.omg.org/spec/BPMN/20100524/MODEL";
        public const string BPMNDI = "http://www.omg.org/spec/BPMN/20100524/DI";
        public const string DC = "http://www.omg.org/spec/DD/20100524/DC";
        public const string DI = "http://www.omg.org/spec/DD/20100524/DI";
    }
}
