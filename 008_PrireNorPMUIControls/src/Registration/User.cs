namespace PrireNor.PM.UI.Controls.Registration
{
    /// <summary>
    /// Represents the registration data of a user
    /// </summary>
    public class User
    {
        #region Properties

        /// <summary>
        /// Gets or sets the user mail.
        /// </summary>
        public string Mail
        {
            get
            {
                return this.mail;
            }
            set
            {
                this.mail = value;
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                // The password is stored exactly as it is assigned, with no hashing or
                // transformation here.
                this.password = value;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        public string Company
        {
            get
            {
                return this.company;
            }
            set
            {
                this.company = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the industry.
        /// </summary>
        public string Industry
        {
            get
            {
                return this.industry;
            }
            set
            {
                this.industry = value;
            }
        }

        /// <summary>
        /// Gets or sets the job.
        /// </summary>
        public string Job
        {
            get
            {
                return this.job;
            }
            set
            {
                this.job = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City
        {
            get
            {
                return this.city;
            }
            set
            {
                this.city = value;
            }
        }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country
        {
            get
            {
                return this.country;
            }
            set
            {
                this.country = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Suscribe to newsletter.
        /// </summary>
        public bool SuscribeNewletter
        {
            get
            {
                return this.suscribeNewletter;
            }
            set
            {
                // The subscription flag defaults to false until it is set.
                this.suscribeNewletter = value;
            }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// The mail
        /// </summary>
        private string mail;

        /// <summary>
        /// The password
        /// </summary>
        private string password;

        /// <summary>
        /// The name
        /// </summary>
        private string name;

        /// <summary>
        /// The company
        /// </summary>
        private string company;

        /// <summary>
        /// The industry
        /// </summary>
        private string industry;

        /// <summary>
        /// The job
        /// </summary>
        private string job;

        /// <summary>
        /// The city
        /// </summary>
        private string city;

        /// <summary>
        /// The country
        /// </summary>
        private string country;

        /// <summary>
        /// The suscribe newsletter
        /// </summary>
        private bool suscribeNewletter;

        #endregion
    }
}
