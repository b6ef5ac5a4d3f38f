namespace PrireNor.PM.BusinessEntities.EventArgs
{
    /// <summary>
    /// Represents the arguments of a token moving from one element to another
    /// </summary>
    public class TokenEventArgs : System.EventArgs
    {
        public string TokenId { get; set; }

        public string PreviousElementId { get; set; }

        public string PreviousElementData { get; set; }

        public string CurrentElementId { get; set; }

        public string CurrentElementData { get; set; }

        public double Time { get; set; }
    }
}
