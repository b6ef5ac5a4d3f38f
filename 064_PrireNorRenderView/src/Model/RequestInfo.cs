using System;

namespace PrireNor.Render.Model
{
    /// <summary>
    /// What a render request asks for: the case, the work item and the user's language.
    /// </summary>
    [Serializable]
    public class RequestInfo
    {
        public int IdCase { get; set; }
        public long IdWorkitem { get; set; }
        public int IdLanguage { get; set; }
    }

    /// <summary>
    /// What the model answers: the page to render.
    /// </summary>
    [Serializable]
    public class ResponseInfo
    {
        public PrireNor.Render.Controls.BasicPage Page { get; set; }
    }
}
