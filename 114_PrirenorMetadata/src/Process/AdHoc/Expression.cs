namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// The conditions of a live process transition, joined as EvaluationType says.
    /// </summary>
    public class Expression
    {
        public EvaluationType EvaluationType { get; set; }

        public System.Collections.Generic.List<Condition> Conditions { get; set; }
    }
}
