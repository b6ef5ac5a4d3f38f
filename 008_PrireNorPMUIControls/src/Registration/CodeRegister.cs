/*
 * A registration control where the user enters an email and an activation code. The host validates
 * it through IValidable, which only checks that the email is filled in and otherwise shows an
 * error box. An email's code is the first ten hex characters of its MD5 hash in upper case,
 * compared without regard to case against the trimmed input. The link opens a registration web
 * page in English or Spanish, chosen from Culture, so Culture should be set before the user clicks
 * it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.UI.Controls.Registration {
    /// <summary>
    /// Summary description for CodeRegister.
    /// </summary>
    public partial class CodeRegister : System.Windows.Forms.UserControl, IValidable {
        #region Properties
        /// <summary>
        /// The setter ignores null or empty values, so the box keeps its earlier text; the getter
        /// returns the text untrimmed.
        /// </summary>
        public string Mail {
            set {
                if (! String.IsNullOrEmpty(value)) {
                    this.txtEmail.Text = value;
                }
            }
            get {
                return this.txtEmail.Text;
            }
        }

        /// <summary>
        /// Only the exact value "es" changes the link language; a null value makes the link click
        /// throw.
        /// </summary>
        private string culture = "en";
        public String Culture {
            get {
                return this.culture;
            }
            set {
                this.culture = value;
            }
        }

        #endregion

        #region Construction
        public CodeRegister() {
            // 
            // Required for Windows Form Designer support
            // 
            InitializeComponent();

            this.Height -= 40;
            this.panelEx.Style.BackgroundImage = RegistrationImages.registroFinal;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the typed code is trimmed, so " ab12 " matches "AB12" because case is ignored; a
        /// null inputCode throws at Trim.
        /// </summary>
        private bool VerifyCode(string mail, string inputCode) {
            string generatedCode = GenerateCode(mail);
            inputCode = inputCode.Trim();

            StringComparer compareMethod = StringComparer.OrdinalIgnoreCase;

            if (compareMethod.Compare(generatedCode, inputCode) == 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// MD5 yields 16 bytes, written as 32 lowercase hex digits; only the first 10 are kept,
        /// then uppercased. Bytes come from Encoding.Default, so non-ASCII mail hashes by the
        /// machine's default code page.
        /// </summary>
        private string GenerateCode(string mail) {
            string activationCode = string.Empty;
            System.Security.Cryptography.MD5CryptoServiceProvider md5Crypto = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytesMD5 = md5Crypto.ComputeHash(Encoding.Default.GetBytes(mail));

            StringBuilder out_md5 = new StringBuilder();
            for (int i = 0; i < bytesMD5.Length; i++) {
                out_md5.Append(bytesMD5[i].ToString("x2"));
            }

            activationCode = out_md5.ToString();

            return activationCode.Substring(0, 10).ToUpper();
        }
        /// <summary>
        /// A whitespace-only email counts as empty; the error box is shown before false is
        /// returned.
        /// </summary>
        private bool ValidateValue() {

            bool valid = true;

            // Validate fields is not empty
            string message = string.Empty;

            // Validate Email
            if (this.txtEmail.Text.Trim().Length == 0) {
                message = PrireNor.PM.Resources.UI.Controls.RegisterStrings.Register_EMail;
            }

            // valid result
            if (!String.IsNullOrEmpty(message)) {
                valid = false;
                MessageBoxPrireNor.Show(this, message, "Prirenor Process Modeler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return valid;
        }
        #endregion

        #region Events
        private void linkGetActivationCode_Click(object sender, EventArgs e) {
            string lang;

            if (this.culture.CompareTo("es") == 0) {
                lang = "es-CO";
            }
            else {
                lang = "en-US";
            }

            OS.OpenUrl("http://www.modeler-registration.example/modeler/registration/validateuser.aspx?lang=" + lang);
        }
        #endregion

        #region IValidable
        /// <summary>
        /// Explicit implementation, so it is reachable only through an IValidable reference.
        /// </summary>
        bool IValidable.Validate() {
            return ValidateValue();
        }
        #endregion


        #region ICancelable Members

        public bool CanCancel() {
            return true;
        }

        #endregion
    }
}
