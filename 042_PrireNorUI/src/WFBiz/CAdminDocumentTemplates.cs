/*
 * Serves an admin page that lists stored document templates and template bindings as HTML tables
 * and imports or restores them through the document templates facade. Each table marks an
 * overridden entry with a "-override" row class and adds a restore link. That link reloads this
 * page with a restoreTmpl or restoreBng query parameter. Page_Load reads that parameter and calls
 * the matching facade restore. Page_Load, the restore path and the upload handler all report their
 * outcome only through the two hidden fields, so the values from whichever step runs last in a
 * request are what the client sees.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using PrireNor.UI.WFBase;
using PrireNor.Web.Interfaces.DocumentTemplates;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interop.DocumentTemplates;

namespace PrireNor.UI.WFBiz;

public class CAdminDocumentTemplates : CSite
{
	/// <summary>
	/// Localized outcome text for the client, always set together with hdfOperation, which takes
	/// "Restore", "Import" or "Error".
	/// </summary>
	protected HiddenField hdfMessage;

	protected HiddenField hdfOperation;

	protected FileUpload fuBdtFile;

	protected void Page_Load(object sender, EventArgs e)
	{
		// The two parameters are checked independently, so if both are present both restores run
		// and the binding message, set second, is the one left. Guid.Parse throws a
		// FormatException on a value that is not a GUID.
		if (Request.QueryString["restoreTmpl"] != null)
		{
			Guid entityId = Guid.Parse(Request.QueryString["restoreTmpl"]);
			ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.RestoreDocumentTemplate(entityId);
			hdfMessage.Value = CResourceManager.RM.GetString("AdminDocumentTemplatesRestoreDocumentMsg");
			hdfOperation.Value = "Restore";
		}
		if (Request.QueryString["restoreBng"] != null)
		{
			Guid entityId2 = Guid.Parse(Request.QueryString["restoreBng"]);
			ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.RestoreDocumentTemplateBinding(entityId2);
			hdfMessage.Value = CResourceManager.RM.GetString("AdminDocumentTemplatesRestoreBindingMsg");
			hdfOperation.Value = "Restore";
		}
	}

	protected void btnLoad_Click(object sender, EventArgs e)
	{
		// The empty-name test short-circuits, so isValidFile runs only when a file name was
		// posted; anything failing either test gets the error message and nothing is imported.
		if (!string.IsNullOrEmpty(fuBdtFile.FileName) && isValidFile(fuBdtFile.FileName))
		{
			// The whole uploaded content is passed as one byte array.
			ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.ImportDocumentTemplatesBdtData(fuBdtFile.FileBytes);
			hdfMessage.Value = CResourceManager.RM.GetString("AdminDocumentTemplatesBdtFileLoadedMsg");
			hdfOperation.Value = "Import";
		}
		else
		{
			hdfMessage.Value = CResourceManager.RM.GetString("AdminDocumentTemplatesInvalidFile");
			hdfOperation.Value = "Error";
		}
	}

	public string RenderDocumentBindings()
	{
		StringBuilder stringBuilder = new StringBuilder();
		List<DocumentTemplatesBindingJson> storeDocumentTemplatesBindings = ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.GetStoreDocumentTemplatesBindings();
		// An empty list yields a single message span and no table, so not even the header row is
		// written.
		if (storeDocumentTemplatesBindings.Count == 0)
		{
			stringBuilder.AppendFormat("<span class=\"biz-documentTemplates-message\">{0}</span>", CResourceManager.RM.GetString("AdminDocumentTemplatesNoBindings"));
		}
		else
		{
			// Table layout is a header row followed by one row per binding; the option header is
			// blank and row option cells appear only for overridden items.
			stringBuilder.Append("<div class=\"biz-documentTemplates-innerTable\">");
			stringBuilder.Append("<div class=\"biz-documentTemplates-innerTable-row\">");
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_name\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesBndgColName"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_conf\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesBndgColConfigurations"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_xpath\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesBndgColXpath"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_option\"><h3>{0}</h3></div>", string.Empty);
			stringBuilder.Append("</div>");
			foreach (DocumentTemplatesBindingJson item in storeDocumentTemplatesBindings)
			{
				string text = "<div class=\"biz-documentTemplates-innerTable-row";
				string text2;
				// A null HasOverride counts as not overridden: null or false gives class
				// "biz-documentTemplates-innerTable-row", true gives
				// "biz-documentTemplates-innerTable-row-override".
				if (!((MetadataObjectAdapter)item).HasOverride.HasValue || !((MetadataObjectAdapter)item).HasOverride.Value)
				{
					text2 = string.Empty;
				}
				else
				{
					text2 = "-override";
				}
				string value = text + text2 + "\">";
				stringBuilder.Append(value);
				// Name and XPath are HTML-encoded because they are stored text; the configuration
				// count is a number and is written as is.
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_name\">{0}</div>", HttpUtility.HtmlEncode(item.Name));
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_conf\">{0}</div>", item.Configurations.Count.ToString());
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_xpath\">{0}</div>", HttpUtility.HtmlEncode(item.XPathAttribute.Xpath));
				if (((MetadataObjectAdapter)item).HasOverride.HasValue && ((MetadataObjectAdapter)item).HasOverride.Value)
				{
					// The link points back to this page with restoreBng set to the binding Id,
					// which Page_Load picks up on the next request.
					stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_option\"><a href=\"AdminDocumentTemplates.aspx?restoreBng={0}\">{1}</a></div>", ((MetadataObjectAdapter)item).Id, CResourceManager.RM.GetString("AdminDocumentTemplatesBndgRestoreMsg"));
				}
				stringBuilder.Append("</div>");
			}
			stringBuilder.Append("</div>");
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Builds the template table the same way as RenderDocumentBindings, with type and upload date
	/// columns, and uses restoreTmpl in its restore link.
	/// </summary>
	public string RenderTemplates()
	{
		StringBuilder stringBuilder = new StringBuilder();
		List<DocumentTemplateJson> storeDocumentTemplates = ServiceLocator.GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>.Service.GetStoreDocumentTemplates();
		if (storeDocumentTemplates.Count == 0)
		{
			stringBuilder.AppendFormat("<span class=\"biz-documentTemplates-message\">{0}</span>", CResourceManager.RM.GetString("AdminDocumentTemplatesNoDocuments"));
		}
		else
		{
			stringBuilder.Append("<div class=\"biz-documentTemplates-innerTable\">");
			stringBuilder.Append("<div class=\"biz-documentTemplates-innerTable-row\">");
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_name\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesTmplColName"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_type\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesTmplColType"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_date\"><h3>{0}</h3></div>", CResourceManager.RM.GetString("AdminDocumentTemplatesTmplColDate"));
			stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_option\"><h3>{0}</h3></div>", string.Empty);
			stringBuilder.Append("</div>");
			foreach (DocumentTemplateJson item in storeDocumentTemplates)
			{
				string text = "<div class=\"biz-documentTemplates-innerTable-row";
				string text2;
				if (!((MetadataObjectAdapter)item).HasOverride.HasValue || !((MetadataObjectAdapter)item).HasOverride.Value)
				{
					text2 = string.Empty;
				}
				else
				{
					text2 = "-override";
				}
				string value = text + text2 + "\">";
				stringBuilder.Append(value);
				// Only the template name is HTML-encoded; Format and UploadDate are written
				// through ToString.
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_name\">{0}</div>", HttpUtility.HtmlEncode(item.TemplateName));
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_type\">{0}</div>", item.Format.ToString());
				stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_date\">{0}</div>", item.UploadDate.ToString());
				if (((MetadataObjectAdapter)item).HasOverride.HasValue && ((MetadataObjectAdapter)item).HasOverride.Value)
				{
					stringBuilder.AppendFormat("<div class=\"biz-documentTemplates-innerTable-column_option\"><a href=\"AdminDocumentTemplates.aspx?restoreTmpl={0}\">{1}</a></div>", ((MetadataObjectAdapter)item).Id, CResourceManager.RM.GetString("AdminDocumentTemplatesTmplRestoreMsg"));
				}
				stringBuilder.Append("</div>");
			}
			stringBuilder.Append("</div>");
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Compares the text after the last dot, uppercased, with "BDT": "a.bdt" and "a.Bdt" pass,
	/// "a.bdt.zip" fails. With no dot, LastIndexOf gives -1, so the whole name is compared and a
	/// file named "bdt" passes.
	/// </summary>
	private bool isValidFile(string filename)
	{
		return filename.Substring(filename.LastIndexOf('.') + 1).ToUpper().Equals("BDT");
	}
}
