/*
 * Holds fixed lookup tables, built once in the static constructor, of known methods, indexed
 * arrays, constructors, class names and bare function names that the static analysis treats
 * specially. Each Match method scans its list in declaration order and returns the first entry
 * that fits, or null. A ContextVariable of "*" lets a method or array entry match any receiver
 * variable. MatchMethod needs the context, the exact argument count and the exact name to match.
 * Along the way it records, on the call, an entry whose name differs only by letter case. The
 * lists are assigned only in the static constructor and are only read afterwards.
 */
using System.Collections.Generic;

namespace Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods
{
	/// <summary>
	/// Tabla que almacena los métodos conocidos
	/// </summary>
	internal static class KnownMethodsTable
	{
		/// <summary>
		/// Overloads are separate entries told apart only by ParameterCount, so every supported
		/// argument count needs its own entry; MatchMethod returns the first entry that fits.
		/// </summary>
		private static List<KnownMethod> knownMethods;
		/// <summary>
		/// Indexed-array entries, looked up by MatchArray with the same "*" wildcard rule as
		/// methods.
		/// </summary>
		private static List<KnownArray> knownArrays;
		/// <summary>
		/// Constructor entries keyed by exact class name plus exact argument count; no context
		/// wildcard applies here.
		/// </summary>
		private static List<KnownConstructor> knownConstructors;

		//metodos como bAIsNull, BAIsBlank, BAIsNotBlank, BAIsNotNull			
		private static List<string> KnownClasses;
		/// <summary>
		/// Bare function names used without a receiver, tested by MatchKnownStaticMethod with a
		/// case-sensitive List.Contains.
		/// </summary>
		private static List<string> KnownStaticMethods;

