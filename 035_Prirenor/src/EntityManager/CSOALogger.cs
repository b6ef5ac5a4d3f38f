/*
 * Collects the progress messages of a service call in memory and turns the entity messages into
 * XML responses. Entity messages go into a de-duplicated list of strings, and attribute and
 * relation messages into ArrayLists. Instances live in CCacheManager.OperationCache under the
 * region "SLOG": getSOALogger returns the cached instance or stores a new or supplied one, and
 * ErrorLogger does the same for a second, separate entry. The XML methods wrap the entity messages
 * in an Entities element, so each message must be a well-formed fragment for LoadXml to succeed.
 * eliminateBranch and getLastElement treat the entity list as an ordered path, newest last.
 */
namespace PrireNor.EntityManager
{
	using System;
	using System.Collections.Generic;
    using System.Collections.ObjectModel;
	using System.Collections;
	using System.Xml;
    using System.Text;
    using PrireNor.Cache;

	/// <summary>
	/// This Logger is used by the SendandReceive method
	/// to write information regarding progress and exceptions
	/// </summary>
	public class CSOALogger
	{
		/// <summary>
		/// Keys of the two cache entries inside the "SLOG" region, one for the operation logger and
		/// one for the error logger.
		/// </summary>
		private const string SOALOGGERCACHEKEY = "1";
		private const string SOAERRORLOGGERCACHEKEY = "2";


		//List to use with ToArray
		private List<string> alEntMessages;
		//Array List to use
		private ArrayList alAtribMessages;
		private ArrayList alRelationsMessages;

		//Parameters for the string definition. from respective web service logic
		private int iSOAFlag;
		/// <summary>
		/// Like iSOAFlag, this is only stored and returned by this class.
		/// </summary>
		private int iTesterFlag;

		//XPath to where the error ocurred
		private string xpath;


		/// <summary>
		/// Plain storage for the error location; none of the XML methods here include it.
		/// </summary>
		public string XPath
		{
			get{return this.xpath;}
			set{this.xpath = value;}
		}


		//Variable to hold the Error Message
		private string customErrorMessage = "";
		
		#region Constructors

		/// <summary>
		/// private constructor => this way it enforces the use of the singleton logger.
		/// </summary>
		private CSOALogger()
		{
			// All three collections start empty, so the getters and XML methods never see null.
			alEntMessages = new List<string>();
			alAtribMessages = new ArrayList();
			alRelationsMessages = new ArrayList();
		}

		/// <summary>
		/// Create or Retrieves the logger
		/// </summary>
		/// <returns>The logger of the current operation</returns>
		public static CSOALogger getSOALogger()
		{
            return getSOALogger(null);
		}

        public static CSOALogger getSOALogger(CSOALogger loggerBK)
        {
            // GetData is called through CCacheManagerBase. A null result means nothing is cached
            // yet, which triggers creation below.
            var SOALogger = (CSOALogger)((CCacheManagerBase)CCacheManager.OperationCache).GetData("SLOG", SOALOGGERCACHEKEY);
            if (SOALogger == null)
            {
                // A supplied loggerBK is used only when nothing is cached yet. If a logger is
                // already cached, loggerBK is ignored and the cached one is returned.
                if (loggerBK == null)
                {
                    SOALogger = new CSOALogger();
                }
                else
                {
                    SOALogger = loggerBK;
                }

                // Storing it makes later calls against the same cache return this same instance.
                CCacheManager.OperationCache.Add("SLOG", SOALOGGERCACHEKEY, SOALogger);
            }

            return SOALogger;
        }

        /// <summary>
        /// The error logger is a complete singleton that handle diffrerences between the cases
        /// In one case, (Non tester) for error we dont want to return th vector 
        /// of all the entities and relations retreived in the service
        /// </summary>
        public CSOALogger ErrorLogger
        {
            set
            {
                // Replaces the cached error logger for every reader of ErrorLogger on the same
                // cache, not just for this instance.
                CCacheManager.OperationCache.Add("SLOG", SOAERRORLOGGERCACHEKEY, value);
            }
            get
            {

                // The error logger does not depend on the instance the property is read on. Any
                // instance returns the same cached object, which is created empty on first use.
                var ErrorSOALogger = (CSOALogger)((CCacheManagerBase)CCacheManager.OperationCache).GetData("SLOG", SOAERRORLOGGERCACHEKEY);
                if (ErrorSOALogger == null)
                {
                    ErrorSOALogger = new CSOALogger();
                    CCacheManager.OperationCache.Add("SLOG", SOAERRORLOGGERCACHEKEY, ErrorSOALogger);
                }

                return ErrorSOALogger;
            }
        }

