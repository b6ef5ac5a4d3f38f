namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// The access token the catalog client sends to a cloud catalog ("TokenType AccessToken").
    /// </summary>
    public class TokenInfo
    {
        public string TokenType { get; set; }

        public string AccessToken { get; set; }
    }
}