		/// <summary>
		/// Runs once before the first use of any member, so every lookup sees fully built lists;
		/// the local knownMethods list below is assigned to the static field only after all entries
		/// are added.
		/// </summary>
		static KnownMethodsTable()
		{
			// Lista de clases conocidas. Apunta a todas las clases que dispongan de métodos con tratamiento XPath y particulares
			KnownClasses = new List<string>()
			{
				"CEntityManager", 
				"CHelper", 
				"Me", 
				"Decimal", 
				"Convert", 
				"String", 
				"CWebService", 
				"FilterParameters", 
				"Guid"
			};

			// Entries must be spelled exactly as they appear in rule code, because lookup is an
			// exact, case-sensitive comparison.
			KnownStaticMethods = new List<string>() 
			{ 
				"BAIsNull", 
				"BAIsBlank", 
				"BAIsFalse", 
				"BAIsTrue", 
				"BANow", 
				"AddDays", 
				"staticRule", 
				"fun1", 
				"fun2" 
			};

			#region Methods

			//recordar: el contextVariable sive para identificar cuando el método está iniciando la variable de contexto
			//por ejemplo en: NuevoPredio.getXPath: es equivalente a  <getXPath> sin variable de contexto, 
			//solo que el parser no lo almacena wy estun truco es requerido


			var knownMethods = new List<KnownMethod>{
				//******************* XML STUFF *******************
				new KnownMethod { 
                    // "*" makes this entry apply whatever variable the call is made on;
                    // ResultReferenceParameter 0 ties the result to the argument at index 0 rather
                    // than to the return value.
                    ContextVariable = "*",
					MethodName = "addRelation", 
					ParameterCount = 1, 
					ResultReferenceParameter = 0,
					Parameters = { new KnownParameter(){
                            // Position is a zero-based argument index; XPath marks that argument
                            // as an XPath reference for the analysis.
                            Position = 0, 
                            Type = KnownParameterType.XPath
                        } }
				},
				//********
				new KnownMethod {
                    ContextVariable = "*", 
					MethodName = "removeRelation", 
					ParameterCount = 1, 
					Parameters = { 
						new KnownParameter(){
							// No ResultReferenceParameter is set, so it stays null and the
							// method's return value is taken as the result.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "removeRelation",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// This two-argument overload lists only argument 0; the second
							// argument gets no special treatment.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "getXPath",
					ParameterCount = 1, 
					ResultReferenceParameter = 0,
					Parameters = { 
						new KnownParameter(){ 
							// Both getXPath overloads bind the result to argument 0, so a
							// one-argument call and a two-argument call are analysed the same way.
							Position = 0, 
							Type = KnownParameterType.XPath
						} 
					}
				},
				//******** 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "getXPath",
					ParameterCount = 2, 
					ResultReferenceParameter = 0,
					Parameters = { 
						new KnownParameter(){ 
							// Separate entry because MatchMethod compares ParameterCount exactly;
							// a call with two arguments would not reach the one-argument entry.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "setXPath",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// setXPath has no one-argument entry, so a one-argument setXPath call
							// returns null from MatchMethod.
							Position = 0, 
							Type = KnownParameterType.XPath
						} 
					}
				},
				//******** 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "newCollectionItem",
					ParameterCount = 1, 
					ResultReferenceParameter = 0,
					WorksWithParentEntity = false,
					Parameters = { 
						new KnownParameter(){ 
							// WorksWithParentEntity = false repeats the constructor default; it
							// marks this method as not working on the parent entity's identity,
							// unlike the collection methods below.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity 	
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "deleteAllCollectionItems",
					ParameterCount = 1, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// WorksWithParentEntity = true flags that this method works on the
							// identity of the parent entity, per the flag's definition in
							// KnownMethod.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "deleteCollectionItem",
					ParameterCount = 2, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// Two arguments, but only the first is listed, as an XPath.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity 
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "deleteCollectionItems",
					ParameterCount = 2, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// Same shape as deleteCollectionItem: two arguments, parent-entity
							// flag set, XPath at index 0.
							Position = 0,  
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "attachCollectionItem",
					ParameterCount = 2, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// Attach and detach entries all use the parent-entity flag with the
							// XPath in argument 0.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "attachCollectionItems",
					ParameterCount = 2, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// Plural variant with the same argument count as attachCollectionItem,
							// so only the name tells the two apart.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "detachAllCollectionItems",
					ParameterCount = 1, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// One-argument form; its XPath is still at index 0.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "detachCollectionItem",
					ParameterCount = 2, 
					WorksWithParentEntity = true,
					Parameters = { 
						new KnownParameter(){ 
							// Two-argument detach, XPath at index 0.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},
				//******** Entity
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "detachCollectionItems",
					ParameterCount = 2, 
					WorksWithParentEntity = true, 
					Parameters = { 
						new KnownParameter(){ 
							// Last of the parent-entity collection methods; the entries that
							// follow leave the flag at its default false.
							Position = 0, 
							Type = KnownParameterType.XPath
						}
					}
				},

				// object.GetEntityList(xPathCollection, options collection, xpath context parent, use datatype values)
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "GetEntityList",
					ParameterCount = 4, 
					ResultReferenceParameter = KnownMethod.SELF_REFERENCE, 
					Parameters = { 
						new KnownParameter(){ 
							// Result and both attribute arguments use SELF_REFERENCE (-1000),
							// which by the KnownMethod convention points back to the object the
							// method is called on rather than to another argument; arguments 1 and
							// 2 are not listed.
							Position = 0, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = KnownMethod.SELF_REFERENCE
						}, 
					 	new KnownParameter(){ 
					 		Position = 3, 
					 		Type = KnownParameterType.Attrib, 
					 		ContextPosition = KnownMethod.SELF_REFERENCE 
					 	} 
					}
				},

				// Method:'object.GetEntityListWithParams(xPath, xPathContext)'
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "GetEntityListWithParameters",
					ParameterCount = 2, 
					ResultReferenceParameter = KnownMethod.SELF_REFERENCE, 
					Parameters = { 
						new KnownParameter(){ 
							// Two-argument form lists only the XPath at index 0, while its result
							// is still tied to the receiver through SELF_REFERENCE.
							Position = 0, 
							Type = KnownParameterType.XPath
						} 
					}
				},
				
				// Method:'object.GetEntityListWithParams(xPath, xPathContext)'
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "GetEntityListWithParameters",
					ParameterCount = 3, 
					ResultReferenceParameter = KnownMethod.SELF_REFERENCE,
					Parameters = { 
						new KnownParameter(){ 
							// The three-argument form adds an attribute at index 2 whose context
							// is the receiver itself (SELF_REFERENCE).
							Position = 0, 
							Type = KnownParameterType.XPath
						}, 
						new KnownParameter(){ 
							Position = 2, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = KnownMethod.SELF_REFERENCE
						} 
					}
				},
				//******** get FilterParameters
				new KnownMethod { 
					ContextVariable = "*", 
					MethodName = "get", 
					ParameterCount = 1, 
					ResultReferenceParameter = KnownMethod.SELF_REFERENCE
				},
				//******** case work item
				new KnownMethod { 
					ContextVariable = "Me.Case", 
					MethodName = "getWorkItem",
					ParameterCount = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// Matches only when the call's VarName is exactly "Me.Case"; the first
							// argument is treated as a task reference.
							Position = 0, 
							Type = KnownParameterType.Task
						} 
					}
				},
				//******** Case work item
				new KnownMethod { 
					ContextVariable = "Me.Case", 
					MethodName = "assignWorkItem",
					ParameterCount = 3, 
					Parameters = { 
						new KnownParameter(){ 
							// Three arguments, of which only index 0 is tracked as a task.
							Position = 0, 
							Type = KnownParameterType.Task
						}
					}
				},
				
				//********* CEntityManager */
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "GetEntity",
					ParameterCount = 1,
					ResultReferenceParameter = 0, 
					Parameters = { 
						new KnownParameter(){ 
							// Argument 0 names an entity, and the result is tied to that same
							// argument.
							Position = 0, 
							Type = KnownParameterType.Entity
						} 
					}
				},

