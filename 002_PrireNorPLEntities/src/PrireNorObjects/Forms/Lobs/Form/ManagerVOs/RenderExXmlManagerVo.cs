/*
 * Converts a render's extended settings between a flat XML string and a RenderexXmlVo. The XML
 * holds one root element whose child elements are named settings. Deserialize streams the XML,
 * passes each top-level child's name and text to ReadProperty, and ReadProperty parses ints and
 * booleans, loads linked forms, rules and attributes through the persistence manager, and builds
 * XPath wrappers; problems go into the AdviseDictionary rather than being thrown. Serialize writes
 * the value object back as a RENDER element using the same child names, emits only non-null
 * properties, and stores linked objects by id or by a rule-name tag. Relative XPaths need
 * LeftXPath or RightXPath to have been read earlier, so element order in the XML matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.VOs.RenderExXml;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.Commons.XPaths.XPathComplex.VOs;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.PersistenceEngine;

using Attribute = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.PrireNorObjects.Forms.Lobs.Form.ManagerVOs
{
	/// <summary>
	/// Stateless apart from the two static lookup lists, so one instance can serve any number of
	/// renders; every call gets its business entity, persistence manager and error list as
	/// arguments.
	/// </summary>
	public class RenderExXmlManagerVo : IValueObjectManager<RenderExtended, RenderexXmlVo, string>
	{
		/// <summary>
		/// Lowercase spellings accepted as true; ReadBoolean trims and lowercases input before the
		/// lookup, so "True" written by WriteBoolean and "1" written for AutoSelect both match.
		/// </summary>
		private static readonly List<string> TrueValues = new List<string>(new[] { "true", "1" });
		/// <summary>
		/// Lowercase spellings accepted as false, checked only after TrueValues has failed to
		/// match.
		/// </summary>
		private static readonly List<string> FalseValues = new List<string>(new[] { "false", "0" });

		/// <summary>
		/// Returns a fresh value object on every call; properties whose elements are absent, empty
		/// or unparsable stay at their defaults, and the reasons are added to errorList.
		/// </summary>
		public RenderexXmlVo Deserialize(RenderExtended businessEntity, string valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			var valueObject = new RenderexXmlVo();
			var render = businessEntity.Render;
			// Only renders whose type id equals 23 may own the forms they reference; the flag is
			// threaded down to the idEditForm and idAddForm cases, where ReadFormOwnedReference
			// uses it.
			var canRenderOwnsForms = render.RenderType.Id == 23;

			ReadXmlByReader(valueObject, valueLob, persistenceManager, businessEntity, errorList, canRenderOwnsForms);

			return valueObject;
		}

		/// <summary>
		/// Output of this method is the input format Deserialize expects, so element names and
		/// value formats must change in both directions together.
		/// </summary>
		public string Serialize(RenderexXmlVo valueObject)
		{
			return WriteXml(valueObject);
		}

		#region Common methods

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="vo">The vo.</param>
		/// <param name="valueXml">The value XML.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="bussinessObject">The bussiness object.</param>
		/// <param name="errorList">The error list.</param>
		/// <param name="canRenderOwnsForms">if set to <c>true</c> [can render owns forms].</param>
		private void ReadXmlByReader(RenderexXmlVo vo, string valueXml, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList, bool canRenderOwnsForms)
		{
			// The reader only walks the string once, so parsing is a single forward pass with no
			// lookahead between properties.
			StringReader stringReader = new StringReader(valueXml);
			XmlReader xmlReader;

			using (xmlReader = XmlReader.Create(stringReader))
			{
				// depth counts open elements below the root; the root itself is never counted,
				// because it is consumed by the Read call before the loop.
				int depth = 0;
				// nodeName holds the last element opened at depth 0, which is the name of the
				// setting whose text is about to be read.
				string nodeName = null;
				string nodeValue = null;

				// Skips exactly one node, which for WriteXml output is the RENDER root because the
				// declaration is omitted there. If the input began with an XML declaration, this
				// call would consume the declaration, RENDER would be taken as the property name,
				// and every setting's text would sit at depth 2 and be ignored.
				xmlReader.Read();

				// Trace for "<RENDER><Colspan>2</Colspan><IsHidden/></RENDER>": Colspan opens at
				// depth 0 and becomes nodeName with depth 1, the text "2" at depth 1 goes to
				// ReadProperty, the end tag returns depth to 0, and IsHidden is empty, so it never
				// raises depth or produces text and is never passed on.
				while (xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.Element:
							// Only direct children of the root name a property; elements nested
							// deeper keep the outer name and their text is skipped by the depth
							// check below.
							if (depth == 0)
							{
								nodeName = xmlReader.Name;
							}

							// Self-closing elements produce no EndElement node, so counting them
							// would leave depth permanently one too high.
							if (!xmlReader.IsEmptyElement)
							{
								depth++;
							}

							break;
						case XmlNodeType.EndElement:

							// The root's own end tag drives depth to -1 at the very end; nothing
							// is read after it, so the negative value has no effect.
							depth--;

							break;
						// Only Text nodes are handled; whitespace between elements arrives as a
						// different node type and CDATA sections are not matched here, so neither
						// is treated as a value.
						case XmlNodeType.Text:

							// When an element has several properties with the same name, each one
							// is passed on in document order, so the last occurrence wins.
							if (depth == 1)
							{
								nodeValue = xmlReader.Value;

								// Read the value
								ReadProperty(vo, nodeName, nodeValue, persistenceManager, bussinessObject, errorList, canRenderOwnsForms);
							}
							break;
					}
				}

				// Closing XML data source
				xmlReader.Close();
			}
			stringReader.Close();
		}

		/// <summary>
		/// Returns true when a persistence lookup found something; the Read... methods call it with
		/// an inline assignment so the loaded object is kept in the same expression.
		/// </summary>
		private static bool TryGet(object obj)
		{
			return !(obj == null);
		}

		#endregion
		#region Writing methods

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <returns></returns>
		private static string WriteXml(RenderexXmlVo valueObject)
		{
			string result;
			var stringWriter = new StringWriter();

			var settings = new XmlWriterSettings();
			// Required by ReadXmlByReader, whose first Read must land on the root element rather
			// than on a declaration.
			settings.OmitXmlDeclaration = true;

			using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
			{
				// The root name is not checked when reading; any single root would be skipped the
				// same way.
				xmlWriter.WriteStartElement("RENDER");

				// Write all the properties ...
				WriteProperties(valueObject, xmlWriter);

				xmlWriter.WriteEndElement();
				xmlWriter.Flush();
				xmlWriter.Close();
			}

			// The XmlWriter has already been flushed and closed above, so the StringWriter holds
			// the complete document by this point.
			stringWriter.Flush();
			result = stringWriter.ToString();
			stringWriter.Close();

			return result;
		}

		#endregion

		/// <summary>
		/// Reads the property.
		/// </summary>
		/// <param name="vo">The vo.</param>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="bussinessObject">The bussiness object.</param>
		/// <param name="errorList">The error list.</param>
		/// <param name="canRenderOwnsForms">if set to <c>true</c> [can render owns forms].</param>
		private void ReadProperty(RenderexXmlVo vo, string name, string value, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList, bool canRenderOwnsForms)
		{
			switch (name)
			{
				case "Colspan":
					vo.Colspan = ReadInt(value, bussinessObject, errorList);
					break;

				case "labelWidth":
					vo.LabelWidth = ReadInt(value, bussinessObject, errorList);
					break;

				case "valueWidth":
					vo.ValueWidth = ReadInt(value, bussinessObject, errorList);
					break;

				case "AllowDelete":
					vo.AllowDelete = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "idEditForm":
					// The id is parsed first; an empty or unparsable value yields null, and then
					// no form lookup happens and EditForm stays null.
					vo.EditForm = ReadFormOwnedReference(ReadInt(value, bussinessObject, errorList), canRenderOwnsForms, name, persistenceManager, bussinessObject, errorList);
					break;

				case "idAddForm":
					vo.AddForm = ReadFormOwnedReference(ReadInt(value, bussinessObject, errorList), canRenderOwnsForms, name, persistenceManager, bussinessObject, errorList);
					break;

				case "AllowGridFilter":
					vo.AllowGridFilter = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "JGAddLabel":
					// Plain text settings are stored exactly as read, with no trimming or
					// validation.
					vo.JgAddLabel = value;
					break;

				case "JGEditLabel":
					vo.JgEditLabel = value;
					break;

				case "JGDeleteLabel":
					vo.JgDeleteLabel = value;
					break;

				case "FormAsReadOnly":
					vo.FormAsReadOnly = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "NumRows":
					vo.NumRows = ReadInt(value, bussinessObject, errorList);
					break;

				case "JGEditValRule":
					// Rules named in these settings are looked up by numeric id; FilterRule below
					// uses a rule-name tag instead.
					vo.EditFormValidRule = ReadRuleReferenceById(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "JGAddValRule":
					vo.AddFormValidRule = ReadRuleReferenceById(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "DisplayFormCreatedHere":
					vo.DisplayFormCreatedHere = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "AddFormCreatedHere":
					vo.AddFormCreatedHere = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "TotalizeColumns":
					vo.TotalizeColumns = value;
					break;

				case "GroupColumn":
					vo.GroupByColumn = ReadInt(value, bussinessObject, errorList);
					break;

				case "GroupColumnName":
					vo.GroupByColumnName = value;
					break;

				case "SearchType":
					vo.SearchType = value;
					break;

				case "RangeType":
					vo.RangeType = value;
					break;

				case "LeftXPath":
					// The left and right XPaths are absolute paths resolved against the form class
					// entity and its scope owner; later Fact and Attribute settings are read
					// relative to them.
					vo.LeftXPath = ReadXPath(value, bussinessObject, persistenceManager, errorList);
					break;

				case "RightXPath":
					vo.RightXPath = ReadXPath(value, bussinessObject, persistenceManager, errorList);
					break;

				case "LeftFact":
					// Uses vo.LeftXPath as it stands at this moment, so LeftXPath has to appear
					// earlier in the XML; otherwise ReadRelativeXPath logs an error and LeftFact
					// becomes null. WriteProperties writes LeftXPath and RightXPath before their
					// dependents, which keeps round trips in order.
					vo.LeftFact = ReadRelativeXPath(value, bussinessObject, vo.LeftXPath, persistenceManager, errorList);
					break;

				case "RightFact":
					vo.RightFact = ReadRelativeXPath(value, bussinessObject, vo.RightXPath, persistenceManager, errorList);
					break;

				case "LeftAttribute":
					vo.LeftAttribute = ReadRelativeXPath(value, bussinessObject, vo.LeftXPath, persistenceManager, errorList);
					break;

				case "AdditionalLeftAttribute":
					vo.AdditionalLeftAttribute = ReadRelativeXPath(value, bussinessObject, vo.LeftXPath, persistenceManager, errorList);
					break;

				case "leftLabel":
					vo.LeftLabel = value;
					break;

				case "RightAttribute":
					vo.RightAttribute = ReadRelativeXPath(value, bussinessObject, vo.RightXPath, persistenceManager, errorList);
					break;

				case "AdditionalRightAttribute":
					vo.AdditionalRightAttribute = ReadRelativeXPath(value, bussinessObject, vo.RightXPath, persistenceManager, errorList);
					break;

				case "rightLabel":
					vo.RightLabel = value;
					break;

				case "DefaultValue":
					// The value may be a literal or a rule tag such as <rule:Max/>;
					// ReadRenderExValue decides which kind of value object to build.
					vo.DefaultValue = ReadRenderExValue(name, value, bussinessObject, persistenceManager, errorList);
					break;

				case "ButtonTitle":
					vo.ButtonTitle = value;
					break;

				case "OnButtonErrorRule":
					// Kept as a raw int; unlike the other rule settings, no rule is loaded for it.
					vo.OnButtonErrorRule = ReadInt(value, bussinessObject, errorList);
					break;

				case "Size":
					vo.Size = ReadInt(value, bussinessObject, errorList);
					break;

				case "idAdditionalDisplayAttrib":
					vo.AdditionalDisplayAttrib = ReadAttribute(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "DisplayAsList":
					vo.DisplayAsList = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "ComboListSize":
					vo.ComboListSize = ReadInt(value, bussinessObject, errorList);
					break;

				case "MinValue":
					vo.MinValue = ReadRenderExValue(name, value, bussinessObject, persistenceManager, errorList);
					break;

				case "MaxValue":
					vo.MaxValue = ReadRenderExValue(name, value, bussinessObject, persistenceManager, errorList);
					break;

				case "DateFormat":
					vo.DateFormat = value;
					break;

				case "ShortDateSeparator":
					vo.ShortDateSeparator = value;
					break;

				case "TimeFormat":
					vo.TimeFormat = value;
					break;

				case "Horizontal":
					vo.Horizontal = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "InternalName":
					vo.InternalName = value;
					break;

				case "DefaultValueName":
					vo.DefaultValueName = value;
					break;

				case "IsHidden":
					vo.IsHidden = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "AllowFullLike":
					vo.AllowFullLike = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "MinCharsForSearch":
					vo.MinCharsForSearch = ReadInt(value, bussinessObject, errorList);
					break;

				case "PadLength":
					vo.PadLength = ReadInt(value, bussinessObject, errorList);
					break;

				case "PadChar":
					vo.PadChar = value;
					break;

				case "TopNRecords":
					vo.TopNRecords = ReadInt(value, bussinessObject, errorList);
					break;

				case "ReadOnly":
					vo.ReadOnly = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "AllowNew":
					vo.AllowNew = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "AllowNewForm":
					// Holds a plain Form reference with no ownership wrapper, unlike idEditForm
					// and idAddForm.
					vo.AllowNewForm = ReadFormReference(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "AllowClear":
					vo.AllowClear = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "ReType":
					vo.ReType = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "GenerateAlways":
					vo.GenerateAlways = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "ShowLetterOnLoad":
					vo.ShowLetterOnLoad = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "ValidateFormBeforeLetter":
					vo.ValidateFormBeforeLetter = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "idValidationRule":
					vo.ValidationRule = ReadRuleReferenceById(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "Decimals":
					vo.Decimals = ReadInt(value, bussinessObject, errorList);
					break;

				case "ReversedControls":
					vo.ReversedControls = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "ColSize":
					vo.ColSize = ReadInt(value, bussinessObject, errorList);
					break;

				case "RegExp":
					vo.RegExp = value;
					break;

				case "SendDocsButton":
					vo.SendDocsButton = ReadBoolean(value, bussinessObject, errorList);
					break;

				case "MaxFiles":
					vo.MaxFiles = ReadInt(value, bussinessObject, errorList);
					break;

				case "ValidExtensions":
					vo.ValidExtensions = value;
					break;

				case "UFParameters":
					vo.UFParameters = value;
					break;

				case "JoinSearchForm":
					vo.JoinSearchForm = ReadFormReference(ReadInt(value, bussinessObject, errorList), name, persistenceManager, bussinessObject, errorList);
					break;

				case "FilterRule":
					// The whole element text is expected to contain a rule tag; a plain id here
					// would not match and only adds errors.
					vo.FilterRule = ReadRuleReferenceByName(value, name, persistenceManager, bussinessObject, errorList);
					break;

				case "Fact":
					// Fact is also resolved relative to the left XPath, so it shares the ordering
					// requirement of LeftFact.
					vo.Fact = ReadRelativeXPath(value, bussinessObject, vo.LeftXPath, persistenceManager, errorList);
					break;

				case "SelectValuesFrom":
					vo.SelectValuesFrom = value;
					break;

				case "RowSize":
					vo.RowSize = ReadInt(value, bussinessObject, errorList);
					break;

				case "JGOrderByDirection":
					vo.JgOrderByDirection = value;
					break;

				case "AutoSelect":
					vo.AutoSelect = ReadBoolean(value, bussinessObject, errorList);
					break;
                case "OpenAsPopUp":
					vo.OpenAsPopUp = ReadBoolean(value, bussinessObject, errorList);
                	break;

				default:
					// An unknown setting name is reported with the render id and then skipped, so
					// one bad element never stops the other settings from loading.
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorXmlUnknownProperty, name, value, GetType().Name, bussinessObject.Render.Id)));
					break;
			}
		}

		#region Parse from string to native type

		/// <summary>
		/// Parses a tolerant boolean. Null or empty text returns null silently; "True", " 1 " and
		/// "false" are accepted after trimming and lowercasing; anything else such as "yes" logs an
		/// error and also returns null.
		/// </summary>
		private static bool? ReadBoolean(string value, RenderExtended businessObject, AdviseDictionary errorList)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			if (TrueValues.Contains(value.Trim().ToLower()))
			{
				return true;
			}

			if (FalseValues.Contains(value.Trim().ToLower()))
			{
				return false;
			}

			errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXMLManager_ErrorInvalidBooleanValue, businessObject.Render.Id, value)));

			return null;
		}

		/// <summary>
		/// Parses an optional int with int.TryParse. Empty text gives null with no error, "12"
		/// gives 12, and "abc" or a value beyond int range such as "99999999999" logs an error and
		/// gives null.
		/// </summary>
		private static int? ReadInt(string value, RenderExtended businessObject, AdviseDictionary errorList)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			int number;

			if (int.TryParse(value, out number))
			{
				return number;
			}

			errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXMLManager_ErrorInvalidIntValue, businessObject.Render.Id, value)));

			return null;
		}

		#endregion

		#region Loaders of business objects linked as references or owned children

		/// <summary>
		/// Reads the form reference.
		/// </summary>
		/// <param name="idForm">The id form.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="bussinessObject">The bussiness object.</param>
		/// <param name="errorList">The error list.</param>
		/// <returns></returns>
		private static PrireNor.PL.Entities.PrireNorObjects.Forms.Form ReadFormReference(int? idForm, string propertyName, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList)
		{
			PrireNor.PL.Entities.PrireNorObjects.Forms.Form form = null;

			if (idForm.HasValue)
			{
				if (!TryGet(form = persistenceManager.Load<PrireNor.PL.Entities.PrireNorObjects.Forms.Form>(idForm, false)))
				{
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorFormNotFound, propertyName, idForm, bussinessObject.Render.Id)));
				}
			}

			return form;
		}

		/// <summary>
		/// Reads the form reference for owned forms.
		/// </summary>
		/// <param name="idForm">The id form.</param>
		/// <param name="canRenderOwnsForms">if set to <c>true</c> [can render owns forms].</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="bussinessObject">The bussiness object.</param>
		/// <param name="errorList">The error list.</param>
		/// <returns></returns>
		private static IRenderExFormItem ReadFormOwnedReference(int? idForm, bool canRenderOwnsForms, string propertyName, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList)
		{
			// A null id means the setting was empty or invalid, so no wrapper is created and the
			// property stays null.
			if (idForm.HasValue)
			{
				PrireNor.PL.Entities.PrireNorObjects.Forms.Form form;

				if (!TryGet(form = persistenceManager.Load<PrireNor.PL.Entities.PrireNorObjects.Forms.Form>(idForm, false)))
				{
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorFormNotFound, propertyName, idForm, bussinessObject.Render.Id)));

					return null;
				}

				// Ownership needs both conditions: a render type that can own forms and a form
				// that is not reusable; a reusable form is always wrapped as a reference.
				if (canRenderOwnsForms && !form.IsReusable)
				{
					// The form created inside render form
					return new RenderExFormCompositionItem(form);
				}

				// The form defined as a reference
				return new RenderExFormReferenceItem(form);
			}

			return null;
		}

		/// <summary>
		/// Same pattern as ReadFormReference, applied to rules: skip when there is no id, log
		/// ErrorRuleNotFound when the load returns nothing.
		/// </summary>
		private static Rule ReadRuleReferenceById(int? idRule, string propertyName, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList)
		{
			Rule rule = null;

			if (idRule.HasValue)
			{
				if (!TryGet(rule = persistenceManager.Load<Rule>(idRule, false)))
				{
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorRuleNotFound, propertyName, idRule, bussinessObject.Render.Id)));
				}
			}

			return rule;
		}

		/// <summary>
		/// Resolves a rule from a value carrying a rule tag. Whenever TryParseRule fails, including
		/// when the text has no tag at all, this adds its own not-found entry and returns null.
		/// </summary>
		private static Rule ReadRuleReferenceByName(string ruleName, string propertyName, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList)
		{
			Rule rule;

			if (TryParseRule(propertyName, ruleName, bussinessObject, persistenceManager, errorList, out rule))
			{
				return rule;
			}

			errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorRuleNameNotFound, propertyName, ruleName, bussinessObject.Render.Id)));

			return null;
		}

		/// <summary>
		/// Loads an attribute by id with the same skip-on-null and log-on-missing behaviour as the
		/// form and rule loaders.
		/// </summary>
		private static Attribute ReadAttribute(int? idAttribute, string propertyName, IPersistenceManager persistenceManager, RenderExtended bussinessObject, AdviseDictionary errorList)
		{
			Attribute attribute = null;

			if (idAttribute.HasValue)
			{
				if (!TryGet(attribute = persistenceManager.Load<Attribute>(idAttribute, false)))
				{
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorAttributeNotFound, propertyName, idAttribute, bussinessObject.Render.Id)));
				}
			}

			return attribute;
		}

		/// <summary>
		/// Builds either a rule-backed or a literal value. "10" becomes SimpleValue("10");
		/// "&lt;rule:Max/&gt;" becomes RuleValue when the rule is found. When the tag matches but
		/// no rule is found, the literal text is kept as a SimpleValue, and the lookup has already
		/// logged why.
		/// </summary>
		private static IRenderExValue ReadRenderExValue(string propertyName, string value, RenderExtended bussinessObject, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			Rule rule;

			if (!TryParseRule(propertyName, value, bussinessObject, persistenceManager, errorList, out rule))
			{
				return new SimpleValue(value);
			}

			return new RuleValue(rule);
		}

		private static bool TryParseRule(string propertyName, string value, RenderExtended bussinessObject, IPersistenceManager persistenceManager, AdviseDictionary errorList, out Rule rule)
		{
			// The pattern is not anchored, so a tag anywhere in the text matches, and the closing
			// slash is optional. The name group may be empty, as in "<rule:/>", which then
			// searches for an empty rule name.
			const string pattern = "<[Rr]ule:([_a-zA-Z0-9]*)/?>"; // acepts things like this: <rule:Code/>
			// RegexOptions.IgnoreCase also makes the "rule" prefix case-insensitive, so
			// "<RULE:X/>" matches.
			Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
			Match match = regex.Match(value);

			// rule starts as null so callers see null on every false return, including when the
			// lookup throws.
			rule = null;

			if (match.Success)
			{
				string name = match.Groups[1].Value;

				try
				{
					// Any exception from the lookup or queries is swallowed by the catch below and
					// reported to the caller only as false, with no entry added here.
					rule = ReadRuleByNameAndIdWorkflow(propertyName, name, bussinessObject, persistenceManager, errorList);

					return rule != null;
				}
				// ReSharper disable EmptyGeneralCatchClause
				catch
				{
				}
				// ReSharper restore EmptyGeneralCatchClause
			}

			return false;
		}

		/// <summary>
		/// Reads the rule by name and workflow.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="ruleName">Name of the rule.</param>
		/// <param name="bussinessObject">The bussiness object.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="errorList">The error list.</param>
		/// <returns></returns>
		private static Rule ReadRuleByNameAndIdWorkflow(string propertyName, string ruleName, RenderExtended bussinessObject, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			// Finds a rule by name, preferring one bound to the form's workflow. With workflow id
			// 7 and name "Max" it queries "ruleName = 'Max' and idWorkflow = 7"; if that finds
			// nothing, or there is no workflow, it queries "ruleName = 'Max' and idWorkflow is
			// null".
			Rule rule = null;

			if (ruleName != null)
			{
				PrireNor.PL.Entities.PrireNorObjects.Processes.Workflow workflow = null;

				// The workflow comes from the scope's WorkflowOwner, or else from the workflow of
				// its TaskOwner; without a scope definition only the global query runs.
				if (bussinessObject.Render.Form.FormClass.ScopeDefinition != null)
				{
					workflow = bussinessObject.Render.Form.FormClass.ScopeDefinition.WorkflowOwner;

					if (workflow == null)
					{
						var task = bussinessObject.Render.Form.FormClass.ScopeDefinition.TaskOwner;

						if (task != null)
						{
							workflow = task.Workflow;
						}
					}
				}

				string query;
				List<Rule> rules = null;
				// Doubles single quotes because the name is put inside a quoted query literal:
				// O'Neil becomes O''Neil.
				string escapedRuleName = ruleName.Replace("'", "''");

				if (workflow != null)
				{
					query = string.Format("ruleName = '{0}' and idWorkflow = {1}", escapedRuleName, workflow.Id);
					rules = persistenceManager.Query<Rule>(query);
				}

				// The global fallback runs when the scoped query returned null or an empty list,
				// so a workflow-specific rule always takes precedence over a global one with the
				// same name.
				if (rules == null || rules.Count == 0)
				{
					query = string.Format("ruleName = '{0}' and idWorkflow is null", escapedRuleName);
					rules = persistenceManager.Query<Rule>(query);
				}

				if (rules == null || rules.Count == 0)
				{
					errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorRuleNameNotFound, propertyName, ruleName, bussinessObject.Render.Id)));
				}
				else if (rules.Count > 1)
				{
					var error = new Error { Name = string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorRuleNameMoreThanOne, propertyName, ruleName, bussinessObject.Render.Id) };
					errorList.Add(error);
					rule = rules[0];
				}
				else
				{
					rule = rules[0];
				}
			}

			return rule;
		}

		#endregion

		/// <summary>
		/// Reads the X path.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="businessObject">The business object.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="errorList">The error list.</param>
		/// <returns></returns>
		private static XPathComplexWrapper ReadXPath(string value, RenderExtended businessObject, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			// The Information entry is handed to the wrapper for its own messages; it uses the
			// extended object's Id, whereas the error messages elsewhere use Render.Id.
			var log = new Information { Name = string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_XPathInformation, businessObject.Id, value) };

			var entity = businessObject.Render.Form.FormClass.Entity;
			// The context entity is the same entity here; only relative paths get a different
			// context.
			var contextEntity = entity;

			var scopeDefinition = businessObject.Render.Form.FormClass.ScopeDefinition;

			if (scopeDefinition != null)
			{
				if (scopeDefinition.TaskOwner != null)
				{
					return new XPathComplexWrapper(value, persistenceManager, log, entity, scopeDefinition.TaskOwner, contextEntity);
				}

				if (scopeDefinition.WorkflowOwner != null)
				{
					return new XPathComplexWrapper(value, persistenceManager, log, entity, scopeDefinition.WorkflowOwner, contextEntity);
				}

				errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorScopeObjectNotFound, value, businessObject.Id)));

				return null;
			}

			return new XPathComplexWrapper(value, persistenceManager, log, entity, contextEntity);
		}

		/// <summary>
		/// Reads the relative X path.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="businessObject">The business object.</param>
		/// <param name="baseXPath">The base X path.</param>
		/// <param name="persistenceManager">The persistence manager.</param>
		/// <param name="errorList">The error list.</param>
		/// <returns></returns>
		private static XPathComplexWrapper ReadRelativeXPath(string value, RenderExtended businessObject, XPathComplexWrapper baseXPath, IPersistenceManager persistenceManager, AdviseDictionary errorList)
		{
			// A missing base, usually because the absolute XPath had not been read yet or could
			// not be resolved, is reported with the scope-not-found message and gives null.
			if (baseXPath == null)
			{
				errorList.Add(new Error(string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_ErrorScopeObjectNotFound, value, businessObject.Id)));

				return null;
			}

			Entity context = PrireNor.PL.Entities.Commons.XPaths.Commons.CommonXPathUtil.GetCurrentContext(baseXPath);

			var log = new Information { Name = string.Format(PrirenorObjectsErrorMessages.RenderExXmlManager_XPathInformation, businessObject.Id, value) };

			return new XPathComplexWrapper(value, persistenceManager, log, context, baseXPath.ContextEntity);
		}

		#region Writing methods

		/// <summary>
		/// Writes the properties.
		/// </summary>
		/// <param name="vo">The vo.</param>
		/// <param name="xmlWriter">The XML writer.</param>
		private static void WriteProperties(RenderexXmlVo vo, XmlWriter xmlWriter)
		{
			if (vo.Colspan != null)
			{
				xmlWriter.WriteElementString("Colspan", WriteInt(vo.Colspan));
			}

			if (vo.LabelWidth != null)
			{
				xmlWriter.WriteElementString("labelWidth", WriteInt(vo.LabelWidth));
			}

			if (vo.ValueWidth != null)
			{
				xmlWriter.WriteElementString("valueWidth", WriteInt(vo.ValueWidth));
			}

			if (vo.AllowDelete != null)
			{
				xmlWriter.WriteElementString("AllowDelete", WriteBoolean(vo.AllowDelete));
			}

			if (vo.EditForm != null)
			{
				// Only the id of the wrapped form is written, whether the wrapper is owned or a
				// reference.
				xmlWriter.WriteElementString("idEditForm", WriteInt(vo.EditForm.Form.Id));
			}

			if (vo.AddForm != null)
			{
				xmlWriter.WriteElementString("idAddForm", WriteInt(vo.AddForm.Form.Id));
			}

			if (vo.AllowGridFilter != null)
			{
				xmlWriter.WriteElementString("AllowGridFilter", WriteBoolean(vo.AllowGridFilter));
			}

			if (vo.JgAddLabel != null)
			{
				xmlWriter.WriteElementString("JGAddLabel", vo.JgAddLabel);
			}

			if (vo.JgEditLabel != null)
			{
				xmlWriter.WriteElementString("JGEditLabel", vo.JgEditLabel);
			}

			if (vo.JgDeleteLabel != null)
			{
				xmlWriter.WriteElementString("JGDeleteLabel", vo.JgDeleteLabel);
			}

			if (vo.FormAsReadOnly != null)
			{
				xmlWriter.WriteElementString("FormAsReadOnly", WriteBoolean(vo.FormAsReadOnly));
			}

			if (vo.NumRows != null)
			{
				xmlWriter.WriteElementString("NumRows", WriteInt(vo.NumRows));
			}

			if (vo.EditFormValidRule != null)
			{
				xmlWriter.WriteElementString("JGEditValRule", WriteInt(vo.EditFormValidRule.Id));
			}

			if (vo.AddFormValidRule != null)
			{
				xmlWriter.WriteElementString("JGAddValRule", WriteInt(vo.AddFormValidRule.Id));
			}

			if (vo.DisplayFormCreatedHere != null)
			{
				xmlWriter.WriteElementString("DisplayFormCreatedHere", WriteBoolean(vo.DisplayFormCreatedHere));
			}

			if (vo.AddFormCreatedHere != null)
			{
				xmlWriter.WriteElementString("AddFormCreatedHere", WriteBoolean(vo.AddFormCreatedHere));
			}

			if (vo.TotalizeColumns != null)
			{
				xmlWriter.WriteElementString("TotalizeColumns", vo.TotalizeColumns);
			}

			if (vo.GroupByColumn != null)
			{
				xmlWriter.WriteElementString("GroupColumn", WriteInt(vo.GroupByColumn));
			}

			if (vo.GroupByColumnName != null)
			{
				xmlWriter.WriteElementString("GroupColumnName", vo.GroupByColumnName);
			}

			if (vo.SearchType != null)
			{
				xmlWriter.WriteElementString("SearchType", vo.SearchType);
			}

			if (vo.RangeType != null)
			{
				xmlWriter.WriteElementString("RangeType", vo.RangeType);
			}

			if (vo.LeftXPath != null)
			{
				// The absolute XPaths are written before every relative one so that ReadProperty
				// can resolve the relative ones against them.
				xmlWriter.WriteElementString("LeftXPath", WriteXPath(vo.LeftXPath));
			}

			if (vo.RightXPath != null)
			{
				xmlWriter.WriteElementString("RightXPath", WriteXPath(vo.RightXPath));
			}

			if (vo.LeftFact != null)
			{
				xmlWriter.WriteElementString("LeftFact", WriteXPath(vo.LeftFact));
			}

			if (vo.RightFact != null)
			{
				xmlWriter.WriteElementString("RightFact", WriteXPath(vo.RightFact));
			}

			if (vo.LeftAttribute != null)
			{
				xmlWriter.WriteElementString("LeftAttribute", WriteXPath(vo.LeftAttribute));
			}

			if (vo.AdditionalLeftAttribute != null)
			{
				xmlWriter.WriteElementString("AdditionalLeftAttribute", WriteXPath(vo.AdditionalLeftAttribute));
			}

			if (vo.LeftLabel != null)
			{
				xmlWriter.WriteElementString("leftLabel", vo.LeftLabel);
			}

			if (vo.RightAttribute != null)
			{
				xmlWriter.WriteElementString("RightAttribute", WriteXPath(vo.RightAttribute));
			}

			if (vo.AdditionalRightAttribute != null)
			{
				xmlWriter.WriteElementString("AdditionalRightAttribute", WriteXPath(vo.AdditionalRightAttribute));
			}

			if (vo.RightLabel != null)
			{
				xmlWriter.WriteElementString("rightLabel", vo.RightLabel);
			}

			if (vo.DefaultValue != null)
			{
				WriteRenderExValue(xmlWriter, "DefaultValue", vo.DefaultValue);
			}

			if (vo.ButtonTitle != null)
			{
				xmlWriter.WriteElementString("ButtonTitle", vo.ButtonTitle);
			}

			if (vo.OnButtonErrorRule != null)
			{
				// Nullable ToString on a non-null value produces the same text as WriteInt or
				// WriteBoolean; booleans come out as "True" or "False", which ReadBoolean accepts.
				xmlWriter.WriteElementString("OnButtonErrorRule", vo.OnButtonErrorRule.ToString());
			}

			if (vo.Size != null)
			{
				xmlWriter.WriteElementString("Size", vo.Size.ToString());
			}

			if (vo.AdditionalDisplayAttrib != null)
			{
				xmlWriter.WriteElementString("idAdditionalDisplayAttrib", vo.AdditionalDisplayAttrib.Id.ToString());
			}

			if (vo.DisplayAsList != null)
			{
				xmlWriter.WriteElementString("DisplayAsList", vo.DisplayAsList.ToString());
			}

			if (vo.ComboListSize != null)
			{
				xmlWriter.WriteElementString("ComboListSize", vo.ComboListSize.ToString());
			}

			if (vo.MinValue != null)
			{
				WriteRenderExValue(xmlWriter, "MinValue", vo.MinValue);
			}

			if (vo.MaxValue != null)
			{
				WriteRenderExValue(xmlWriter, "MaxValue", vo.MaxValue);
			}

			if (vo.DateFormat != null)
			{
				xmlWriter.WriteElementString("DateFormat", vo.DateFormat);
			}

			if (vo.ShortDateSeparator != null)
			{
				xmlWriter.WriteElementString("ShortDateSeparator", vo.ShortDateSeparator);
			}

			if (vo.TimeFormat != null)
			{
				xmlWriter.WriteElementString("TimeFormat", vo.TimeFormat);
			}

			if (vo.Horizontal != null)
			{
				xmlWriter.WriteElementString("Horizontal", vo.Horizontal.ToString());
			}

			if (vo.InternalName != null)
			{
				xmlWriter.WriteElementString("InternalName", vo.InternalName);
			}

			if (vo.DefaultValueName != null)
			{
				xmlWriter.WriteElementString("DefaultValueName", vo.DefaultValueName);
			}

			if (vo.IsHidden != null)
			{
				xmlWriter.WriteElementString("IsHidden", vo.IsHidden.ToString());
			}

			if (vo.AllowFullLike != null)
			{
				xmlWriter.WriteElementString("AllowFullLike", vo.AllowFullLike.ToString());
			}

			if (vo.MinCharsForSearch != null)
			{
				xmlWriter.WriteElementString("MinCharsForSearch", vo.MinCharsForSearch.ToString());
			}

			if (vo.PadLength != null)
			{
				xmlWriter.WriteElementString("PadLength", vo.PadLength.ToString());
			}

			if (vo.PadChar != null)
			{
				xmlWriter.WriteElementString("PadChar", vo.PadChar);
			}

			if (vo.TopNRecords != null)
			{
				xmlWriter.WriteElementString("TopNRecords", vo.TopNRecords.ToString());
			}

			if (vo.ReadOnly != null)
			{
				xmlWriter.WriteElementString("ReadOnly", vo.ReadOnly.ToString());
			}

			if (vo.AllowNew != null)
			{
				xmlWriter.WriteElementString("AllowNew", vo.AllowNew.ToString());
			}

			if (vo.AllowNewForm != null)
			{
				// Written by form id; on read, ReadFormReference loads it again by that id.
				xmlWriter.WriteElementString("AllowNewForm", vo.AllowNewForm.Id.ToString());
			}

			if (vo.AllowClear != null)
			{
				xmlWriter.WriteElementString("AllowClear", vo.AllowClear.ToString());
			}

			if (vo.ReType != null)
			{
				xmlWriter.WriteElementString("ReType", vo.ReType.ToString());
			}

			if (vo.GenerateAlways != null)
			{
				xmlWriter.WriteElementString("GenerateAlways", vo.GenerateAlways.ToString());
			}

			if (vo.ShowLetterOnLoad != null)
			{
				xmlWriter.WriteElementString("ShowLetterOnLoad", vo.ShowLetterOnLoad.ToString());
			}

			if (vo.ValidateFormBeforeLetter != null)
			{
				xmlWriter.WriteElementString("ValidateFormBeforeLetter", vo.ValidateFormBeforeLetter.ToString());
			}

			if (vo.ValidationRule != null)
			{
				xmlWriter.WriteElementString("idValidationRule", vo.ValidationRule.Id.ToString());
			}

			if (vo.Decimals != null)
			{
				xmlWriter.WriteElementString("Decimals", vo.Decimals.ToString());
			}

			if (vo.ReversedControls != null)
			{
				xmlWriter.WriteElementString("ReversedControls", vo.ReversedControls.ToString());
			}

			if (vo.ColSize != null)
			{
				xmlWriter.WriteElementString("ColSize", vo.ColSize.ToString());
			}

			if (vo.RegExp != null)
			{
				xmlWriter.WriteElementString("RegExp", vo.RegExp);
			}

			if (vo.SendDocsButton != null)
			{
				xmlWriter.WriteElementString("SendDocsButton", vo.SendDocsButton.ToString());
			}

			if (vo.MaxFiles != null)
			{
				xmlWriter.WriteElementString("MaxFiles", vo.MaxFiles.ToString());
			}

			if (vo.ValidExtensions != null)
			{
				xmlWriter.WriteElementString("ValidExtensions", vo.ValidExtensions);
			}

			if (vo.UFParameters != null)
			{
				xmlWriter.WriteElementString("UFParameters", vo.UFParameters);
			}

			if (vo.JoinSearchForm != null)
			{
				xmlWriter.WriteElementString("JoinSearchForm", WriteInt(vo.JoinSearchForm.Id));
			}

			if (vo.FilterRule != null)
			{
				// Written as a rule-name tag rather than an id, matching ReadRuleReferenceByName
				// on the read side.
				WriteRuleByNameValue(xmlWriter, "FilterRule", vo.FilterRule);
			}

			if (vo.Fact != null)
			{
				xmlWriter.WriteElementString("Fact", WriteXPath(vo.Fact));
			}

			if (vo.SelectValuesFrom != null)
			{
				xmlWriter.WriteElementString("SelectValuesFrom", vo.SelectValuesFrom);
			}

			if (vo.RowSize != null)
			{
				xmlWriter.WriteElementString("RowSize", vo.RowSize.ToString());
			}

			if (vo.JgOrderByDirection != null)
			{
				xmlWriter.WriteElementString("JGOrderByDirection", vo.JgOrderByDirection);
			}

			if (vo.AutoSelect != null)
			{
				// AutoSelect is the one boolean written as "1"/"0" instead of "True"/"False"; both
				// forms are in the read lists.
				var b = vo.AutoSelect ?? false ? "1" : "0";
				xmlWriter.WriteElementString("AutoSelect", b);
			}

			if (vo.OpenAsPopUp != null)
			{
				xmlWriter.WriteElementString("OpenAsPopUp", WriteBoolean(vo.OpenAsPopUp));
			}
		}

		/// <summary>
		/// Writes the int.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static string WriteInt(int? value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Writes the boolean.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static string WriteBoolean(bool? value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Writes the X path.
		/// </summary>
		/// <param name="wrapper">The wrapper.</param>
		/// <returns></returns>
		private static string WriteXPath(XPathComplexWrapper wrapper)
		{
			// If the XPath was ok, then the info was parsed
			if (wrapper.IsParsedSuccesfully)
			{
				// Only Normalize (fix format) when possible
				wrapper.ValueObject = wrapper.ValueObject;
			}

			return wrapper.Format;
		}

		/// <summary>
		/// Rule-backed values are wrapped in the tag TryParseRule matches; with Value "Max" the
		/// text is "&lt;rule:Max/&gt;". XmlWriter escapes the angle brackets as text, and XmlReader
		/// unescapes them on load, so the regex sees the tag again.
		/// </summary>
		private static void WriteRenderExValue(XmlWriter xmlWriter, string propertyName, IRenderExValue value)
		{
			if (value.Type == ERenderExValueType.Rule)
			{
				string reference = string.Format("<rule:{0}/>", value.Value);

				xmlWriter.WriteElementString(propertyName, reference);
			}
			else
			{
				xmlWriter.WriteElementString(propertyName, value.Value);
			}
		}

		/// <summary>
		/// Writes the rule's name in the same tag format, so reading it back goes through the
		/// workflow-scoped name lookup rather than an id load.
		/// </summary>
		private static void WriteRuleByNameValue(XmlWriter xmlWriter, string propertyName, Rule rule)
		{
			string reference = string.Format("<rule:{0}/>", rule.Name);

			xmlWriter.WriteElementString(propertyName, reference);
		}

		#endregion
	}
}
