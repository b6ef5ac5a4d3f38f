/*
 * Works out the folder that holds a letter's uploaded files and lists its contents. The upload
 * path is joined directly to the rest, so it must end with a backslash.
 */
using System.IO;

namespace PrireNor.Render {

	public class CLetterTemplate {
		
		protected int m_idCase     	= -1;
		protected int m_idWFClass  	= -1;
		protected int m_idAttrib   	= -1;
		protected int m_idEntity   	= -1;
		protected int m_idKey 		= -1;
		protected string m_sUploadPath;

		public CLetterTemplate( int idCase, int idWFClass, int idAttrib, int idLetter, int idEntity, int idKey, string sUploadPath) {
			m_idCase = idCase;
			m_idWFClass = idWFClass;
			m_idAttrib = idAttrib;
			m_idEntity = idEntity;
			m_idKey = idKey;
			m_sUploadPath = sUploadPath;
		}

		public string DirLetter {
			get {
				string sDir = m_sUploadPath + m_idWFClass + @"\" + m_idCase + @"\" + m_idAttrib + @"\";
				if (Directory.Exists(sDir))
					return sDir;
				else {
					// The fallback groups keys in thousands: for example, idKey 12345 gives
					// "12\12345\". This path is returned without checking that it exists.
					sDir = m_sUploadPath + m_idEntity + @"\" + (m_idKey/1000) + @"\" + m_idKey + @"\" + m_idAttrib + @"\";
					return sDir;
				}
			}
		}

		public bool LetterDirectoryExists() {
			return Directory.Exists(DirLetter);
		}

		public string[] GetLetterDirectoryFiles() {
			return Directory.GetFiles(DirLetter);
		}
	}
}
