namespace PrireNor.Render.JQuery.View
{
    using System;

    /// <summary>
    /// Form Description
    /// </summary>
    [Serializable]
    public class FormDescription
    {
        /// <summary>
        /// The form guid
        /// </summary>
        private string formGuid;

        /// <summary>
        /// The form validation
        /// </summary>
        private string formValidation;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormDescription" /> class.
        /// </summary>
        /// <param name="formGuid">The form GUID.</param>
        /// <param name="formValidation">The form validation.</param>
        public FormDescription(string formGuid, string formValidation)
        {
            this.formGuid = formGuid;
            this.formValidation = formValidation;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormDescription" /> class.
        /// </summary>
        /// <param name="formGuid">The form unique identifier.</param>
        public FormDescription(string formGuid)
        {
            // The validation definition stays null with this constructor.
            this.formGuid = formGuid;
        }

        /// <summary>
        /// Gets or sets the form unique identifier.
        /// </summary>
        /// <value>The form unique identifier.</value>
        public string FormGuid
        {
            get
            {
                return this.formGuid;
            }

            set
            {
                this.formGuid = value;
            }
        }

        /// <summary>
        /// Gets or sets the validation definition.
        /// </summary>
        /// <value>The validation.</value>
        public string FormValidation
        {
            get
            {
                return this.formValidation;
            }

            set
            {
                this.formValidation = value;
            }
        }
    }
}
