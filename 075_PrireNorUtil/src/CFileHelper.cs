using System;

using Prirenor.Settings;

namespace PrireNor.Util
{
	/// <summary>
	/// Helper class for file handling stuff
	/// </summary>
	public class CFileHelper
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public CFileHelper()
		{
		}

		public static string GetUniqueFileName (string strFileName)
		{


			string EXT = strFileName;

			//Rescata la extensión del archivo
			int index = strFileName.LastIndexOf(".");
			// A leading dot (index 0) is not treated as an extension, so ".cfg" keeps the whole
			// name as EXT.
			if (index > 0)
			{
				EXT = strFileName.Substring(index);
			}

			//Genera ciclo para regenerar el nombre del archivo
			string NEW_NAME = strFileName;

			int i = 1;
			while(System.IO.File.Exists(NEW_NAME))
			{

				// Replace swaps every occurrence of the extension text, so "a.txt.txt" becomes
				// "a_1.txt_1.txt"; without a dot, the whole name is replaced.
				NEW_NAME = strFileName.Replace(EXT,"_" + i + EXT);
				i++;
			}

			return NEW_NAME; 

		}

		public static string GenerateUniqueFileName()
		{
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Obtiene el nombre del archivo sin extensión
		/// </summary>
		/// <param name="strFileName"></param>
		/// <returns></returns>
		public static string GetDocNameNoExtension(string strFileName)
		{
			string strName = GetDocName(strFileName);
			// Splits at the first dot, so "report.final.pdf" gives "report".
			if (strName.IndexOf(".") > 0)
			{
				return strName.Substring(0, strName.IndexOf("."));
			}
			return strName;
		}


		/// <summary>
		/// Obtiene la extensión sin . del nombre de un archivo
		/// </summary>
		/// <param name="strFileName"></param>
		/// <returns></returns>
		public static string GetDocNameExtension(string strFileName)
		{
			string strName = GetDocName(strFileName);
			if (strName.IndexOf(".") > 0)
			{
				// Also splits at the first dot, giving "final.pdf" for "report.final.pdf"; with no
				// dot, the whole name comes back.
				return strName.Substring(strName.IndexOf(".")+1);
			}
			return strName;
		}


		/// <summary>
		/// Obtiene el nombre de un archivo llamado a través de su ruta
		/// </summary>
		/// <returns></returns>
		public static string GetDocName(string strFileName)
		{
			//Buscamos el / de la ruta
			int pos = strFileName.LastIndexOf("/");

			//Si no se encontró, entonces buscamos \
			if (pos < 0)
				pos = strFileName.LastIndexOf("\\");

			//Si todavía no se consiguió entonces no se puede saber el nombre
			if (pos < 0)
				return strFileName;

			string strResult = strFileName.Substring(pos+1);

			return strResult;
		}

		/// <summary>
		/// returns the path from a filepath
		/// </summary>
		/// <param name="strFileName"></param>
		/// <returns></returns>
		public static string GetPath(string strFileName)
		{
			//Buscamos el / de la ruta
			int pos = strFileName.LastIndexOf("/");

			//Si no se encontró, entonces buscamos \
			if (pos < 0)
				pos = strFileName.LastIndexOf("\\");

			//Si todavía no se consiguió entonces no se puede saber el nombre
			if (pos <= 0)
				return "";

			// A separator at position 0, as in "/file", returns an empty path rather than "/".
			string strRes = strFileName.Substring(0, pos);

			return strRes;
		}

		/// <summary>
		/// Return content type for a specific file
		/// </summary>
		/// <param name="sFileName"></param>
		/// <returns></returns>
		public static string GetContentType(string sFileName)
		{
			int pos = sFileName.LastIndexOf(".") + 1;
			// With no dot, pos is 0 and the whole name becomes the extension to match.
			string sension =  sFileName.Substring(pos, sFileName.Length - pos).ToUpper();

			// Default content type
			string sResult = "text/html;charset=UTF-8";
			
			// Read available content types from Config			
			string contenttypes = CSettingsFactory.Settings["ContentTypes"]; 

			// if setting not found use the backwards compatible settings
			if (contenttypes == null || contenttypes =="")
			{
				// Each entry is "EXT,type" and entries are separated by ';'.
				contenttypes =  "XLS,application/vnd.ms-excel;";
                contenttypes += "DOC,application/msword;";
                contenttypes += "JPG,image/jpeg;";
                contenttypes += "GIF,image/gif;";
                contenttypes += "PDF,application/pdf;";
                contenttypes += "ZIP,application/x-zip-compressed;";
				contenttypes += "RTF,application/msword;";
			}
			
			// Split it
			string[] arrTypes = contenttypes.Split(';');
			foreach (string item in arrTypes)
			{
				// Entries without a comma, or starting with one, are skipped, as is the empty
				// entry after the trailing semicolon.
				if (item.IndexOf(",") > 0)
				{
					string ses = item.Substring(0, item.IndexOf(",")).Trim();
					string type = item.Substring(item.IndexOf(",") + 1).Trim();
					if (ses != "" && type != "")
					{
						// Matching is case-insensitive on both sides, and the first matching entry
						// wins.
						if (ses.ToUpper() == sension)
						{
							sResult = type;
							break;
						}
					}
				}
			}
			return sResult;
		}
	}
}
