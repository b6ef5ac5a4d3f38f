using System;
using System.Collections.Generic;
using PrireNor.Defs.Templates;
using PrireNor.EntityManager;
using PrireNor.Rules.BusinessPolicies;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using Prirenor.DataServices.Rules.Policies;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.DA.Defs;

namespace PrireNor.Rules.Templates
{
	/// <summary>
	/// Manage the template bindings
	/// </summary>
	public abstract class CTemplateBinding
	{
		#region Properties

		protected List <CTemplateCondition> templateConditions = new List <CTemplateCondition> ();
		protected TemplateBindingVO templateBinding;
		protected VocabularyContext lastContext;
		protected List <VocabularyContext> vocabularyContexts = new List <VocabularyContext> ();
		protected int idBaseEntity;
		protected VirtualVocabularyData templateData;

		/// <summary>
		/// Gets or sets the template binding.
		/// </summary>
		/// <value>The condition.</value>
		public TemplateBindingVO TemplateBinding
		{
			get {
				return templateBinding;
			}
			set {
				templateBinding = value;
			}
		}

		/// <summary>
		/// Gets or sets the template conditions.
		/// </summary>
		/// <value>The conditions.</value>
		public List <CTemplateCondition> TemplateConditions
		{
			get {
				return templateConditions;
			}
			set {
				templateConditions = value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CTemplateBinding"/> class.
		/// </summary>
		/// <param name="templateBinding">The template binding.</param>
		/// <param name="idBaseEntity">The base entity id.</param>
		public CTemplateBinding (TemplateBindingVO templateBinding, int idBaseEntity)
		{
			this.templateBinding = templateBinding;
			this.idBaseEntity = idBaseEntity;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the used vocabulary.
		/// </summary>
		/// <returns></returns>
		public Dictionary <string, VocabularyData> getUsedVocabulary ()
		{
			// Keys are unique across all conditions; when two conditions use the same key, the
			// first condition's entry is kept and later ones are skipped.
			Dictionary <string, VocabularyData> vocabularies = new Dictionary <string, VocabularyData> ();

			// Rules vocabularies
			foreach (CTemplateCondition condition in this.templateConditions) {
				//Dictionary with only the entities that are mandatory (not null) = used vocabularies
				Dictionary <string, VocabularyData> vocabularyDict = condition.getUsedVocabulary ();
				if (vocabularyDict != null) {
					foreach (KeyValuePair <string, VocabularyData> kvp in vocabularyDict) {
						//Dictionary with just the entities that it is not repeated
						if (!vocabularies.ContainsKey (kvp.Key)) {
							VocabularyData vocabularyData = kvp.Value.ToVocabularyData ();

							//The value is null because it doesn't matter at the moment of storing the vocabulary used
							if (vocabularyData != null) {
								// The value is cleared so the stored entry describes only which
								// vocabulary is used, not a per-case value; virtual entries are
								// tied to the deepest context built by loadVocabularyContexts.
								vocabularyData.setValue (null);

								if (vocabularyData is VirtualVocabularyData) {
									(vocabularyData as VirtualVocabularyData).VocabularyContext = lastContext;
								}
							}

							// Append vocabulary used
							vocabularies.Add (kvp.Key, vocabularyData);
						}
					}
				}
			}

			// Data Vocabulary

			if ((templateData != null) && !vocabularies.ContainsKey (templateData.Key)) {
				vocabularies.Add (templateData.Key, templateData);
			}

			// Return the results
			return vocabularies;
		}

		/// <summary>
		/// Evaluates the specified vocabulary.
		/// </summary>
		/// <param name="vocabulary">The vocabulary.</param>
		public void eval (CVocabulary vocabulary)
		{
			// Without an "idCase" parameter the log is written against case 0.
			int idCase = 0;
			if (vocabulary.Parameters.Contains ("idCase"))
				idCase = Convert.ToInt32 (vocabulary.Parameters ["idCase"]);

			PolicyLogger logger = new PolicyLogger (templateBinding.Name, idCase);
			bool success = true;

			logger.start ();
			logger.addEvent (String.Format ("[Evaluating template binding {0}]", templateBinding.DisplayName));
			logger.addIndentation ();
			// Every condition shares this binding's vocabulary contexts before it is evaluated, so
			// contexts must be loaded before eval is called.
			try {
				foreach (CTemplateCondition templateCondition in templateConditions) {
					templateCondition.BooleanExpression.ValueObject.VocabularyContexts = this.vocabularyContexts;
					templateCondition.eval (vocabulary, logger);
				}
			} catch (Exception ex) {
				// The failure is logged with its stack trace and then rethrown; the finally block
				// still closes the log and writes the file with success set to false.
				success = false;
				logger.resetIndentation ();
				logger.addEvent (String.Format ("[ERROR Evaluating template binding {0} --> {1}]", templateBinding.DisplayName, ex.Message));
				logger.addEvent (ex.StackTrace);
				throw;
			} finally {
				logger.removeIndentation ();
				logger.end ();
				logger.createFileLog (success);
			}
		}

		/// <summary>
		/// Loads the vocabulary contexts.
		/// </summary>
		/// <param name="xPath">The x path.</param>
		protected virtual string loadVocabularyContexts (string xPath)
		{
			// Rebuilds the context list from scratch, but lastContext is not reset, so a second
			// call chains its first context onto the previous call's last one.
			vocabularyContexts = new List <VocabularyContext> ();
			CEntity baseEntity = CEntityManager.GetEntity (idBaseEntity);
			string [] parts = SplitXPathParts (xPath);
			string currentEntityXpath = "", currentMetadataXpath = "";

			foreach (string part in parts) {
				// Parts accumulate until one resolves to a fact; each fact closes a context and
				// restarts the entity path. Example: "A.B.C" where only "A.B" is a fact gives one
				// context "A.B" and returns "C".
				currentEntityXpath = (currentEntityXpath.Length == 0 ? part : currentEntityXpath + "." + part);
				currentMetadataXpath = (currentMetadataXpath.Length == 0 ? part : currentMetadataXpath + "." + part);
				// The metadata path keeps growing across facts, so each lookup is made from the
				// base entity.
				string xpathMetadataWithoutFilter = BACEntityManagerUtil.convertXPathToMetadata (currentMetadataXpath);

				CFact fact = BACEntityManagerUtil.GetEMFactXPath (baseEntity, xpathMetadataWithoutFilter);

				if (fact != null) {
					VirtualVocabularyContext vContext;
					vContext = new VirtualVocabularyContext (currentEntityXpath, fact.IdRightEntity, lastContext);

					vocabularyContexts.Add (vContext);
					lastContext = vContext;
					currentEntityXpath = "";
				}
			}

			// The return value is the trailing path that matched no fact, or empty when the last
			// part was a fact.
			return currentEntityXpath;
		}

		/// <summary>
		/// Splits the XPath parts.
		/// </summary>
		/// <param name="inputXPath">The input X path.</param>
		/// <returns></returns>
		private string[] SplitXPathParts (string inputXPath)
		{
			List <string > xPathsList = new List <string> ();
			bool inTheFilter = false;
			string partXPath = "";

			// Dots inside square brackets do not split. Example: "A[x.y].B" gives "A[x.y]" and
			// "B"; a trailing dot adds nothing and empty input gives an empty array.
			for (int i = 0; i < inputXPath.Length; i++) {
				if ((inputXPath [i] != '.') || inTheFilter) {
					partXPath += inputXPath [i];
				}

				if (inputXPath [i] == '[') {
					inTheFilter = true;
				} else if (inputXPath [i] == ']') {
					inTheFilter = false;
				} else if ((inputXPath [i] == '.') && !inTheFilter) {
					xPathsList.Add (partXPath);
					partXPath = "";
				}
			}

			if (partXPath != "") {
				xPathsList.Add (partXPath);
			}

			return xPathsList.ToArray ();
		}

		/// <summary>
		/// Removes the filter.
		/// </summary>
		/// <param name="inputXPath">The input XPath.</param>
		/// <returns></returns>
		private string RemoveFilters (string inputXPath)
		{
			bool inTheFilter = false;
			string outputXpath = "";

			// Drops brackets and their contents. Example: "A[x=1].B" becomes "A.B"; nesting is not
			// tracked, so the first ']' ends the filter.
			for (int i = 0; i < inputXPath.Length; i++) {
				if (!inTheFilter && inputXPath [i] != '[' && inputXPath [i] != ']') {
					outputXpath += inputXPath [i];
				}

				if (inputXPath [i] == '[') {
					inTheFilter = true;
				} else if (inputXPath [i] == ']') {
					inTheFilter = false;
				}
			}

			return outputXpath;
		}
		#endregion
	}
}