        /// <summary>
        /// Gets and sets a Custom Error
        /// </summary>
		public string ErrorMessage
		{
			get{return this.customErrorMessage;}
			set {this.customErrorMessage = value;}
		}

		/// <summary>
		/// Gets or sets the debug flag of the logger
		/// </summary>
		public int FlagSOA
		{
			
			get{return this.iSOAFlag;}
			set{this.iSOAFlag = value;}
		}

		/// <summary>
		/// Gets or sets the tester flag of the logger
		/// </summary>
		public int TesterFlag
		{
			
			get{return this.iTesterFlag;}
			set
			{
				
				this.iTesterFlag = value;
			}
		}

		#endregion Constructors

		#region GetMessages
		/// <summary>
		/// Gets the current list of Entity messages
		/// </summary>
        public ReadOnlyCollection<string> getEntMessages {
            // AsReadOnly wraps the live list, so the view reflects later additions but cannot be
            // changed through it.
            get { return this.alEntMessages.AsReadOnly(); }
		}

		/// <summary>
		/// Gets the current list of Attribute messages
		/// </summary>
		public ArrayList getAtribMessages {
			// Returns the live ArrayList itself, so callers can add to it or clear it directly.
			get{return this.alAtribMessages;}
		}


		/// <summary>
		/// Gets the current list of Relation messages
		/// </summary>
		public ArrayList getRelationsMessages {
			get{return this.alRelationsMessages;}
		}



		#endregion GetMessages

		#region SetAtribMessages

		/// <summary>
		/// Add a string to the Atribute log
		/// </summary>
		/// <param name="atribInfo">The string message to add</param>
		public void setAtribMessages(string atribInfo)
		{
			this.alAtribMessages.Add(atribInfo);
		}

		#endregion SetAtribMessages


		#region SetRelationMessages

		/// <summary>
		/// Add a string to the Relation log
		/// </summary>
		/// <param name="relationInfo">The message to add to the collection</param>
		public void setRelationMessages(string relationInfo)
		{
			alRelationsMessages.Add(relationInfo);
		}


		#endregion SetRelationMessages


		#region AddEntMessage

		/// <summary>
		/// Add a string to the entities Log Messages
		/// </summary>
		/// <param name="sMessage">The message to add</param>
		public void AddEntMessage(string sMessage)
		{
			// Duplicates are skipped by exact string comparison, so each entity message is kept
			// once; Contains scans the whole list.
			if (!alEntMessages.Contains(sMessage))
			{
				alEntMessages.Add(sMessage);
			}
		}

		#endregion AddEntMessage

		#region Clean



		/// <summary>
		/// Deletes de previous entities values
		/// </summary>
		public void resetEntValues() {
			this.alEntMessages.Clear();
		}

		/// <summary>
		/// Deletes de previous Attributes values
		/// </summary>
		public void resetAtribValues()
		{
			this.alAtribMessages.Clear();
		}

		/// <summary>
		/// Removes the Previous relations
		/// </summary>
		public void resetRelationValues()
		{
			this.alRelationsMessages.Clear();
		}

		#endregion Clean

		#region Xml Conversion// Treat these special cases


		/// <summary>
		/// Converts the collection of entities to an XML document
		/// </summary>
		/// <returns>An XML document with the SOA response</returns>
		public XmlDocument MessageToXml() {
			XmlDocument SOAResponse = new XmlDocument();
			string XMLString = this.MessageToXmlAsString();
			// LoadXml throws XmlException if the joined messages do not form well-formed XML
			// inside Entities.
			SOAResponse.LoadXml(XMLString);
			return SOAResponse;
		}

        /// <summary>
        /// Converts the collection of entities in an xml document string
        /// </summary>
        /// <returns>XML document string</returns>
        public string MessageToXmlAsString()
        {
            string stHeaderXml = "<Entities>";
            string stFooterXml = "</Entities>";
            var messagesBuilder = new StringBuilder();

            if (alEntMessages.Count > 0)
            {
                foreach (var EntMessage in alEntMessages)
                {
                    messagesBuilder.Append(EntMessage);
                }
            }

            // With no messages the result is "<Entities></Entities>".
            return stHeaderXml + messagesBuilder + stFooterXml;
        }

		/// <summary>
		/// Aux to Transform Logs With extra info
		/// Takes the extra info node and returns the log as in the preceding version of the 
		/// CSOALogger without the extra info node and wihtout the <Entities> tags
		/// </summary>
		/// <param name="xmlcontent">Log content with the extra info node</param>
		/// <returns>Log content without the extra info node</returns>
		public static string preformatXml(string xmlcontent)
		{
			// Cuts everything from the first "<dummyAttrib>" to the end, then drops the first 10
			// characters, the length of "<Entities>". For example,
			// "<Entities><A/><dummyAttrib>x</dummyAttrib></Entities>" becomes "<A/>". The input
			// must contain "<dummyAttrib>" at position 10 or later, or Remove throws
			// ArgumentOutOfRangeException.
			int iInit = xmlcontent.IndexOf("<dummyAttrib>");
			int iLen = xmlcontent.Length - iInit;
			string xmlPreformatedContent;
			xmlPreformatedContent = xmlcontent.Remove(iInit, iLen);
			xmlPreformatedContent = xmlPreformatedContent.Remove(0, 10);

			return xmlPreformatedContent;
		}