				/*********** CEntityManager */
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "GetEntity",
					ParameterCount = 2,
					ResultReferenceParameter = 0, 
					Parameters = { 
						new KnownParameter(){ 
							// Same parameter metadata as the one-argument GetEntity; a separate
							// entry only because the count differs.
							Position = 0, 
							Type = KnownParameterType.Entity
						} 
					}
				},
				/*********** CEntityManager */
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "GetEntity", 
					ParameterCount = 3, 
					ResultReferenceParameter = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// The attribute at index 1 takes its context from index 0, so in
							// GetEntity(a, b, c) the attribute named by b is resolved against the
							// entity named by a, and the result is tied to b.
							Position = 0, Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 1, 
							Type = KnownParameterType.Attrib, 
						 	ContextPosition = 0
						} 
					}
				},
				/*********** CEntityManager */
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "ExistsEntityInstance",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Only the entity at index 0 is tracked; the second argument is not
							// listed.
							Position = 0, 
							Type = KnownParameterType.Entity
						} 
					}
				},
				/*********** CEntityManager */				
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "SetAttrib",
					ParameterCount = 4, 
					Parameters = { 
						new KnownParameter(){ 
							// Entity at index 0, attribute at index 2 resolved against that
							// entity; indexes 1 and 3 are untracked.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 2, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*********** CEntityManager */				
				new KnownMethod { 
					ContextVariable = "CEntityManager",
					MethodName = "GetAttrib", 
					ParameterCount = 3, 
					Parameters = { 
						new KnownParameter(){ 
							// Same entity/attribute layout as SetAttrib with one fewer argument.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 2, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getAttrib",
					ParameterCount = 3, 
					Parameters = { 
						new KnownParameter(){ 
							// Context "CHelper" keeps this apart from CEntityManager.GetAttrib; a
							// three-argument CHelper.GetAttrib call matches this entry's count but
							// not its exact name, so it returns null with this entry recorded as
							// the misspelled definition.
							Position = 0, Type = KnownParameterType.Entity }, 
						new KnownParameter(){ 
							Position = 2, Type = KnownParameterType.Attrib, ContextPosition = 0
						}
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "NewCase", 
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Only index 1 is tracked as a process reference; index 0 is ignored.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "NewCaseByUser",
					ParameterCount = 2, 
					Parameters = {
						new KnownParameter(){ 
							// Same layout as two-argument NewCase.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "NewCase", 
					ParameterCount = 3, 
					Parameters = { 
						new KnownParameter(){ 
							// With three arguments, the process reference moves to index 2.
							Position = 2, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getSubProcessesId",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Process reference at index 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getSiblingProcessesId",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Process reference at index 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getSiblingProcessesId",
					ParameterCount = 3, 
					Parameters = { 
						new KnownParameter(){ 
							// Unlike NewCase, the three-argument form keeps the process at index
							// 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "thereAreOpenProcesses",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Process reference at index 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getOpenProcessesId",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Process reference at index 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getParentProcessId",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Process reference at index 1.
							Position = 1, 
							Type = KnownParameterType.Process
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "setAttrib",
					ParameterCount = 4, 
					Parameters = { 
						new KnownParameter(){ 
							// Lower-case CHelper counterpart of CEntityManager.SetAttrib with the
							// same entity/attribute layout.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 2, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getEntityAttrib", 
					ParameterCount = 3, 
					ResultReferenceParameter = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// The three getEntityAttrib entries share identical parameter
							// metadata; one is needed for each argument count because
							// ParameterCount is compared exactly.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 1, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getEntityAttrib", 
					ParameterCount = 4,
					ResultReferenceParameter = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// Four-argument form; the extra argument is untracked.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 1, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getEntityAttrib", 
					ParameterCount = 5, 
					ResultReferenceParameter = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// Five-argument form; indexes 2 to 4 are untracked.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 1, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "GetNextSeqValueStr", 
					ParameterCount = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// Argument 0 is treated as a sequence reference.
							Position = 0, 
							Type = KnownParameterType.Sequence
						} 
					}
				},

				//******** Entidad (String of the Entity preceded by it's parent XPath
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "resolveVocabulary", 
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// The vocabulary at index 1 is resolved against index 0, even though
							// index 0 is not itself listed as a parameter.
							Position = 1, 
							Type = KnownParameterType.Vocabulary,
							ContextPosition = 0
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "usingAttrib", 
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Entity at index 0, attribute at index 1 resolved against it.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){ 
							Position = 1, 
							Type = KnownParameterType.Attrib, 
							ContextPosition = 0
						}
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "usingXPath", 
					ParameterCount = 1,
					Parameters = { 
						new KnownParameter(){ 
							// SELF_REFERENCE-1 is -1000 - 1 = -1001, the value of
							// KnownParameter.CONTEXT_RULE, so this XPath takes the rule itself as
							// its context.
							Position = 0, 
							Type = KnownParameterType.XPath, 
							ContextPosition = KnownMethod.SELF_REFERENCE-1
						} 
					}
				},
				//******** Entidad (String of the Entity preceded by it's parent XPath
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "usingXPath", 
					ParameterCount = 2, 
					Parameters = {
						new KnownParameter(){
							// With two arguments, the XPath at index 1 is resolved against the
							// entity at index 0 instead of the rule.
							Position = 0, 
							Type = KnownParameterType.Entity
						}, 
						new KnownParameter(){
							Position = 1, 
							Type = KnownParameterType.XPath, 
							ContextPosition = 0
						} 
					}
				},
				//********** 
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "GetUsersForStakeholder", 
					ParameterCount = 1,
					ResultReferenceParameter = 0, 
					Parameters = { 
						new KnownParameter(){ 
							// Entity at index 0, and the result is tied to it.
							Position = 0, 
							Type = KnownParameterType.Entity
						} 
					}
				},
				//*********** 
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "GetStakeholdersByUser", 
					ParameterCount = 2,
					ResultReferenceParameter = 1, 
					Parameters = { 
						new KnownParameter(){ 
							// Entity and result both at index 1; index 0 is untracked.
							Position = 1, 
							Type = KnownParameterType.Entity
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "getXSD",
					ParameterCount = 2, 
					Parameters = { 
						new KnownParameter(){ 
							// Entity at index 0.
							Position = 0, 
							Type = KnownParameterType.Entity
						} 
					}
				},
				/*************CHELPER */				
				new KnownMethod { 
					ContextVariable = "CHelper",
					MethodName = "GetValueAsCollection", 
					ParameterCount = 1, 
					ResultReferenceParameter = 0
				}
			};
			#endregion

			// Arreglo de métodos conocidos
			KnownMethodsTable.knownMethods = knownMethods;

			// The "*" Attributes entry matches on any variable and types its elements as
			// attributes; AppSettings matches only when the context is written as the fully
			// qualified name shown.
			KnownMethodsTable.knownArrays = new List<KnownArray>()
			{ 
				new KnownArray()
				{ 
					// Listed first, so it wins over any later entry with the same array name.
					ContextVariable = "*", 
					ArrayName = "Attributes", 
					ParameterType = KnownParameterType.Attrib
				},
				new KnownArray()
				{ 
					ContextVariable = "System.Configuration.ConfigurationSettings", 
					ArrayName = "AppSettings", 
					ParameterType = KnownParameterType.String
				}
			};

			#region Constructors

			// Filled one by one and then assigned to the static field at the end of the
			// constructor.
			List<KnownConstructor> constructors = new List<KnownConstructor>();

			// A single argument at index 0 is treated as an XPath.
			constructors.Add(new KnownConstructor
			{
				ClassName = "XPathSentence",
				ParameterCount = 1,
				Parameters = { 
					new KnownParameter(){ 
						Position = 0, 
						Type = KnownParameterType.XPath
					} 
				}
			});
			// No parameters are listed; a match only confirms that the constructor is known.
			constructors.Add(new KnownConstructor
			{
				ClassName = "FilterParameters",
				ParameterCount = 0,
			});
			// Array is known with zero or one argument; MatchConstructor("Array", 2) returns null.
			constructors.Add(new KnownConstructor
			{
				ClassName = "Array",
				ParameterCount = 0
			});
			// One-argument Array form; its argument carries no parameter metadata.
			constructors.Add(new KnownConstructor
			{
				ClassName = "Array",
				ParameterCount = 1
			});
			#endregion

			// Arreglo de constructores
			KnownMethodsTable.knownConstructors = constructors;
		}

		/// <summary>
		/// Busca en la tabla el método con la misma cantidad de parámetros y el mismo nombre
		/// </summary>
		/// <param name="methodCall"></param>
		/// <returns>el método en caso de encontrar alguno</returns>
		internal static KnownMethod MatchMethod(Prirenor.RulesAnalysis.StaticAnalysis.Expressions.MethodCallExpression methodCall)
		{
			// Entries are checked in list order: first the context ("*" or an exact VarName), then
			// the exact argument count, then the exact name.
			foreach (KnownMethod currentKm in knownMethods)
			{
				//if is equal to all context variables or the current context variable 
				if (currentKm.ContextVariable == "*" || currentKm.ContextVariable == methodCall.VarName)
				{
					//parameters quantity match
					if (currentKm.ParameterCount == methodCall.Arguments.Count)
					{
						//method name match
						if (currentKm.MethodName == methodCall.MethodName)
						{
							// The first exact match wins, so a later entry with the same context,
							// count and name would never be reached.
							return currentKm;
						}
						else
						{
							//The following method call could have been:
							//.AppServer       .appServer       .APPServer
							SetMispelledKnownMethod(currentKm, methodCall);
						}
					}
				}
			}
			// Null when no entry matches; by this point the call may already carry a
			// case-insensitive candidate set during the loop.
			return null;
		}

		/// <summary>
		/// Set the <see cref="Prirenor.RulesAnalysis.StaticAnalysis.Expressions.MethodCallExpression.MispelledKnownMethodDefinition"/>
		/// of a passed in <see cref="Prirenor.RulesAnalysis.StaticAnalysis.Expressions.MethodCallExpression"/>  
		/// in case it's method name is mispelled
		/// </summary>
		/// <param name="knownMethod">currentKm - Known method from the analysis</param>		
		/// <param name="methodCall">The method call.</param>
		internal static void SetMispelledKnownMethod(KnownMethod knownMethod, Prirenor.RulesAnalysis.StaticAnalysis.Expressions.MethodCallExpression methodCall)
		{
			// Invariant-culture, case-insensitive comparison: "getxpath" against "getXPath" stores
			// the entry, while "getXPaths" does not; when several entries qualify, the last one
			// checked overwrites the earlier ones.
			if (knownMethod.MethodName.Equals(methodCall.MethodName, System.StringComparison.InvariantCultureIgnoreCase))
			{
				//Set the MispelledKnownMethod as the currentKm
				methodCall.MispelledKnownMethodDefinition = knownMethod;
			}
		}

		/// <summary>
		/// Busca en la tabla el arreglo especificado
		/// </summary>
		/// <param name="contextVariable">variable de contexto de ese arreglo conocido</param>
		/// <param name="arrayName">nombre especifico del arreglo conocido</param>
		/// <returns><see cref="KnownArray"/>Arreglo conocido</returns>
		internal static KnownArray MatchArray(string contextVariable, string arrayName)
		{
			// Same context rule as MatchMethod; the array name must match exactly, including
			// letter case.
			foreach (KnownArray currentKa in knownArrays)
			{
				//if is equal to all context variables or the current context variable 
				if (currentKa.ContextVariable == "*" || currentKa.ContextVariable == contextVariable)
				{
					//method name match
					if (currentKa.ArrayName == arrayName)
					{
						// Returns the first matching entry in list order.
						return currentKa;
					}
				}
			}
			// Null when no entry has both a matching context and the exact array name.
			return null;
		}

		/// <summary>
		/// Busca en la tabla el constructor especificado
		/// </summary>
		/// <param name="className">nombre de la clase</param>
		/// <param name="parameterCount">cantidad de parámetros del constructor buscado</param>
		/// <returns>constructor conocido</returns>
		internal static KnownConstructor MatchConstructor(string className, int parameterCount)
		{
			// Linear scan with exact, case-sensitive comparisons on class name and argument count.
			foreach (KnownConstructor currentKc in knownConstructors)
			{
				// Both the class name and the argument count must match; a constructor with an
				// unlisted argument count is not found.
				if (currentKc.ClassName == className && currentKc.ParameterCount == parameterCount)
				{
					// Returns the first entry that fits both conditions.
					return currentKc;
				}
			}
			// Null when the pair is not listed.
			return null;
		}

		/// <summary>
		/// Indica si la clase existe en la tabla de conocidas
		/// </summary>
		/// <param name="clazz">nombre de la clase</param>
		/// <returns>Flag que indica si la clase está en la tabla de conocidas</returns>
		internal static bool MatchKnownClass(string clazz)
		{
			// List.Contains uses default string equality, which is ordinal and case-sensitive:
			// "CHelper" is found, "cHelper" is not.
			return KnownClasses.Contains(clazz);
		}

		/// <summary>
		/// Indica si el identificador es un método conocido
		/// </summary>
		/// <param name="method">Nombre del método sin contexto (e.g "BAIsNull")</param>
		/// <returns>Indica si el método es conocido</returns>
		internal static bool MatchKnownStaticMethod(string method)
		{
			// Exact, case-sensitive match: "BAIsNull" returns true, "baisnull" returns false.
			return KnownStaticMethods.Contains(method);
		}
	}
}
