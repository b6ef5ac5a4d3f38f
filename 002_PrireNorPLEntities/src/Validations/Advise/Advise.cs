/*
 * Models validation messages and the collection that gathers them. AdviseAdapter gives Error,
 * Warning and Information a shared Id, Name, Description, row object and show-in target. It can
 * also wrap an inner advise, so advises form a chain that GetbaseAdvise and GetStackDescription
 * walk and that visitors enter through Accept. AdviseDictionary keys advises by Name and keeps the
 * first of any duplicates. It offers counting, filtering, paging and prefixing, and writes
 * numbered text or an Advises XML document, which it can also read back. AdviseException carries
 * such a dictionary out of a failing operation.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PrireNor.PL.Entities.Validations.Advise.VisitorFormatter;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon;

namespace PrireNor.PL.Entities.Validations.Advise
{
    /// <summary>
    /// Common base for the advise kinds: each subclass fixes only AdviseType, while the wrapping
    /// chain, naming and visitor entry live here.
    /// </summary>
    public abstract class AdviseAdapter : IAdvise
	{
		protected string _id;
        protected string _name;
        protected string _description;
		protected object _tableRow;
        /// <summary>
        /// The next advise in the chain; null ends it.
        /// </summary>
        protected IAdvise _innerAdvice;
        /// <summary>
        /// Defaults to All, which CountByShowMethod counts for every target and GetByShowMethod can
        /// include for any target.
        /// </summary>
        protected EAdviseShowIn _showIn = EAdviseShowIn.All;

        public abstract EAdviseType AdviseType
        {
            get;
        }

		#region Constructors
		protected AdviseAdapter()
		{
            // Id starts empty rather than null, so GetStackDescription leaves it out until it is
            // set.
            _id = string.Empty;
		}

        protected AdviseAdapter(IAdvise innerAdvise) : this()
        {
            _innerAdvice = innerAdvise;
        }
		#endregion
        
		#region Properties
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public object TableRow
        {
            get { return _tableRow; }
            set { _tableRow = value; }
        }

        public IAdvise InnerAdvise
        {
            get { return _innerAdvice; }
            set { _innerAdvice = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public EAdviseShowIn AdviseShowIn
        {
            get
            {
                return _showIn;
            }
            set
            {
                _showIn = value;
            }
        }

        public IAdvise GetbaseAdvise()
        {
            // Follows InnerAdvise links to the innermost advise; with no inner advise the result
            // is this instance itself.
            IAdvise lastAdvice = _innerAdvice;
            IAdvise currentAdvice = this;
            while (lastAdvice != null)
            {
                currentAdvice = lastAdvice;
                lastAdvice = lastAdvice.InnerAdvise;
            }
            return currentAdvice;
        }
		#endregion

		#region Public Methods
        public string GetStackDescription()
        {
            // Collects this advise's name, then each non-empty inner name with a " , " suffix,
            // then Id when it is set. Reversing the list puts the Id and the innermost name first.
            // Example: Id 7, name Outer, inner Mid, innermost Core gives "7Core , Mid , Outer".
            // The own name is added even when null or empty.
            List<string> names = new List<string>();
            names.Add(_name);
            IAdvise lastAdvice = _innerAdvice;
            while (lastAdvice != null)
            {
                if (!string.IsNullOrEmpty(lastAdvice.Name))
                {
                    names.Add(lastAdvice.Name + " , ");
                }
                lastAdvice = lastAdvice.InnerAdvise;
            }

            if (!string.IsNullOrEmpty(_id))
            {
                names.Add(Id);
            }
            names.Reverse();
            StringBuilder message = new StringBuilder();
            foreach (string name in names)
            {
                message.Append(name);
            }
            return message.ToString();
        }
        public void Accept(IVistor vistor)
        {
            // Hands this advise to the visitor; following InnerAdvise is left to the visitor.
            vistor.Visit(this);
        }
		#endregion
    }

    /// <summary>
    /// Reports itself as EAdviseType.Error; ToTextStream selects errors by this class rather than
    /// by AdviseType.
    /// </summary>
    public class Error : AdviseAdapter
    {
        public override EAdviseType AdviseType
        {
            get
            {
                return EAdviseType.Error;
            }
        }

        #region Constructors
        public Error()
        {
        }

        /// <summary>
        /// Sets only the name; Id stays empty and there is no inner advise.
        /// </summary>
        public Error(string name)
        {
            _name = name;
        }

        public Error(IAdvise innerAdvise)
            : base(innerAdvise)
        {
        }
        #endregion
    }

    public class Warning : AdviseAdapter
    {
        public override EAdviseType AdviseType
        {
            get
            {
                return EAdviseType.Warning;
            }
        }

        #region Constructors
        public Warning()
        {
        }

        public Warning(string name)
        {
            _name = name;
        }

        public Warning(IAdvise innerAdvise)
            : base(innerAdvise)
        {
        }
        #endregion
    }

    /// <summary>
    /// Has no name constructor, and AddAdvise never creates this kind.
    /// </summary>
    public class Information : AdviseAdapter
    {
        public override EAdviseType AdviseType
        {
            get
            {
                return EAdviseType.Information;
            }
        }

        #region Constructors
        public Information()
        {
        }

        public Information(IAdvise innerAdvise)
            : base(innerAdvise)
        {
        }
        #endregion
    }

	/// <summary>
	/// Represents a list of advises
	/// </summary>
    public class AdviseDictionary : CDictionary<String, IAdvise>
    {
        #region Constructors (6)

        /// <summary>
        /// Keys are advise names; the Add(IAdvise) overload below relies on that to drop duplicate
        /// names.
        /// </summary>
        public AdviseDictionary() { }
        public AdviseDictionary(IDictionary<String, IAdvise> dictionary) : base(dictionary) { }
        public AdviseDictionary(IEqualityComparer<String> comparer) : base(comparer) { }
        public AdviseDictionary(int capacity) : base(capacity) { }
        public AdviseDictionary(IDictionary<String, IAdvise> dictionary,
            IEqualityComparer<String> comparer) : base(dictionary, comparer) { }
        public AdviseDictionary(int capacity, IEqualityComparer<String> comparer) : base(capacity, comparer) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Count advise by showMethod
        /// </summary>
        /// <param name="adviseShowIn"></param>
        /// <returns></returns>
        public int CountByShowMethod(EAdviseShowIn adviseShowIn)
        {
            // Advises marked All count toward every target, so a call for All counts only those.
            // Example: with three advises marked All, X and Y, a call for X returns 2.
            int result = 0;
            foreach (IAdvise adise in this.Values)
            {
                if (adise.AdviseShowIn == EAdviseShowIn.All)
                {
                    result++;
                }
                else if (adise.AdviseShowIn == adviseShowIn)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Count advises by type
        /// </summary>
        /// <param name="adviseType"></param>
        /// <returns></returns>
        public int CountByType(EAdviseType adviseType)
        {
            int result = 0;
            foreach (IAdvise adise in this.Values)
            {
                if (adise.AdviseType == adviseType)
                {
                    result++;
                }
            }
            return result;
        }
        /// <summary>
        /// Get advises by Show method
        /// </summary>
        /// <param name="showIn"></param>
        /// <returns>IAdvise[]</returns>
        public IAdvise[] GetByShowMethod(EAdviseShowIn showIn, bool includeAll)
        {
            // With includeAll false, advises marked All are returned only when showIn is itself
            // All; with includeAll true they are returned for any showIn.
            CList<IAdvise> list = new CList<IAdvise>();
            foreach (IAdvise adise in this.Values)
            {
                if (includeAll && adise.AdviseShowIn == EAdviseShowIn.All)
                {
                    list.Add(adise);
                }

                else if (adise.AdviseShowIn == showIn)
                {
                    list.Add(adise);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Get advise by Type
        /// </summary>
        /// <param name="adiviseType"></param>
        /// <returns>IAdvise[]</returns>
        public IAdvise[] GetByType(EAdviseType adiviseType)
        {
            CList<IAdvise> result = new CList<IAdvise>();
            foreach (IAdvise adise in this.Values)
            {
                if (adise.AdviseType == adiviseType)
                {
                    result.Add(adise);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Remove advises by type
        /// </summary>
        /// <param name="adiviseType"></param>
        public void RemoveByType(EAdviseType adiviseType)
        {
            // The matches are gathered first and removed afterwards, so the dictionary is not
            // changed while its values are being enumerated.
            IAdvise[] advises = this.GetByType(adiviseType);
            foreach (IAdvise item in advises)
            {
                this.Remove(item);
            }
        }

        public void AddPreffixMessage(string preffix)
        {
            // Only Name changes and the keys stay as they were, so afterwards Remove(IAdvise) and
            // the duplicate check in Add look up the prefixed name, which no longer matches the
            // stored key. Example: prefix Row 3 turns "Missing id" into "Row 3 Missing id".
            foreach (IAdvise item in this.Values)
            {
                item.Name = String.Format("{0} {1}", preffix, item.Name);
            }
        }

        /// <summary>
        /// Goes through Add(IAdvise), so names already present are skipped rather than replaced.
        /// </summary>
        public void AddRange(IEnumerable<IAdvise> values)
        {
            foreach (IAdvise advise in values)
            {
                this.Add(advise);
            }
        }

        /// <summary>
        /// A second advise with an existing name is ignored without error, so the first one added
        /// keeps the key.
        /// </summary>
        public void Add(IAdvise value)
        {
            if (!this.ContainsKey(value.Name))
            {
                this.Add(value.Name, value);
            }
        }

        /// <summary>
        /// Add an advise to the list 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        public void AddAdvise(string message, EAdviseType type)
        {
            this.AddAdvise(message, type, EAdviseShowIn.All);
        }
        /// <summary>
        /// Add an advise to the list 
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        /// <param name="showIn"></param>
        public void AddAdvise(string message, EAdviseType type, EAdviseShowIn showIn)
        {
            // Only Warning yields a Warning object. Error and every other type, Information
            // included, become an Error, so the stored advise's AdviseType can differ from type.
            IAdvise advise;

            if (type == EAdviseType.Warning)
            {
                advise = new Warning();
            }
            else
            {
                advise = new Error();
            }

            advise.Name = message;
            advise.AdviseShowIn = showIn;
            this.Add(advise);
        }

        /// <summary>
        /// Removes by the advise's current Name, so an advise renamed after it was added is not
        /// found.
        /// </summary>
        public void Remove(IAdvise value)
        {
            this.Remove(value.Name);
        }

        /// <summary>
        /// index counts keys in enumeration order, and an index below zero or at or past Count
        /// removes nothing. The loop breaks right after the removal, so the key collection is not
        /// enumerated after it changes.
        /// </summary>
        public void Remove(int index)
        {
            int counter = 0;
            foreach (String key in this.Keys)
            {
                if (counter == index)
                {
                    this.Remove(key);
                    break;
                }
                counter++;
            }
        }

        /// <summary>
        /// Copies the advises at positions startIndex through startIndex + count - 1, in
        /// enumeration order, into a new dictionary; the advise objects are shared with this one.
        /// </summary>
        public AdviseDictionary GetRange(int startIndex, int count)
        {
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Example: with 5 advises, startIndex 3 with count 3 fails because only 2 remain,
            // while startIndex 5 with count 0 passes and returns an empty dictionary.
            if (this.Count - startIndex < count)
            {
                throw new ArgumentOutOfRangeException("startIndex + count");
            }

            AdviseDictionary result = new AdviseDictionary();
            if (count > 0)
            {
                int rangeCounter = 0;
                int rangeMax = startIndex + count;
                foreach (IAdvise item in this.Values)
                {
                    // Items before startIndex are skipped, and the loop stops at rangeMax, so at
                    // most count items are copied.
                    if (rangeCounter >= startIndex)
                    {
                        if (rangeCounter >= rangeMax)
                        {
                            break;
                        }
                        else
                        {
                            result.Add(item);
                        }
                    }
                    rangeCounter++;
                }
            }
            return result;
        }

        /// <summary>
        /// Overwrites any existing file.
        /// </summary>
        public void SaveToTextFile(string fileName)
        {
            this.SaveToTextFile(fileName, false);
        }

        /// <summary>
        /// Guarda los errores en un archivo de texto
        /// </summary>
        /// <param name="fileName">Nombre del archivo</param>
        /// <param name="append">Indica si se debe o no añadir al existente</param>
        public void SaveToTextFile(string fileName, bool append)
        {
            StreamWriter stwr = null;
            try
            {
                stwr = new StreamWriter(fileName, append);
                this.ToTextStream(stwr);
            }
            catch (Exception ex)
            {
                // Any failure opening or writing is rethrown as a plain Exception that names the
                // file and keeps the original as InnerException.
                throw new Exception(string.Format("Unable to save errors list to '{0}'. {1}", fileName, ex.Message), ex);
            }
            finally
            {
                // Cierra el archivo
                if (stwr != null)
                {
                    // ToTextStream has already closed the writer on success; disposing it again is
                    // harmless for StreamWriter and also covers the failure path.
                    stwr.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a string representation of the current error list
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // ToTextStream closes this writer, but the text stays in sb, which is read afterwards.
            StringWriter swr = new StringWriter(sb);
            this.ToTextStream(swr);

            return sb.ToString();
        }

        /// <summary>
        /// Guarda Los errores en un Stream de texto
        /// </summary>
        /// <param name="writer">Stream a utilizar para la escritura</param>
        private void ToTextStream(TextWriter writer)
        {
            // Writes three numbered sections in dictionary order: Error instances and their total,
            // then Warning instances and their total, then every other advise with no total.
            // Numbering restarts at 1 in each section, and an empty dictionary writes nothing.
            if (this.Count > 0)
            {
                int counter = 0;
                foreach (IAdvise item in this.Values)
                {
                    if (item is Error)
                    {
                        counter++;
                        // Each line holds the name and then GetStackDescription, which repeats the
                        // name along with any Id and inner names.
                        writer.WriteLine(counter + ". Error: " + item.Name + ". " +
                            item.GetStackDescription());
                    }
                }

                if (counter > 0)
                {
                    writer.WriteLine("Total Errors: " + counter);
                }

                counter = 0;
                foreach (IAdvise item in this.Values)
                {
                    if (item is Warning)
                    {
                        counter++;
                        writer.WriteLine(counter + ". Warning " + item.Name + ". " +
                            item.GetStackDescription());
                    }
                }

                if (counter > 0)
                {
                    writer.WriteLine("Total Warnings: " + counter);
                }

                counter = 0;
                foreach (IAdvise item in this.Values)
                {
                    if (!((item is Warning) || (item is Error)))
                    {
                        counter++;
                        writer.WriteLine(counter + ". " + item.Name);
                    }
                }
            }

            // The writer is always flushed and closed here, so callers cannot write to it
            // afterwards.
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Save an advise to an XML file
        /// </summary>
        /// <param name="fileName"></param>
        public void WriteToXmlFile(string fileName)
        {
            // Writes with UtilCommons.DefaultEncodingForXML; the inner writer method has already
            // closed the file by the time Close runs here.
            XmlTextWriter writer = new XmlTextWriter(fileName, UtilCommons.DefaultEncodingForXML);
            WriteAdvisesToXmlStream(writer);
            writer.Close();
        }

        /// <summary>
        /// Write an string with the Xml of the advise dictionary.
        /// </summary>
        /// <returns></returns>
        public string WriteToXmlStringBuffer()
        {
            return this.WriteToXmlStringBuffer(UtilCommons.DefaultEncodingForXML);
        }

        /// <summary>
        /// Write to xml using the specified encoding for the xml
        /// </summary>
        /// <param name="oEncoding"></param>
        /// <returns></returns>
        public string WriteToXmlStringBuffer(Encoding oEncoding)
        {
            // Builds the XML in memory and closes the writer before
            // UtilCommons.ConvertMemoryStreamToString turns the stream into a string with the same
            // encoding.
            MemoryStream oStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(oStream, oEncoding);
            WriteAdvisesToXmlStream(writer);
            writer.Close();
            writer = null;

            string outputxml = UtilCommons.ConvertMemoryStreamToString(ref oStream, oEncoding);
            return outputxml;
        }
        /// <summary>
        /// Write advise to xml.
        /// </summary>
        /// <param name="writer"></param>
        private void WriteAdvisesToXmlStream(XmlWriter writer)
        {
            this.WriteAdvisesToXmlStream(writer, this.Values);
        }
        /// <summary>
        /// Write advises
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="advises"></param>
        private void WriteAdvisesToXmlStream(XmlWriter writer, ICollection<IAdvise> advises)
        {
            // Output shape: an Advises element holding one Advise element per entry, each with
            // Type and Name children. The writer is flushed and closed afterwards, so it serves a
            // single document.
            writer.WriteStartElement("Advises");
            foreach (IAdvise item in advises)
            {
                this.WriteAdvisesToXmlStream(writer, item);
            }
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
        }

        private void WriteAdvisesToXmlStream(XmlWriter writer, IAdvise advise)
        {
            writer.WriteStartElement("Advise");
            writer.WriteStartElement("Type");
            // Type is written as the enum's integer value, which ReadAdviseFromXmlStream converts
            // back.
            writer.WriteValue(Convert.ToInt32(advise.AdviseType));
            writer.WriteEndElement();
            writer.WriteStartElement("Name");
            // Only one level of inner advise is folded in, as "InnerName. Name"; deeper advises
            // and the Id are not written.
            if (advise.InnerAdvise != null)
            {
                writer.WriteString(advise.InnerAdvise.Name + ". " + advise.Name);
            }
            else
            {
                writer.WriteString(advise.Name);
            }         
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        public static AdviseDictionary WriteFromXmlFile(string fileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // Loads the file and reads its advises back; with no resolver, external DTDs or
            // entities referenced by the file are not fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileName);
            return ReadAdvisesFromXmlStream(xmlDocument);
        }
        public static AdviseDictionary ReadFromXmlStringBuffer(string textBuffer)
        {
            // Null or empty input yields an empty dictionary instead of a parse error.
            if (string.IsNullOrEmpty(textBuffer))
            {
                return new AdviseDictionary();
            }
            
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            StringReader reader = new StringReader(textBuffer);
            xmlDocument.Load(reader);
            return ReadAdvisesFromXmlStream(xmlDocument);
        }

        private static AdviseDictionary ReadAdvisesFromXmlStream(XmlDocument xmlDoc)
        {
            // Matches Advise elements at any depth, in document order, without checking the name
            // of the enclosing element.
            XmlNodeList advSet = xmlDoc.GetElementsByTagName("Advise");
            AdviseDictionary advises = new AdviseDictionary();
            foreach (XmlNode adviseNode in advSet)
            {
                ReadAdviseFromXmlStream(adviseNode, advises);
            }
            return advises;
        }

        private static void ReadAdviseFromXmlStream(XmlNode adviseNode, AdviseDictionary advises)
        {
            // Type and Name are required children, and the Type text must parse as an integer or
            // Convert.ToInt32 throws.
            XmlNode typeNode = adviseNode["Type"];
            XmlNode nameNode = adviseNode["Name"];
            UtilCommons.Assert(typeNode != null);
            UtilCommons.Assert(nameNode != null);
            EAdviseType type = UtilCommons.NullToEnum<EAdviseType>(Convert.ToInt32(typeNode.InnerText), EAdviseType.Information);
            string name = nameNode.InnerText;
            // The advise is re-added through AddAdvise, so its show-in becomes All, the
            // inner-advise chain is not rebuilt, any type other than Warning comes back as an
            // Error object, and repeated names keep only the first.
            advises.AddAdvise(name, type);
        }
        #endregion Methods
    }

	/// <summary>
	/// Custom exception class to handle advise list
	/// </summary>
	public class AdviseException : ApplicationException
	{
		/// <summary>
		/// Set only by the two constructors that take a list; null otherwise.
		/// </summary>
		private readonly AdviseDictionary _adviseList;

		#region Properties
		/// <summary>
		/// Advise list
		/// </summary>
		public AdviseDictionary AdviseList
		{
			get
			{
				return _adviseList;
			}
		}

		#endregion
		
		#region Constructors
        /// <summary>
        /// empty constructor
        /// </summary>
		public AdviseException()
		{
		}

        /// <summary>
        /// Message constructor
        /// </summary>
        /// <param name="message"></param>
        public AdviseException(String message) : base(message)
        {
        }

        /// <summary>
        /// Advise constructor
        /// </summary>
        /// <param name="oAdviseList"></param>
		public AdviseException(AdviseDictionary oAdviseList) : this(PrirenorObjectsErrorMessages.CAdviseException_DefaultText, oAdviseList)
		{
		}
        /// <summary>
        /// Message and inner exception constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public AdviseException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Message and advise list constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="oAdviseList"></param>
        public AdviseException(String message, AdviseDictionary oAdviseList) : this(message)
        {
            this._adviseList = oAdviseList;
        }

        /// <summary>
        /// Message, inner and advise list constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        /// <param name="oAdviseList"></param>
        public AdviseException(String message, Exception inner, AdviseDictionary oAdviseList) : this(message, inner)
        {
            this._adviseList = oAdviseList;
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
		protected AdviseException(SerializationInfo info, StreamingContext context) {}
		#endregion

    }
}
