/*
 * Fills a message template's subject and body with values drawn from a workflow entity graph,
 * rules, HTML grids and case data, and adds file attachments to the message along the way.
 * resolveTemplate finds each angle-bracketed token and passes tokens of the basic or grid shape to
 * getValue, which runs parseToken, discoverEntityAttrib, processElem and formatValue in that
 * order. The result replaces the token in ResultantSubject or ResultantBody, which start as copies
 * of the template text, so a token that resolves to its own text stays visible. Tokens that don't
 * fit, or that arrive without a root entity, raise evtParseTemplate instead. File and letter
 * tokens render as empty text and push paths onto the message's attachment list.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Util;
using PrireNor.WFES.Util;
using System.Data;
using System.Diagnostics;
using Prirenor.DA.Defs;
using Vision.Util;
using System.IO;
using System.Linq;
using System.Globalization;
using Prirenor.UtilCommon;
using Prirenor.Settings;
using PrireNor.Rules;
using PrireNor.Defs;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// Signature for evtParseTemplate; the args are built from the message alone, so a handler gets
    /// no token text, only this template as sender.
    /// </summary>
    public delegate void parseTemplate(object sender, CMessageTemplateEventArgs e);

    /// <summary>
    /// Holds one template's source text and its resolved text; resolveTemplate changes the
    /// resultant fields in place, so an instance carries the state of its last resolution.
    /// </summary>
    public class CMessageTemplate : IDisposable
    {
        #region Constants
        /// <summary>
        /// Element type for plain attribute tokens such as &lt;Customer.Name:LongDate&gt;, which
        /// carry no keyword prefix; parseToken's default branch yields it.
        /// </summary>
        public const string ELEM = "";
        /// <summary>
        /// Keywords are compared case-sensitively with the first colon-separated segment in
        /// parseToken; a token starting with any other word is treated as a plain attribute path.
        /// </summary>
        public const string ELEM_RULE = "Rule";
        public const string ELEM_LETTER = "Letter";
        public const string ELEM_FILE = "File";
        public const string ELEM_GRID = "Grid";
        public const string ELEM_CASE = "Case";

        /// <summary>
        /// Finds candidate tokens: any run of letters, digits, whitespace, quotes and the listed
        /// punctuation between angle brackets, so it also catches tags that the two narrower
        /// patterns below reject.
        /// </summary>
        public const string MAIN_PATTERN = @"<[A-Za-z0-9.,:;_()#%/@\s""=]+>";
        /// <summary>
        /// Plain or keyword token: an optional Word: prefix, a dotted path and an optional :Format
        /// suffix, e.g. &lt;Rule:Total:Money&gt; or &lt;Order.Customer.Name&gt;.
        /// </summary>
        public const string BASIC_PATTERN = @"<(\w+\:)?\w+(\.\w+)*(\:\w+)?>";
        /// <summary>
        /// Grid token: a name, an optional path, two more segments, an optional :d.d value, then
        /// optional name="a:b;c:d" attribute pairs, e.g. &lt;Grid:Lines:Summary
        /// cols="Qty:Amount"&gt;.
        /// </summary>
        public const string GRID_PATTERN = @"<\w+(\:\w+(\.\w+)*)?\:\w+\:\w+(\:\d\.\d)?(\ )?((\w+\=\""(\w+\:\w+\;?)*\"")\s*)*>";
        #endregion

        #region Fields
        /// <summary>
		/// ID of the template.
		/// </summary>
        protected int iId;

		/// <summary>
		/// Type of template.
		/// </summary>
        protected EMessageTemplateType templateType;

		/// <summary>
		/// Subject of the template.
		/// </summary>
        protected string sTemplateSubject;

		/// <summary>
		/// Body of the template.
		/// </summary>
        protected string sTemplateBody;

		/// <summary>
		/// Resultant subject of the template.
		/// </summary>
        protected string sResultantSubject;

		/// <summary>
		/// Resultant body of the template.
		/// </summary>
        protected string sResultantBody;

        /// <summary>
        /// Only flips once; the class holds no other resources, so Dispose has no further effect.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Events
        /// <summary>
        /// Event that handles the external template parsing process
        /// </summary>
        public event parseTemplate 
			evtParseTemplate;
        #endregion

        #region Properties
        /// <summary>
		/// Retrieves the template's id.
		/// </summary>
        public int Id
        {
            get
            {
                return this.iId;
            }
        }

		/// <summary>
		/// Retrieves a template's type.
		/// </summary>
        public EMessageTemplateType TemplateType
        {
            get
            {
                return this.templateType;
            }
        }

		/// <summary>
		/// Retrieves a template's subject.
		/// </summary>
        public string TemplateSubject
        {
            get
            {
                return this.sTemplateSubject;
            }
        }

		/// <summary>
		/// Retrieves a template's body.
		/// </summary>
        public string TemplateBody
        {
            get
            {
                return this.sTemplateBody;
            }
        }

		/// <summary>
		/// Retrieves or sets the resultant subject.
		/// </summary>
        public string ResultantSubject
        {
            get
            {
                return this.sResultantSubject;
            }
            // Setting this before resolveTemplate changes the text that substitutions work on,
            // because resolution replaces tokens in the current resultant value, not in a fresh
            // copy of the template.
            set
            {
                this.sResultantSubject = value;
            }
        }

		/// <summary>
		/// Retrieves or sets the resultant body.
		/// </summary>
        public string ResultantBody
        {
            get
            {
                return this.sResultantBody;
            }
            set
            {
                this.sResultantBody = value;
            }
        }
        #endregion
 
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iId">Primary key of a template</param>
        /// <param name="templateType">Type of template</param>
        /// <param name="sTemplateSubject">Subject of the template</param>
        /// <param name="sTemplateBody">Body of the template</param>
        public CMessageTemplate(int iId, EMessageTemplateType templateType, string sTemplateSubject, string sTemplateBody)
		{
			this.iId = iId;
			this.templateType = templateType;
			this.sTemplateSubject = sTemplateSubject;
			this.sTemplateBody = sTemplateBody;

			// Resultant text starts as the raw template, so any token that is never resolved stays
			// in the output verbatim.
			this.sResultantSubject = sTemplateSubject;
			this.sResultantBody = sTemplateBody;
		}
        #endregion

        #region Methods
        /// <summary>
        /// Matches are found in the original template text but replacements go into the resultant
        /// text. String.Replace swaps every occurrence, so a token that appears three times is
        /// evaluated three times, yet all copies are replaced on the first pass and the later
        /// passes find nothing to replace.
        /// </summary>
        public void resolveTemplate(string sRootEntityName, object oSurrogateKey, CMessageDeprecated message)
        {
            string sValue;

            // The root entity is loaded only when both name and key are present; without it every
            // token goes to the event branch below.
            CEntity rootEntity = !UtilCommons.IsNull(sRootEntityName) && !UtilCommons.IsNull(oSurrogateKey) ? CEntityManager.GetEntity(sRootEntityName, oSurrogateKey) : null;

            foreach (Match m in Regex.Matches(this.sTemplateSubject, MAIN_PATTERN, RegexOptions.IgnoreCase))
            {
                // Tokens of the basic or grid shape are resolved here; any other token raises the
                // event once for each match.
                if ((Regex.IsMatch(m.Value, BASIC_PATTERN, RegexOptions.IgnoreCase) && rootEntity != null) || (Regex.IsMatch(m.Value, GRID_PATTERN, RegexOptions.IgnoreCase) && rootEntity != null))
                {
                    sValue = this.getValue(m.Value, rootEntity, message);
                    // A value equal to the bracket-stripped token counts as unresolved: <Foo>,
                    // where Foo is neither a fact nor an attribute of the root, yields "Foo" and
                    // is left in place. <Foo:Money> also yields "Foo", which fails to parse as
                    // money and becomes empty, so that token is removed.
                    if (sValue != m.Value.Replace("<", "").Replace(">", ""))
                    {
                        this.sResultantSubject = this.sResultantSubject.Replace(m.Value, sValue);
                    };
                }
                else if (this.evtParseTemplate != null)
                {
                    this.evtParseTemplate(this, new CMessageTemplateEventArgs(message));
                }
            }
            
            // Same pass over the body; the two loops differ only in the text they scan and the
            // field they write.
            foreach (Match m in Regex.Matches(this.sTemplateBody, MAIN_PATTERN, RegexOptions.IgnoreCase))
            {
                if ((Regex.IsMatch(m.Value, BASIC_PATTERN, RegexOptions.IgnoreCase) && rootEntity != null) || (Regex.IsMatch(m.Value, GRID_PATTERN, RegexOptions.IgnoreCase) && rootEntity != null))
                {
                    sValue = this.getValue(m.Value, rootEntity, message);
                    if (sValue != m.Value.Replace("<", "").Replace(">", ""))
                    {
                        this.sResultantBody = this.sResultantBody.Replace(m.Value, sValue);
                    };
                }
                else if (this.evtParseTemplate != null)
                {
                    this.evtParseTemplate(this, new CMessageTemplateEventArgs(message));
                }
            }
        }

        /// <summary>
		/// Gets a value specified by parameter match.
		/// </summary>
		/// <param name="match">Special string to be translated.</param>
		/// <param name="rootEntity">Root entity instance.</param>
		/// <param name="message">Message of notification</param>
		/// <returns>Translated string.</returns>
        protected string getValue(string match, CEntity rootEntity, CMessageDeprecated message)
		{
			string sElemType, sElemFormat, sEvalString;
			string[] arrEntityTokens = null;
			string[] arrOtherElems = null;

			sElemFormat = sEvalString = string.Empty;

			string sValue = string.Empty;

			CEntity ent = rootEntity;
            CAttribute att = null;

			// Parse the token, then walk the entity path from the root, which may move ent to a
			// related or child entity and infer a format from the attribute's type. Then compute
			// the raw value and format it.
			this.parseToken(match, out sElemType, out sElemFormat, out sEvalString, out arrEntityTokens, out arrOtherElems);
			this.discoverEntityAttrib(arrEntityTokens, ref ent, ref att, ref sElemFormat);

            sValue = this.processElem(ent, att, message, sElemType, sEvalString, arrOtherElems);

			return this.formatValue(sElemFormat, sValue);
		}

		/// <summary>
		/// Parses a template string.
		/// </summary>
		/// <param name="match">Element to be parsed.</param>
		/// <param name="sElemType">Element type.</param>
		/// <param name="sElemFormat">Element format.</param>
		/// <param name="sEvalString">Evaluation string.</param>
		/// <param name="arrEntityTokens">Array of string containing the attribute navigation.</param>
		/// <param name="arrOtherElems">Array of string containing remaining elements in match.</param>
		private void parseToken(string match, out string sElemType, out string sElemFormat, out string sEvalString, out string[] arrEntityTokens, out string[] arrOtherElems)
		{
			sElemFormat = sEvalString = string.Empty;
			arrEntityTokens = arrOtherElems = null;
			string[] tokens;
            string sMatch = match.Replace("<", "").Replace(">", "");

			// Brackets are stripped before splitting, so "<Rule:Total:Money>" becomes
			// ["Rule","Total","Money"]: rule name Total, format Money.
			tokens = sMatch.Split(':');

			if(tokens.Length == 0)
			{
				sElemType = ELEM;
				sEvalString = tokens[0];
				arrEntityTokens = sEvalString.Split('.');
				return;
			}
			
			// The keyword match is case-sensitive even though the regexes ignore case, so "rule:X"
			// is treated as a plain path named "rule" with format "X".
			switch(tokens[0])
			{
				case ELEM_RULE:
					sElemType = ELEM_RULE;
					sEvalString = tokens[1];
					sElemFormat = tokens.Length < 3 ? string.Empty : tokens[2];
					arrEntityTokens = sEvalString.Split('.');
					break;
				case ELEM_LETTER:
					sElemType = ELEM_LETTER;
					sEvalString = tokens[1];
					arrEntityTokens = sEvalString.Split('.');
					break;
				case ELEM_FILE:
					sElemType = ELEM_FILE;
					sEvalString = tokens[1];
					arrEntityTokens = sEvalString.Split('.');
					break;
				case ELEM_GRID:
					sElemType = ELEM_GRID;
					// arrEntityTokens stays null for grids, so discoverEntityAttrib does no walk
					// and the table renders from the root entity.
					arrOtherElems = new string[4];
					// Attribute text after the first space may itself contain colons, so only the
					// head before that space is split again. For <Grid:Lines:Summary
					// cols="Qty:Amount"> the head gives three tokens and the result is
					// ["Lines","Summary","1.0"," cols=\"Qty:Amount\""], with the leading space
					// kept.
					string sISMatch = sMatch.Split(' ')[0];
					tokens = sISMatch.Split(':');

                    // Four head tokens supply the third value from tokens[3]; with three, "1.0" is
                    // used instead.
                    if (tokens.Length == 4)
                    {
                        arrOtherElems[0] = tokens[1];
                        arrOtherElems[1] = tokens[2];
                        arrOtherElems[2] = tokens[3];
                        arrOtherElems[3] = sMatch.Substring(sMatch.Split(' ')[0].Length);
                    }
                    else if (tokens.Length == 3)
					{
						arrOtherElems[0] = tokens[1];
						arrOtherElems[1] = tokens[2];
						arrOtherElems[2] = "1.0";
						arrOtherElems[3] = sMatch.Substring(sMatch.Split(' ')[0].Length);
					}
					else
					{
						// Any other head count takes the first two segments after the keyword,
						// sets the third value to "1.0" and passes no attribute text.
						arrOtherElems[0] = tokens[1];
						arrOtherElems[1] = tokens[2];
						arrOtherElems[2] = "1.0";
						arrOtherElems[3] = "";
					}
					break; 
				case ELEM_CASE:
					sElemType = ELEM_CASE;
					sEvalString = tokens[1];
					arrEntityTokens = sEvalString.Split('.');
					break;
				default:
					// A plain token is Path or Path:Format; segments after the second are ignored.
					sElemType = ELEM;
					sEvalString = tokens[0];
					arrEntityTokens = sEvalString.Split('.');
					if(tokens.Length > 1)
						sElemFormat = tokens[1];
					break;
			}
		}

		/// <summary>
		/// Discovers the corresponding entity/attribute. Looks into simple attributes and facts.
		/// </summary>
		/// <param name="arrEntityTokens">Array of strings containing relation name.</param>
		/// <param name="ent">CEntity object.</param>
		/// <param name="att">CAttribute object.</param>
		/// <param name="sElemFormat">Element's format to be used.</param>
		private void discoverEntityAttrib(string[] arrEntityTokens, ref CEntity ent, ref CAttribute att, ref string sElemFormat)
		{
            CFact fact = null;

			if (arrEntityTokens != null)
			{
				// Walks the path one segment at a time. A fact name moves ent to the fact's first
				// child entity. An attribute name sets att, and if more segments follow and the
				// attribute references another entity, ent moves to the entity whose key is that
				// attribute's value.
				for(int i = 0; i < arrEntityTokens.Length; i++)
				{
					if(ent.Facts.ContainsKey(arrEntityTokens[i]))
					{
						fact = ent.Facts[arrEntityTokens[i]];
						ent = fact.ChildEntities.GetByIndex(0);
					}
					else
					{
						// A failed lookup is ignored, leaving att at its previous value: null, or
						// the attribute from an earlier segment.
						try
						{
							att = ent.Attributes[arrEntityTokens[i]];
						}
						catch
						{
                            //Not handled
						}

						// The last segment is never followed, so <Order.Customer> yields the
						// Customer attribute's own stored value, not the related entity.
						if(i < arrEntityTokens.Length - 1 && att != null && att.IdRelatedEntity > 0)
						{
							if (!UtilCommons.IsNull(att.Value))
							{
								ent = CEntityManager.GetEntity(att.IdRelatedEntity, att.Value);
							}
							else
							{
								// An empty reference ends the walk with no attribute, so
								// processElem falls back to the path text.
								att = null;
								break;
							}
						}
					}
				}
			}

			// A format given in the token wins; otherwise Money attributes get currency formatting
			// and DateTime attributes the long date form.
			if(att != null && sElemFormat.Length == 0)
			{
				switch(att.Type)
				{
					case EDataType.Money:
						sElemFormat = "Money";
						break;
					case EDataType.DateTime:
						sElemFormat = "LongDate";
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Evaluates and replaces a rule expression.
		/// </summary>
		/// <param name="ent">CEntity if template type is instance.</param>
		/// <param name="att">CAttribute if template type is instance.</param>
		/// <param name="sElemType">Element type.</param>
        /// <param name="message">Message of notification</param>
		/// <param name="sEvalString">String to be evaluated.</param>
		/// <param name="arrOtherElems">Array of string containing remaining elements in match.</param>
		/// <returns>Resultant string from evaluating.</returns>
        private string processElem(CEntity ent, CAttribute att, CMessageDeprecated message,
                                   string sElemType, string sEvalString, string[] arrOtherElems)
		{
			string sValue = sEvalString;

			// Base value: the path text when no attribute was found, empty for a null or DBNull
			// value, otherwise the value's string form. The element cases below may override it.
			if(att == null)
				sValue = sEvalString;
			else if(att.Value == null || att.Value == DBNull.Value)
				sValue = string.Empty;
			else
				sValue = att.Value.ToString();

			switch(sElemType)
			{
				// File tokens add the attribute's uploaded files to the message and render as
				// nothing; failures also render as nothing.
				case ELEM_FILE:
					try
					{
                        this.attachFiles(att, ent, message);
						sValue = string.Empty;
					}
					catch
					{
						sValue = string.Empty;
					}
					break;
				// The letter is generated before attachFiles lists the attribute's directory.
				// Unlike File, failures here propagate to the caller.
				case ELEM_LETTER:
					try
					{
                        this.generateLetterUsingReflection(att.Id, att.Value, ent.Id, ent.SurrogateKeyValue);
                        this.attachFiles(att, ent, message);
						sValue = string.Empty;
					}
					catch(Exception)
					{
						sValue = string.Empty;
						throw;
					}
					break;
				// Looks up the rule named in the token; if none is found the base value stays. An
				// entity with a surrogate key feeds the rule expression directly, otherwise its
				// data table is used.
				case ELEM_RULE:
					try
					{
						IRule rule = CRuleManager.getRule(sEvalString);
						if(rule != null)
						{
                            string expression = string.Empty;

                            if (ent.SurrogateKeyValue != null)                                                               
                                expression = CRule.replaceExpression(rule.RuleContent, ent);                                                                
                            else                                                              
                                expression = CRule.replaceExpression(rule.RuleContent, ent.GetDataTable());
                                                                
							Object oValue = CRuleEngine.processCode(expression);
							sValue = (oValue == null)?string.Empty:oValue.ToString();
						}
					}
					catch(Exception)
					{
						throw;
					}
					break;
				// Renders an HTML table from ent using the four parsed grid parts; any exception
				// becomes its message text inside the output instead of being thrown.
				case ELEM_GRID:
					try
					{
						CHTMLRenderTable tabla = new CHTMLRenderTable(ent);
						tabla.HTMLFormat = true;
						sValue = tabla.CreateHTMLTable(arrOtherElems[0], arrOtherElems[1], arrOtherElems[2], arrOtherElems[3]);
					}
					catch(Exception e)
					{
						sValue = string.Empty + e.Message;
					}
					break; 
				// The entity's surrogate key is used as the process instance id. CASENUMBER and
				// RADNUMBER both give the radication number, IDCASE gives the numeric id, and
				// other names keep the base value. Errors propagate.
				case ELEM_CASE:
					try
					{
						CProcess process = CWorkflowManager.WfManager.getProcessInstance(null, Convert.ToInt32(ent.SurrogateKeyValue));

						switch(sEvalString.ToUpper())
						{
							case "CASENUMBER":
                            case "RADNUMBER":
								sValue = process.RadicationNumber;
								break;
							case "IDCASE":
								sValue = process.Id.ToString();
								break;
						}
					}
					catch(Exception)
					{
						sValue = string.Empty;
						throw;
					}
					break;
				default:
					break;
			}

			return sValue;
		}

		/// <summary>
		/// Formats a value using the enumerated types.
		/// </summary>
		/// <param name="eType">Attribute´s data type.</param>
		/// <param name="sValue">Value to be formated.</param>
		/// <returns>Formated value.</returns>
		protected string formatValue(EDataType eType, string sValue)
		{
			// Only Money maps to a format name; any other type passes sValue through unchanged via
			// the string overload.
			string sFormat = "";

			switch(eType)
			{
				case EDataType.Money:
					sFormat = "Money";
					break;
				default:
					sFormat = "";
					break;
			}

			return this.formatValue(sFormat, sValue);
		}

		/// <summary>
		/// Formats a value using the format string specified by parameter sFormat.
		/// </summary>
		/// <param name="sFormat">Formatting string.</param>
		/// <param name="sValue">String containing the value to be formatted.</param>
		/// <returns>Formatted string or original string.</returns>
		protected string formatValue(string sFormat, string sValue)
		{
			string sRet = sValue;

			// An empty format returns the input as is; an unknown format name also comes back
			// unchanged through the switch default.
			if(sFormat == string.Empty)
			{
				sRet = sValue;
			}
			else
			{
				// Date patterns come from the UI culture and money and percent output from the
				// currency culture. DateTime.Parse and Double.Parse get no provider, so input is
				// read in the current thread culture.
				CultureInfo culture = CCulture.CurrentUICulture;
                CultureInfo currencyCulture = CCulture.CurrencyCulture;

				switch(sFormat)
				{
					// Each formatter turns an unparsable value into an empty string instead of
					// raising an error.
					case "LongDate":
						try
						{
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.LongDatePattern, culture);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "ShortDate":
						try
						{
							// The short-date variants pass no culture to ToString, so names and
							// separators follow the current thread culture while the pattern comes
							// from the UI culture.
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.ShortDatePattern);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "LongDateShortTime":
						try
						{
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.LongDatePattern + " " + culture.DateTimeFormat.ShortTimePattern, culture);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "LongDateLongTime":
						try
						{
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.LongDatePattern + " " + culture.DateTimeFormat.LongTimePattern, culture);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "ShortDateShortTime":
						try
						{
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "ShortDateLongTime":
						try
						{
							sRet = DateTime.Parse(sValue).ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "Money":
						try
						{
                            //Using Format string and CultureInfo instead of 
                            //CultureInfo.CurrencySymbol property because it does not work with
                            //Korean - Corea du Sur - ko culture                            
                            sRet = Double.Parse(sValue).ToString("C", currencyCulture);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "Percent":
						try
						{
							// "P" multiplies by 100, so a stored 0.25 prints as 25 percent, with
							// the currency culture's decimals and symbol placement.
							sRet = Double.Parse(sValue).ToString("P", currencyCulture);
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					case "YesNo":
						try
						{
							// Only the exact string "1" counts as yes; "True", "0", an empty
							// string and anything else give the No text.
							sRet = (sValue == "1")?CResources.GetResourceString("CRTFRenderTable_Yes", "Yes"):CResources.GetResourceString("CRTFRenderTable_No", "No");
						}
						catch
						{
							sRet = string.Empty;
						}
						break;
					default:
						break;
				}
			}

			return sRet;
		}

		/// <summary>
		/// Returns a file name with extension from the path of the sFullFileName
		/// </summary>
		/// <param name="strFileName">Full path file name</param>
		/// <returns>File name with extension</returns>
		public static string getDocName(string strFileName)
		{
			// Looks for the last forward slash and falls back to the last backslash. A negative
			// position is treated as not found, and then the whole string is returned.
			int iPos = CString.InStrRev(strFileName, "/");
			if(iPos < 0)
				iPos = CString.InStrRev(strFileName, @"\");
			if(iPos >= 0)
				return strFileName.Substring(iPos + 1);
			else
				return strFileName;
		}
        #endregion
 
        #region Auxiliary Methods
        /// <summary>
        /// Process the message attachment files
        /// </summary>
        /// <param name="att">Instance of message attribute</param>
        /// <param name="ent">Instance of an entity</param>
        private void attachFiles(CAttribute att, CEntity ent, CMessageDeprecated message)
        {
            // Attach files to parameters
            if (att.Value != null && att.Value != DBNull.Value && Convert.ToInt32(att.Value) != 0)
            {
                // The directory is UploadPath + entity id / (key / 1000) / key / attribute id /,
                // and no separator is inserted after UploadPath, so that setting must end in one.
                // For entity 12, key 34567 and attribute 8 this is UploadPath + 12/34/34567/8/;
                // the integer division groups keys into folders of a thousand.
                StringBuilder path = new StringBuilder(CSettingsFactory.Settings["UploadPath"]);

                path.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}", ent.Id, Path.DirectorySeparatorChar,
                                                               Convert.ToInt64(ent.SurrogateKeyValue.ToString()) / 1000L, Path.DirectorySeparatorChar,
                                                               ent.SurrogateKeyValue, Path.DirectorySeparatorChar,
                                                               att.Id, Path.DirectorySeparatorChar);
                if (Directory.Exists(path.ToString()))
                {
                    // Every file in the directory is attached, not just one; each stored path is
                    // the folder plus the name that getDocName returns.
                    string[] files = Directory.GetFiles(path.ToString());

                    if (files.Length > 0)
                    {
                        foreach (string file in files)
                        {
                            // Attach file to message attachment list
                            message.Attachments.Add(path.ToString() + CMessageTemplate.getDocName(file));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses reflection to access a method of the PrireNor.UI assembly which generates a file
        /// </summary>
        /// <param name="iAttId">The ID attribute from which the file is going to be generated</param>
        /// <param name="oAttValue">Value of the attribute</param>
        /// <param name="iEntId">Instance entity ID</param>
        /// <param name="oEntSurrogateKeyValue">Value of the surrogate key of the entity instance</param>
        private void generateLetterUsingReflection(int iAttId, object oAttValue, int iEntId, object oEntSurrogateKeyValue)
        {
            string sDirectoryPath = string.Empty;

            // When a private bin path is set, it is used as is if it already contains the base
            // directory and is otherwise appended to the base directory; without one, the base
            // directory is used.
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))                
                    sDirectoryPath = AppDomain.CurrentDomain.RelativeSearchPath;                                
                else                
                    sDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;               
            }
            else            
                sDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;                            

            // LoadFrom throws if the assembly is missing, and processElem's Letter case rethrows
            // that error.
            System.Reflection.Assembly wfesUIAssembly = System.Reflection.Assembly.LoadFrom(sDirectoryPath + Path.DirectorySeparatorChar + "PrireNor.UI.dll");

            if (wfesUIAssembly != null)
            {
                Type letterType = wfesUIAssembly.GetType("PrireNor.UI.WFBiz.CLetter");

                System.Reflection.MethodInfo generateFileMethod = letterType.GetMethod("GenerateLetter");
                // The constructor arguments are positional and must match a CLetter constructor:
                // two zeros, the attribute id, the attribute value as an int, the entity id and
                // the surrogate key as a long, with null or DBNull mapped to 0.
                object oLetterType = Activator.CreateInstance(letterType, new object[] { 0, 0, iAttId, 
                    (oAttValue == null || oAttValue == DBNull.Value) ? 0 : Convert.ToInt32(oAttValue), iEntId,
                    (oEntSurrogateKeyValue == null || oEntSurrogateKeyValue == DBNull.Value) ? 0 : Convert.ToInt64
                    (oEntSurrogateKeyValue)});

                generateFileMethod.Invoke(oLetterType, new object[] { false });
            }
        }       
        #endregion
 
        #region IDisposable Members

        public void Dispose()
        {
            // Repeated calls do nothing further; only the flag changes.
            if (!disposed)
            {                
                disposed = true;
            }
        }

        #endregion
    }
}
