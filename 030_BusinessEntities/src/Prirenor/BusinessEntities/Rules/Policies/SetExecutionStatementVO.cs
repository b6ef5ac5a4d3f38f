using Prirenor.BusinessEntities.Rules.Policies.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Prirenor.BusinessEntities.Rules.Policies
{
	/// <summary>
	/// Assignment statement: stores the argument's value into the definition's target.
	/// </summary>
	[Serializable]
	public class SetExecutionStatementVO : IExecutionStatementVO
	{
		#region Properties

		/// <summary>
		/// Gets or sets the definition.
		/// </summary>
		/// <value>The definition.</value>
		public DefinitionVO Definition
		{
			get { return definition; }
			set { definition = value; }
		}

		/// <summary>
		/// Gets or sets the argument.
		/// </summary>
		/// <value>The argument.</value>
		public ArgumentVO Argument
		{
			get { return argument; }
			set { argument = value; }
		}

		/// <summary>
		/// Gets the type of the statement.
		/// </summary>
		/// <value>The type of the statement.</value>
		/// <returns></returns>
		public EExecutionStatementType StatementType
		{
			get { return EExecutionStatementType.Set; }
		}

		#endregion

		private DefinitionVO definition;
		private ArgumentVO argument;
	
		/// <summary>
		/// Both parts start as empty objects rather than null, so getVocabularyData and
		/// getStringValue can be called without null checks.
		/// </summary>
		public SetExecutionStatementVO()
		{
			this.definition = new DefinitionVO();
			this.argument = new ArgumentVO();
		}

		/// <summary>
		/// Gets an AL of <see cref="IVocabularyData"/>.
		/// used in this element. 
		/// </summary>
		/// <returns></returns>
		public IReadOnlyDictionary<string, IVocabularyData> getVocabularyData()
		{
			Dictionary<string, IVocabularyData> usedVocabulary = new Dictionary<string, IVocabularyData>();

			foreach (KeyValuePair<string, IVocabularyData> entry in definition.getVocabularyData())
			{
				IVocabularyData vocData = entry.Value;

				if (!usedVocabulary.ContainsKey(vocData.Key))
					usedVocabulary.Add(vocData.Key, vocData);
			}
			foreach (KeyValuePair<string, IVocabularyData> entry in argument.getVocabularyData())
			{
				IVocabularyData vocData = entry.Value;

				if (!usedVocabulary.ContainsKey(vocData.Key))
					usedVocabulary.Add(vocData.Key, vocData);
			}

			return usedVocabulary;
		}
				
		/// <summary>
		/// Gets the string value of this condition.
		/// </summary>
		/// <returns></returns>
		public string getStringValue()
		{
			// Renders as "target = value", for example "Total = 10". A value object with no value
			// yields an empty right side.
			return definition.getStringValue() + " = " + argument.getStringValue();
		}
	}
}
