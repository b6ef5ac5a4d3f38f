using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.Persistence;

namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// This class shows information regarding the current version and developers team
    /// </summary>
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            this.Text = this.Text + " Prirenor Process Modeler";
            var strContent = new StringBuilder();

            // In a 64-bit process IntPtr.Size is 8, and in a 32-bit one it is 4. Any other size
            // adds no bitness line.
            if (IntPtr.Size == 8)
            {
                strContent.Append("64-bit" + "\n");
            }
            else if (IntPtr.Size == 4)
            {
                strContent.Append("32-bit" + "\n");
            }

            // This version text is repeated as the token in the license link. Change both together
            // so the displayed and requested versions match.
            strContent.Append(PrireNor.PM.Resources.UI.Controls.CaptionStrings.AboutForm_Version +
                "2.5.1.1\n");

            //formatLabel
            lblLicense.Text = string.Format(
                "<a>{0}</a>",
                PrireNor.PM.Resources.UI.Controls.Messages.LicenseAgreement);

            // The setting holds a short language code. Each known code is widened to a specific
            // culture so that month names come out in that language. Unlisted values go to
            // CultureInfo unchanged, so an unknown name makes the constructor throw.
            string strCulture = PrireNor.PM.Persistence.Properties.Settings.Default.Language;

            if (strCulture == "en")
            {
                strCulture = "en-us";
            }
            else if (strCulture == "es")
            {
                strCulture = "es-co";
            }
            else if (strCulture == "de")
            {
                strCulture = "de-de";
            }
            else if (strCulture == "fr")
            {
                strCulture = "fr-fr";
            }
            else if (strCulture == "pt")
            {
                strCulture = "pt-pt";
            }
            else if (strCulture == "ru")
            {
                strCulture = "ru-ru";
            }
            else if (strCulture == "nl")
            {
                strCulture = "nl-nl";
            }
            else if (strCulture == "zh-CN")
            {
                // This value is already a full culture name, so it passes through as is.
                strCulture = "zh-CN";
            }
            else if (strCulture == "it")
            {
                strCulture = "it-it";
            }
            else if (strCulture == "ja")
            {
                strCulture = "ja-JP";
            }

            // This culture is used only to format the release date. The rest of the dialog uses
            // the resource strings.
            System.Globalization.CultureInfo cinfo = new System.Globalization.CultureInfo(strCulture);

            // The pattern is fixed, so only the month name changes with the language. Every
            // language shows month, day, then year.
            strContent.Append(AssemblyConstants.ASSEMBLY_RELEASE_DATE.ToString("MMMM d, yyyy", cinfo));
            strContent.AppendLine();

            this.lblCopyright.Text = "Copyright © Prirenor Ltd 2002-2013";
            // The label shows the bitness, version and date lines in the order they were appended.
            this.ulContent.Text = strContent.ToString();

            this.stxtCredits.Text = @"
Product Development:

Development Engineers:
Clara Beatriz Montes Vidal
Peter Alan Torres Medina
Diego Martin Rueda Castro
Oscar Tomas Lara Fuentes

Graphic Design and Front-end:
Hugo Esteban Navarro Pinto
Samuel Felipe Ortega Salas
Victor Raul Prieto

Development Team Lead:
Arthur Benjamin Soto Rivas

Development Manager:
Eduardo Simon Quintero Vallejo


Product Quality Assurance:

Quality Assurance Engineers:
Marco Aurelio Duarte Bravo

Quality Assurance Manager:
Ricardo Emilio Serrano Cortes


Whole Product:

Whole Product Team:
Lucia Paredes Molina
Kenji Tanabe
Felix Rodrigo Cuervo Lozano

Web Management:
Alberto Ismael Becerra Palacios

Whole Product Manager:
Dominik Keller


Chief Technology Officer:
Mateo Vargas


Chief Executive Officer:
Gabriel Antonio Rojo


Special Thanks:
Prirenor Development Team
Prirenor Consulting Services
Bradetec
Advisors
Beta testers
Families, Partners, Kids and Pets
";
            this.stxtCredits.StartScrolling();
        }

        /// <summary>
        /// Handles the Click event of the Element control.
        /// If the form is clicked, close it.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Element_Click(object sender, EventArgs e)
        {
            // The form has no border or control box. The panel, picture, labels, credits and the
            // form itself are all wired here, so a click almost anywhere closes the dialog.
            this.Close();
        }

        /// <summary>
        /// Handles the MarkupLinkClick event of the lblLicense control.
        /// Displays the license agreement page
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevComponents.DotNetBar.MarkupLinkClickEventArgs"/> instance containing the event data.</param>
        private void lblLicense_MarkupLinkClick(object sender, DevComponents.DotNetBar.MarkupLinkClickEventArgs e)
        {
            // The version goes in as a query token. The resource URL must already contain a query
            // string, because "&" is appended directly.
            OS.OpenUrl(string.Format("{0}&token={1}",
                PrireNor.PM.Resources.UI.Links.LicenseAgreementUrl,
                "2.5.1.1"));
        }

        /// <summary>
        /// Opens the Bradetec Link
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MarkupLinkClickEventArgs"/> instance containing the event data.</param>
        private void lblBradetecLink_MarkupLinkClick(object sender, DevComponents.DotNetBar.MarkupLinkClickEventArgs e)
        {
            OS.OpenUrl(string.Format("{0}", PrireNor.PM.Resources.Simulation.CaptionStrings.BradetecLink));
        }
    }
}
