namespace PrireNor.UI.WFBiz;

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PrireNor.Commons;
using PrireNor.Authentication;
using PrireNor.Organization;
using PrireNor.Commons.Encrypt;

public class CProcessUserPendingRequest : CSite
{
    // Controls ======
    protected System.Web.UI.WebControls.TextBox txtUsername;
    protected System.Web.UI.WebControls.TextBox txtDomain;
    protected System.Web.UI.WebControls.TextBox txtEmail;
    protected System.Web.UI.WebControls.TextBox txtPassword;
    protected System.Web.UI.WebControls.Button btnRamdomPassword;
    protected System.Web.UI.WebControls.CheckBox chkLocked;
    protected System.Web.UI.WebControls.CheckBox chkEnabled;
    protected System.Web.UI.WebControls.CheckBox chkExpired;
    protected System.Web.UI.WebControls.TextBox txtObservation;
    protected System.Web.UI.WebControls.Button btnUpdate;
    protected System.Web.UI.WebControls.Button btnCancel;
    // ==============
    private int idUser;
    private string sDecryptedPassword;

    private readonly IEncryptionService _encryptionService;

    /// <summary>ASP.NET builds a page through its parameterless constructor: the service comes from the container.</summary>
    public CProcessUserPendingRequest()
        : this(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service)
    {
    }

    public CProcessUserPendingRequest(IEncryptionService encryptionService)
    {
        _encryptionService = encryptionService;
    }

    /// <summary>
    /// Handles the Load event of the Page control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void Page_Load(object sender, System.EventArgs e)
    {
        if (!IsPostBack)
        {
            this.idUser = ReadQFInt("idUser");

            // Load user info
            CUserManager userManager = new CUserManager();
            CUser user = userManager.getUser(this.idUser);

            // Load Authentication Info
            PrireNor.Defs.CAuthenticationInfo authenticationInfo = AuthenticationService.LoadAuthenticationInfo(this.idUser);

            // Fill CAuthenticationInfo
            this.txtUsername.ReadOnly = true;
            this.txtUsername.Text = user.UserName;

            this.txtDomain.ReadOnly = true;
            this.txtDomain.Text = user.Domain;

            this.txtEmail.ReadOnly = true;
            this.txtEmail.Text = user.UserPreferences.ContactEmail;

            this.chkExpired.Checked = AuthenticationService.IsForcePasswordChangeEnabled(user.Domain);
            this.chkEnabled.Checked = user.Enabled;
            this.chkLocked.Checked = authenticationInfo.Locked;

            this.txtObservation.ReadOnly = true;
            this.txtObservation.Text = authenticationInfo.UserPendingRequest.Observation;
        }
    }

    /// <summary>
    /// event click on random password button called event _encryptionService.GenerateRandomPassword
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnRamdomPassword_Click(object sender, System.EventArgs e)
    {
        this.txtPassword.Attributes.Add("value", _encryptionService.GenerateRandomPassword(8, 12));
    }

    /// <summary>
    /// Event click on update button, update user data and send notification by email with your new access
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnUpdate_Click(object sender, System.EventArgs e)
    {
        this.sDecryptedPassword = string.Empty;

        this.idUser = ReadQFInt("idUser");

        // Update user status
        CUserManager userManager = new CUserManager();
        if (this.chkEnabled.Checked)
            userManager.enableUser(this.idUser);
        else
            userManager.disableUser(this.idUser);

        // Update authentication info
        PrireNor.Defs.CAuthenticationInfo authenticationInfo = AuthenticationService.LoadAuthenticationInfo(this.idUser);

        if (this.txtPassword.Text.Length > 0)
        {
            authenticationInfo.Password = this.txtPassword.Text;
            this.sDecryptedPassword = _encryptionService.EncryptData(this.txtPassword.Text, ECryptType.CRYPT_4_PRIRENOR);
        }

        authenticationInfo.Expired = this.chkExpired.Checked;
        authenticationInfo.Locked = this.chkLocked.Checked;

        AuthenticationService.PersistAuthenticationInfo(authenticationInfo);

        // Send email with username and password
        if (this.txtPassword.Text.Length > 0)
            ShowSendPasswordWindow();
        else
        {
            AuthenticationService.ProcessUserPendingRequest(authenticationInfo);

            // Redirect
            Response.Redirect("UserPendingRequests.aspx");
        }
    }

    private void ShowSendPasswordWindow()
    {
        string sScript = "<script language=\"javascript\">";
        sScript += "function showSendPasswordWindow(){";
        sScript += "myWnd = window.showModalDialog(\"SendPasswordToUser.aspx?idUser=" + this.idUser + "&DecryptedPassword=" + this.sDecryptedPassword + "\", null, \"dialogHeight:330px;dialogWidth:500px;center:yes,scroll:no;status:no;help:no\");\r\n\t\t\t\treturn true;}window.onload = showSendPasswordWindow;</script>";
        Response.Write(sScript);
    }

    /// <summary>
    /// Event click on Cancel button, redirect to search page
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void btnCancel_Click(object sender, System.EventArgs e)
    {
        Response.Redirect("UserPendingRequests.aspx");
    }

    #region Web Form Designer generated code

    override protected void OnInit(EventArgs e)
    {
        this.InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.Load += new EventHandler(this.Page_Load);
        this.btnRamdomPassword.Click += new EventHandler(this.btnRamdomPassword_Click);
        this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        this.txtPassword.TextMode = TextBoxMode.Password;
    }
    #endregion
}
