using System;

namespace PrireNor.PM.BusinessEntities.Visio.ValueObjects
{
    /// <summary>
    /// A Visio shape as the Visio import/export moves it: its unique id, text, master name,
    /// position and size in points, and the BPMN formulas read from its shape data.
    /// </summary>
    [Serializable]
    public class ShapeVO
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Master { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string LoopType { get; set; }
        public string TaskTypeFormula { get; set; }
        public string SubprocessTypeFormula { get; set; }
    }
}
