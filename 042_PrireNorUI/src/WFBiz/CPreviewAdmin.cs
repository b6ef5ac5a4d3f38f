/*
 * Writes a form preview to a file instead of the HTTP response. While bHookRespWrite is true,
 * every buffered RespWrite overload appends to sResponse. PreviewForm2 renders the form through
 * CPreviewMagicForm, with this site as its context. It then writes the header text with
 * {PrirenorFormName} replaced, the buffered body, and the footer text. PreviewForm looks for
 * header.txt and footer.txt in the target file's folder.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Defs;
using Prirenor.DA;
using PrireNor.Render;
using Prirenor.UtilCommon;

namespace PrireNor.UI.WFBiz
{
	public class CPreviewAdmin: CSite
	{
		protected bool					bHookRespWrite			= true;
		protected StringBuilder			sResponse				= new StringBuilder();
		
		
		public CPreviewAdmin()
		{
			
		}

		#region Prirenor Express -  Portal - Convert SAM Account to UPN value
		/// <summary>
		/// This property return the Sam account.
		/// </summary>
		public override string sSAMAccount
		{
			get
			{
				// Returns the domain, a backslash and the username of the user with the smallest
				// idUser, joined with the database's concatenation symbol.
				string query = string.Format("select usr.domain {0} '\\' {0} usr.username from WFUSER usr where usr.idUser = (select min(wfid.idUser) from WFUSER wfid)", CDAUtil.DatabaseProperties.ConcatSymbol);
				var provider = Defs.UtilServer.CreateDataProvider();
				object SamAccount = provider.RunQueryScalar(query);
				return SamAccount.ToString();
			}
		}
		#endregion

		//Only writes to response if REALLY want to.
		public override void RespWrite(char ch)
		{
			if(bHookRespWrite)
				sResponse.Append(ch);
			else
				base.RespWrite(ch);
		}

		//Only writes to response if REALLY want to.
		public override void RespWrite(object obj)
		{
			if(bHookRespWrite)
				sResponse.Append(obj);
			else
				base.RespWrite(obj);
		}

		//Only writes to response if REALLY want to.
		public override void RespWrite(string s)
		{
			if(bHookRespWrite)
				sResponse.Append(s);
			else
				base.RespWrite(s);
		}

		/// <summary>
		/// This overload always throws, so output has to go through the other overloads.
		/// </summary>
		public override void RespWrite(char[] buffer, int index, int count) 
		{
			throw new ApplicationException(CResources.GetResourceString("CPreviewAdmin_Who", "Oops, Who is sending this Response!!!"));
		}

		public void PreviewForm(int idForm, string sFileName)
		{
			string					sHeaderFile		= Path.GetDirectoryName(sFileName) + @"\header.txt";
			string					sFooterFile		= Path.GetDirectoryName(sFileName) + @"\footer.txt";

			PreviewForm2(idForm, sFileName, sHeaderFile, sFooterFile);
		}

		public void PreviewForm2(int idForm, string sFileName, string sHeaderFile, string sFooterFile)
		{
			CPreviewMagicForm				mf	= new CPreviewMagicForm(this);
			
			mf.PreviewForm(idForm);

			// Deleting the file first makes AppendText start an empty file instead of adding to an
			// old preview.
			File.Delete(sFileName);
			StreamWriter	sw	= File.AppendText(sFileName);

			TextReader		tr	= File.OpenText(sHeaderFile);
			sw.Write(tr.ReadToEnd().Replace("{PrirenorFormName}", mf.FormName));
			tr.Close();

			sw.Write(sResponse);

			tr = File.OpenText(sFooterFile);
            sw.Write(tr.ReadToEnd());
			tr.Close();
			
			sw.Close();
		}
	}
}
