namespace PrireNor.Commons.Exceptions
{
    /// <summary>
    /// Free text that a TreatableException carries besides its code; its text is what the
    /// exception's report prints.
    /// </summary>
    public class Additionalnformation
    {
        public Additionalnformation(string information)
        {
            Information = information;
        }

        public string Information { get; private set; }

        public override string ToString()
        {
            return Information;
        }
    }
}