		/// <summary>
		/// It adds the node information to the error message. This node information specifies where the error
		/// was happened within the XML tree
		/// </summary>
		/// <param name="nodeInfo">node information: it constians the element path inside the XML tree</param>
		/// <param name="processnode">bool variable to specify if the xml tree node has to be added to the error message</param>
		/// <returns>An XML document with the error message</returns>
		public XmlDocument ErrorMessageToXml(string nodeInfo, bool processnode)
		{
			XmlDocument SOAResponse = new XmlDocument();
			string extranode = "";
			// Only when processnode is true is nodeInfo trimmed, wrapped in NodeInformation and
			// appended after the entity messages inside Entities.
			if (processnode)
				{
					extranode = preformatXml(nodeInfo);
					extranode = "<NodeInformation>" + extranode + "</NodeInformation>";
				}
			else
				{
					extranode ="<NodeInformation>" + extranode + "</NodeInformation>";
				}
			
			string stHeaderXml = "<Entities>";
			string messages = "";
			foreach (string EntMessage in alEntMessages)
			{
				messages+=EntMessage;
			}
			string stFooterXml = "</Entities>";
			string XMLString = "";
			if (processnode) {XMLString = stHeaderXml + messages + extranode + stFooterXml;} 
			else {XMLString = stHeaderXml + messages + stFooterXml;}
			SOAResponse.LoadXml(XMLString);
			return SOAResponse;
		}

		/// <summary>
		/// Validates if the entity(en) exists (or not) in the messages log. (existance is based on the entity name (Path))
		/// </summary>
		/// <param name="entName">Entity name (Path) to be validated</param>
		/// <returns>true if the entity is in the messages collection, otherway false</returns>
		public bool exist(string entName)
		{
			bool res = false;
			// An exact, case-sensitive match against whole entity messages.
			if (alEntMessages.Contains(entName)) {res = true;}
			return res;
		}

		/// <summary>
		/// Get the last enitty path stored in the messages collection
		/// </summary>
		/// <returns>last entity path stored in the messages collection</returns>
		public string getLastElement()
		{
			// Returns an empty string, not null, when there are no messages.
			if (alEntMessages.Count > 0) {	return alEntMessages[alEntMessages.Count - 1].ToString();	}
			else {return "";}

		}
        /// <summary>
        /// The same as getLastElement but for the relation messages, returning an empty string when
        /// none are stored.
        /// </summary>
        public string getRelationLastElement()
        {
            if (alRelationsMessages.Count > 0)
            { return alRelationsMessages[alRelationsMessages.Count - 1].ToString(); }
            else
            { return ""; }
        }

		/// <summary>
		/// Eliminate a branch in the messages collection starting at 'sEntName'
		/// @note the enitity path has to exist in the collection otherway no branch will be removed.
		/// </summary>
		/// <param name="sEntName">entity path name starting the branch at be removed</param>
		public void eliminateBranch(string sEntName)
		{
			try 
			{
				// Removes the found entry and every entry after it, since messages are appended in
				// path order: [A, B, C, D] with B gives [A]. A missing name gives IndexOf -1, so
				// RemoveRange throws and the empty catch turns the call into a no-op.
				int iInit = alEntMessages.IndexOf(sEntName);
				int iLen = alEntMessages.Count - iInit;
				alEntMessages.RemoveRange(iInit, iLen);
			}
			catch { }
		}

		/// <summary>
		/// It returns the current log as an XML document. 
		/// This method is useful when exceptions are thrown.
		/// </summary>
		/// <returns>An XML document with the current log</returns>
		public XmlDocument ToXml()
		{
			XmlDocument SOAResponse = new XmlDocument();
			
			// Unlike MessageToXml, this string starts with an XML declaration; LoadXml accepts it
			// and the document keeps it as its first node.
			string stHeaderXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Entities>";
			string messages = "";
			foreach (string EntMessage in alEntMessages)
			{
				messages+=EntMessage;
			}
			string stFooterXml = "</Entities>";
			string XMLString = stHeaderXml + messages + stFooterXml;
			SOAResponse.LoadXml(XMLString);
			return SOAResponse;
		}

		#endregion Xml Conversion
	}
}
