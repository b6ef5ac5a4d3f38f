namespace PrireNor.Defs.Authentication
{
    using Newtonsoft.Json;

    /// <summary>
    /// Only the members marked JsonProperty are renamed in JSON. HasSecretQuestion has no
    /// attribute, so Json.NET writes it under its own name "HasSecretQuestion", and Message is
    /// written as "status". Readers must use these exact keys.
    /// </summary>
    public class SecretQuestionResponse
    {
        /// <summary>
        /// Indicates whether the user has a password secret question or not.
        /// </summary>
        private bool hasSecretQuestion;
        
        /// <summary>
        /// Gets or sets a value indicating whether [has secret question].
        /// </summary>
        /// <value>
        /// <c>true</c> if [has secret question]; otherwise, <c>false</c>.
        /// </value>
        public bool HasSecretQuestion
        {
            get { return this.hasSecretQuestion; }
            set { this.hasSecretQuestion = value; }
        }

        /// <summary>
        /// Status message
        /// </summary>
        private string message;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        [JsonProperty(PropertyName = "status")]
        public string Message
        {
            // This value is sent under the key "status", not "message".
            get { return this.message; }
            set { this.message = value; }
        }

        /// <summary>
        /// Sentence for the secret question
        /// </summary>
        private string question;

        /// <summary>
        /// Gets or sets the question.
        /// </summary>
        /// <value>
        /// The question.
        /// </value>
        [JsonProperty(PropertyName = "secretQuestion")]
        public string Question
        {
            // This value is sent under the key "secretQuestion".
            get { return this.question; }
            set { this.question = value; }
        }

        /// <summary>
        /// Indicates whether the SSQ service is enabled or not.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SecretQuestionResponse"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled
        {
            // Defaults to false when never set, so an unset response reports the service as
            // disabled.
            get { return this.enabled; }
            set { this.enabled = value; }
        }
    }
}
