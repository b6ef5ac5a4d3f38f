using System;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Trace;
using Prirenor.Settings;
using ECMMimetype = PrireNor.ContentManager.Properties.ECMMimetype;



namespace PrireNor.ContentManager
{
	public	class CMimeTypesManager
	{
		/// <summary>
		/// the method that returns the mime type 
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public string getMimeType(string fileName)
		{
			string content = null;
			if(fileName == null)
			{
				return null;
			}
			else 
			{
				MimeType mime = null;

				// Only a name with exactly one dot yields an extension, e.g. "a.pdf" gives "pdf",
				// while "a.b.pdf" or "a" gives an empty result.
				string[] metadata = fileName.Split('.');

				// Get hashtable with all mime types
				Dictionary<string, MimeType> d = LoadMimeType();
				
				// Verify if the hashtable is not empty and the file name has exactly one extension
				if (d == null || metadata.Length != 2)
				{
					// Empty string means the lookup could not run, which differs from null for a
					// null name and from the octet-stream fallback.
					return string.Empty;
				}
				// Search a value
				mime = searchForMime(d, metadata[1]);

				// Unknown extensions and blank configured content types both fall back to the
				// generic binary type.
				if (mime == null)
				{
					content = "application/octet-stream";
					return content;
				}
				if (mime.Content == null) {
					mime.Content = "application/octet-stream";
				}
				if (mime.Content == string.Empty) {
					mime.Content = "application/octet-stream";
				}
				content = mime.Content;				
			}
			return content;
		}


		private string[] ReadPrireNorMimeTypes()
		{
			// The setting holds extra entries separated by semicolons, in the same format as the
			// built-in lines.
			string customMimeTypes = CSettingsFactory.Settings["ContentTypes"];
			if (customMimeTypes == null) {
				return null;
			}
			string[] types = customMimeTypes.Split(';');
			return types;
		}

		/// <summary>
		/// the method to load the mime types
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, MimeType> LoadMimeType()
		{
			// Each line is "extension,contentType[,editable]"; editable defaults to true unless
			// the third field reads "false" in any case.
			bool editable = true;
			char[] separator = new char[] { '\r', '\n' };

			Dictionary<string, MimeType> Mimes = new Dictionary<string, MimeType>();
			int count = 0;
			try
			{
				// Separate mime types
				string []FileTypes =  ECMMimetype.mime_extensions.ToString().Split( separator );
				string []PrireNorTypes =  ReadPrireNorMimeTypes();

				string[] types = MergeTypes(FileTypes, PrireNorTypes);
	
				foreach (string s in types)
				{
					string[] piecemimeextension;
					if (s.Length > 0)
					{
						// split each part
						piecemimeextension = s.Split(',');
						string extension = piecemimeextension[0];
						// A line without a comma makes this index fail, and the catch then
						// discards the whole list, returning null.
						string content = piecemimeextension[1];

						if (piecemimeextension.Length > 2) {
							string editableString = piecemimeextension[2].Trim();
							if (editableString.Equals("false", StringComparison.OrdinalIgnoreCase)) {
								editable = false;
							}
							else {
								editable = true;
							}
						}
						else {
							editable = true;
						}

						// added to hashtable
						MimeType mime = new MimeType();
						mime.Content = content;
						mime.Editable = editable;
						// The running counter prefix keeps keys unique when an extension repeats,
						// e.g. "0,pdf" and "7,pdf".
						Mimes.Add(count.ToString() + "," + extension, mime);
						count++;
					}
				}
				return Mimes;
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// the method for search the mime type extension
		/// </summary>
		/// <param name="dc"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		private MimeType searchForMime(Dictionary<string, MimeType> dc, string extension)
		{
			// Search the mime type
			foreach( KeyValuePair<string, MimeType> d in dc )
			{
				// The extension is the second key part after the counter; matching is
				// case-sensitive.
				string []info  = d.Key.Split(',');
				if (extension == info[1])
				{
					return d.Value;
				}
			}
			// if not exist return null
			return null;
		}

		private string[] MergeTypes(string[] FileTypes, string[] PrireNorTypes) {
			if (PrireNorTypes == null) {
				return FileTypes;
			}
			int count = 0;
			string[] res = new string[FileTypes.Length + PrireNorTypes.Length];
			foreach (string s in FileTypes) {
				res[count] = s;
				count++;
			}
			foreach (string s in PrireNorTypes) {
				res[count] = s;
				count++;
			}
			return res;
		}

	}// End CMimeTypesManager
}
