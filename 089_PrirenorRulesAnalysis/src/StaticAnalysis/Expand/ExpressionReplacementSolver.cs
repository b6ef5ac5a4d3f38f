/*
 * Resolves the references found while a parsed rule is walked, and records a success, info or
 * warning for each one in ResultDetail. DefineContext must run first for each rule: it creates the
 * variable, function and unassigned-variable maps and seeds them with "Me", "Me.Context" and the
 * rule parameters. The Add* methods then grow the variable map as definitions and assignments are
 * met. The Solve* methods read that map through GetRuleContext to find the entity that each xpath,
 * attrib or vocabulary argument belongs to, then ask the ReferenceCache to resolve it. Because of
 * this shared map, a variable's assignment must be processed before any call that relies on its
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prirenor.RulesAnalysis.ASTParsing;
using Prirenor.RulesAnalysis.Cache;
using Prirenor.RulesAnalysis.Solvers;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;
using Prirenor.RulesAnalysis.StaticAnalysis.Expressions;
using Prirenor.RulesAnalysis.StaticAnalysis.KnownMethods;
using Prirenor.RulesAnalysis.Validator;
using GOLD;

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expand
{
   /// <summary>
   /// This class looks for the expressions that can be replaced, solves them using the reference cache and sets the results detail.
   /// </summary>
   internal class ExpressionReplacementSolver
   {
      /// <summary>
      /// Set by DefineContext. Its Scope and Workflow are copied into every RuleContext built here,
      /// and its Workflow also limits where task names are resolved.
      /// </summary>
      internal RuleContext BaseContext { get; private set; }

      /// <summary>
      /// Created once in the constructor and never reset by DefineContext, so details from every
      /// rule analysed with this instance build up in the same generator.
      /// </summary>
      internal AnalysisResultDetailGenerator ResultDetail { get; private set; }

      /// <summary>
      /// Matched without regard to case against the joined "VarName.MethodName" text in
      /// VerifyInvalidExpression. A match only produces a warning.
      /// </summary>
      public static readonly IList<string> InvalidExpressions = new ReadOnlyCollection<string>(new List<string>() { "Me.Scope.Commit" });

      /// <summary>
      /// Cache that every entity, attrib, xpath, process, task, sequence, vocabulary and library
      /// lookup goes through.
      /// </summary>
      private ReferenceCache rc;
      /// <summary>
      /// Keyed by variable name, dotted names such as "Me.Context" included. The Reference of each
      /// entry is the entity that GetRuleContext uses as context.
      /// </summary>
      private Dictionary<string, VariableDefinition> varMap;
      /// <summary>
      /// Keyed by FullName. Lookups elsewhere also try the "name(argCount)" form, for example
      /// "Foo(2)", to match constructor-style signatures.
      /// </summary>
      private Dictionary<string, FunctionDefinition> functionMap;
      /// <summary>
      /// Only consulted by SolveLibraryRuleInvocation, where a hit suppresses every library check
      /// for that call.
      /// </summary>
      private Dictionary<string, VariableDefinition> unassignedVarMap;

      /// <summary>
      /// Only stores the cache and creates the detail generator; the maps stay null until
      /// DefineContext is called.
      /// </summary>
      internal ExpressionReplacementSolver(ReferenceCache referenceCache)
      {
         this.rc = referenceCache;
         this.ResultDetail = new AnalysisResultDetailGenerator();
      }

      internal void DefineContext(RuleContext ruleContext)
      {
         this.BaseContext = ruleContext;
         // New maps for each rule, so definitions from an earlier rule do not affect this one.
         this.varMap = new Dictionary<string, VariableDefinition>();
         this.functionMap = new Dictionary<string, FunctionDefinition>();
         this.unassignedVarMap = new Dictionary<string, VariableDefinition>();

         // Seeds "Me" and "Me.Context" with the base context's references, so GetRuleContext("Me")
         // and calls on Me.Context can resolve an entity.
         this.varMap["Me"] = new VariableDefinition("Me") { Reference = this.BaseContext.Me };
         this.varMap["Me.Context"] = new VariableDefinition("Me.Context") { Reference = this.BaseContext.MeContext };

         // Without parameters, only the two seeded entries exist.
         if (ruleContext.RuleParams == null)
         {
            return;
         }

         var varDefScope = new VariableScope() { StartLine = 0, EndLine = int.MaxValue };
         foreach (var param in ruleContext.RuleParams)
         {
            // "Me" is skipped so the seeded entry, which carries the base reference, is not
            // replaced by one without a reference.
            if (param != "Me")
            {
               this.varMap[param] = new VariableDefinition(param) { Scope = varDefScope };
            }
         }
      }

      /// <summary>
      /// For a repeated name, a new definition whose scope Intersects the stored one is reported as
      /// a duplicate; otherwise the stored entry takes the new scope. In both cases the stored
      /// object stays in the map and receives the new definition's reference through CopyReference.
      /// </summary>
      internal void AddVariableDefinition(VariableDefinition varDef)
      {
         if (this.varMap.ContainsKey(varDef.Name))
         {
            VariableDefinition variable = this.varMap[varDef.Name];
            if (variable.Intersects(varDef))
            {
               this.ResultDetail.AddWarning(ReferenceType.Variable, varDef.Position, varDef.Name, "Variable already defined");
            }
            else
            {
               variable.Scope = varDef.Scope;
            }

            variable.CopyReference(varDef);
         }
         else
         {
            this.varMap[varDef.Name] = varDef;
         }
      }

      /// <summary>
      /// Works like AddVariableDefinition but keyed by FullName, and no reference is copied, so an
      /// earlier function keeps its own data.
      /// </summary>
      internal void AddFunctionDefinition(FunctionDefinition funDef)
      {
         if (this.functionMap.ContainsKey(funDef.FullName))
         {
            FunctionDefinition function = this.functionMap[funDef.FullName];
            if (function.Intersects(funDef))
            {
               this.ResultDetail.AddWarning(ReferenceType.Function, funDef.Position, funDef.FullName, "Function already defined");
            }
            else
            {
               function.Scope = funDef.Scope;
            }
         }
         else
         {
            this.functionMap[funDef.FullName] = funDef;
         }
      }

      /// <summary>
      /// The first definition of a name wins; later ones with the same name are ignored without any
      /// warning.
      /// </summary>
      internal void AddUnassignedVariableDefinition(VariableDefinition varDef)
      {
         if (!this.unassignedVarMap.ContainsKey(varDef.Name))
         {
            this.unassignedVarMap[varDef.Name] = varDef;
         }
      }

      /// <summary>
      /// Handles "left = right" between two variables through four cases. If both are known, left
      /// copies right's reference. If only left is known, right is added and warned about. If only
      /// right is known, left is added from it and warned about. If neither is known, both are
      /// added with two warnings. For example, with only "b" known, "a = b" stores a carrying b's
      /// reference and warns about "a".
      /// </summary>
      internal void AddContextFromAssignment(VariableDefinition leftVar, VariableDefinition rightVar, bool rightNodeIsAnArray)
      {
         var leftVarName = leftVar.Name;
         var rightVarName = rightVar.Name;

         bool leftVarExists = this.varMap.ContainsKey(leftVarName);
         bool rightVarExists = this.varMap.ContainsKey(rightVarName);

         if (leftVarExists && rightVarExists)
         {
            if (rightNodeIsAnArray)
            {
               // When the right side is an array, left keeps its own declared Type. Only the
               // reference is taken from the array.
               var leftVarType = this.varMap[leftVarName].Type;

               this.varMap[leftVarName].CopyReference(this.varMap[rightVarName]);
               this.varMap[leftVarName].Type = leftVarType;
            }
            else
            {
               this.varMap[leftVarName].CopyReference(this.varMap[rightVarName]);
            }
         }
         else
         {
            if (leftVarExists && !rightVarExists)
            {
               // A dotted right side whose prefix is a known variable is member access; for
               // example "Me.Id" is accepted because "Me" is known. The method then returns
               // without changing left or warning.
               if (rightVarName.Contains("."))
               {
                  var partialRightVarName = rightVarName.Substring(0, rightVarName.IndexOf('.'));
                  if (this.varMap.ContainsKey(partialRightVarName))
                  {
                     return;
                  }
               }

               this.varMap[leftVarName].CopyReference(rightVar);
               this.varMap[rightVarName] = rightVar;
               this.ResultDetail.AddWarning(ReferenceType.Variable, rightVar.Position, rightVarName, "Variable not declared");
            }
            else if (!leftVarExists && rightVarExists)
            {
               // The map stores the value returned by CopyReference on leftVar.
               this.varMap[leftVarName] = leftVar.CopyReference(this.varMap[rightVarName]);

               this.ResultDetail.AddWarning(ReferenceType.Variable, leftVar.Position, leftVarName, "Variable not declared");
            }
            else if (!leftVarExists && !rightVarExists)
            {
               this.varMap[leftVarName] = leftVar;
               this.varMap[rightVarName] = rightVar;

               this.ResultDetail.AddWarning(ReferenceType.Variable, leftVar.Position, leftVarName, "Variable not declared");
               this.ResultDetail.AddWarning(ReferenceType.Variable, rightVar.Position, rightVarName, "Variable not declared");
            }
         }
      }

      /// <summary>
      /// Only warns when the name is unknown. A dotted name with a known prefix is accepted, as in
      /// AddContextFromAssignment. After the name is added, later calls for the same name stay
      /// silent.
      /// </summary>
      internal void ValidateVariableWhenIsAssignedToXpath(VariableDefinition variable)
      {
         var variableName = variable.Name;

         if (!this.varMap.ContainsKey(variableName))
         {
            if (variableName.Contains("."))
            {
               var partialLeftVarName = variableName.Substring(0, variableName.IndexOf('.'));
               if (this.varMap.ContainsKey(partialLeftVarName))
               {
                  return;
               }
            }

            this.varMap[variableName] = variable;
            this.ResultDetail.AddWarning(ReferenceType.Variable, variable.Position, variableName, "Variable not declared");
         }
      }

      /// <summary>
      /// An existing entry gets the expression's reference (null when exp is null) and the Type of
      /// varDef. An unknown name is added with that reference and flagged as undeclared.
      /// </summary>
      internal void AddContextFromExpression(VariableDefinition varDef, Expression exp)
      {
         if (this.varMap.ContainsKey(varDef.Name))
         {
            this.varMap[varDef.Name].Reference = exp?.Reference;
            this.varMap[varDef.Name].Type = varDef.Type;
         }
         else
         {
            varDef.Reference = exp?.Reference;
            this.varMap[varDef.Name] = varDef;

            // for ($idx = 0; $idx < 2; $idx++)   , we also add the variable $idx to the map.
            this.ResultDetail.AddWarning(ReferenceType.Variable, varDef.Position, varDef.Name, "Variable not declared");
         }
      }

      /// <summary>
      /// Reports a grammar warning, using the node's text as the label and the position of its
      /// first token.
      /// </summary>
      internal void AddWarning(JSNode node, string message)
      {
         this.ResultDetail.AddWarning(ReferenceType.Grammar, this.GetPosition(node), node.ToString(), message);
      }

      /// <summary>
      /// A node without a token takes its position from its first child, searched recursively until
      /// a node with a token is found.
      /// </summary>
      private GOLD.Position GetPosition(JSNode node)
      {
         if (node.Token == null)
         {
            var child = node.ChildNodes[0];
            return child == null ? null : this.GetPosition(child);
         }

         return node.Token.Position();
      }

      /// <summary>
      /// Unlike the overload above, this one neither warns about an unknown name nor changes the
      /// Type of an existing entry.
      /// </summary>
      internal void AddContextFromExpression(string varName, Expression exp)
      {
         if (this.varMap.ContainsKey(varName))
         {
            this.varMap[varName].Reference = exp?.Reference;
         }
         else
         {
            this.varMap[varName] = new VariableDefinition(varName) { Reference = exp?.Reference };
         }
      }

      /// <summary>
      /// Text dump with one line per variable, formatted "definition = [reference]", then one line
      /// per function, each ending in CRLF. The order follows dictionary enumeration.
      /// </summary>
      internal string GetAllContexts()
      {
         var contexts = string.Empty;
         foreach (var varName in this.varMap.Keys)
         {
            contexts += string.Format("{0} = [{1}]\r\n", this.varMap[varName].ToString(), this.varMap[varName].Reference);
         }

         foreach (var funcName in this.functionMap.Keys)
         {
            contexts += this.functionMap[funcName].ToString() + "\r\n";
         }

         return contexts;
      }

      /// <summary>
      /// Wraps an entity in a context with the base Scope and Workflow. The entity may be null;
      /// SolveXpath and SolveAdditiveXpath return nothing for such a context.
      /// </summary>
      private RuleContext GetRuleContext(Guid? contextEntity)
      {
         return new RuleContext() { Entity = contextEntity, Scope = this.BaseContext.Scope, Workflow = this.BaseContext.Workflow };
      }

      /// <summary>
      /// A known variable gives its reference as the entity. Otherwise the text from the last '['
      /// onward is cut off and the rest is tried again. For example, "list[cond]" falls back to
      /// "list", and "a[x][y]" falls back to "a[x]" and then to "a". If nothing matches, the result
      /// is null.
      /// </summary>
      private RuleContext GetRuleContext(string varName)
      {
         RuleContext ruleContext = null;
         if (this.varMap.ContainsKey(varName))
         {
            ruleContext = this.GetRuleContext(this.varMap[varName].Reference);
         }
         else
         {
            int openBracketIndex = varName.LastIndexOf('[');
            if (openBracketIndex != -1)
            {
               // OData query
               ruleContext = this.GetRuleContext(varName.Substring(0, openBracketIndex));
            }
         }

         return ruleContext;
      }

      /// <summary>
      /// Picks the entity for a known parameter in this order. A ContextPosition of -1001 uses the
      /// "Me" variable. Otherwise, the reference of the argument at ContextPosition is used.
      /// Failing that, a Variable-style call uses its variable and a CallChain call uses the parent
      /// call's reference. In any other case the result is null.
      /// </summary>
      private RuleContext GetRuleContext(MethodCallExpression callExp, KnownParameter param)
      {
         Guid? contextEntity = null;
         if (param.ContextPosition != null)
         {
            if (param.ContextPosition == -1001)
            {
               return this.GetRuleContext("Me");
            }
            else
            {
               contextEntity = callExp.Arguments[(int)param.ContextPosition].Reference;
            }
         }

         RuleContext ruleContext = null;
         if (contextEntity.HasValue)
         {
            ruleContext = this.GetRuleContext(contextEntity);
         }
         else if (callExp.Style == MethodCallStyle.Variable)
         {
            ruleContext = this.GetRuleContext(callExp.VarName);
         }
         else if (callExp.Style == MethodCallStyle.CallChain)
         {
            ruleContext = this.GetRuleContext(callExp.ParentCall.Reference);
         }

         return ruleContext;
      }

      /// <summary>
      /// The checks run in a fixed order, and each branch stops the method. A misspelling warning
      /// always comes first. Chain and static calls go to ValidateSecondLevelFunctions. Dotted or
      /// known-class names only get the invalid-expression and String.Format checks. Known
      /// variables are checked against their type. Unassigned variables and names ending in "]" or
      /// ")" are skipped. Only what remains is treated as a library family and rule.
      /// </summary>
      internal void SolveLibraryRuleInvocation(MethodCallExpression callExp)
      {
         this.VerifyMispelledKnownMethod(callExp);

         if (callExp.Style == MethodCallStyle.CallChain || callExp.Style == MethodCallStyle.StaticCall)
         {
            this.ValidateSecondLevelFunctions(callExp);
            return;
         }

         var libFamilyName = callExp.VarName;
         if (libFamilyName != null && (libFamilyName.Contains(".") || KnownMethodsTable.MatchKnownClass(libFamilyName)))
         {
            this.VerifyInvalidExpression(callExp);
            return;
         }

         if (libFamilyName != null && this.varMap.ContainsKey(libFamilyName))
         {
            this.ValidateVariableInvocation(callExp);
            return;
         }

         if (this.unassignedVarMap.ContainsKey(libFamilyName))
         {
            return;
         }

         if (libFamilyName.EndsWith("]"))
         {
            //Do not log nor verifiy anything, this list may contain an OData query.
            return;
         }

         if (libFamilyName.EndsWith(")"))
         {
            //Do not verify anything otherwise we will log parameter types as library-family
            return;
         }

         var libRuleName = callExp.MethodName;
         SolverResponse response = this.rc.SolveLibraryRule(libFamilyName, libRuleName);
         if (response.Sucess)
         {
            // The family entry is recorded only when the cache also returns a family context; the
            // rule entry is recorded on every success.
            if (response.Context != null)
            {
               var varNameToken = callExp.VarNode.GetFirstValidToken();
               this.ResultDetail.AddSucess(ReferenceType.LibraryFamily, varNameToken.Position(), libFamilyName, (Guid)response.Context);
            }

            this.ResultDetail.AddSucess(ReferenceType.LibraryRule, callExp.MethodNode.Token.Position(), libRuleName, response.Reference);
         }
         else
         {
            // When the rule cannot be resolved, the call is checked as a component library method
            // instead, which can still produce info or a warning.
            this.ValidateComponentLibrary(callExp);
         }
      }

      /// <summary>
      /// Returns typeName when the name is a user function, a "name(argCount)" signature or a valid
      /// component library. It returns null for known constructors, unknown libraries and failed
      /// validations. For known constructors, each XPath parameter whose argument is a string or
      /// number literal is solved against Me's context.
      /// </summary>
      internal string SolveTypeConstructor(string typeName, List<Expression> arguments, GOLD.Position position)
      {
         // verify known types
         KnownConstructor constructor = KnownMethodsTable.MatchConstructor(typeName, arguments.Count);
         if (constructor != null)
         {
            foreach (var param in constructor.Parameters)
            {
               var argument = this.GetAsValidArgument(arguments[param.Position]);
               if (argument != null)
               {
                  switch (param.Type)
                  {
                     case KnownParameterType.XPath:
                        var ruleContext = this.GetRuleContext("Me");
                        this.SolveXpath(argument.Token, ruleContext, argument.Text, argument.Length);
                        break;
                  }
               }
            }

            return null;
         }

         // verify that the constructor is an user defined function or constructor
         if (this.functionMap.ContainsKey(typeName))
         {
            return typeName;
         }

         // For example, "Foo" with two arguments matches a stored "Foo(2)".
         if (this.functionMap.ContainsKey(string.Format("{0}({1})", typeName, arguments.Count)))
         {
            return typeName; //Constructor method signature
         }

         // verify that the constructor is a call to a service library
         ValidatorResponse response = this.rc.ValidateComponentLibrary(typeName, null, arguments.Count);
         // A null response means the cache does not recognise the type, and nothing is recorded.
         if (response == null)
         {
            // this is an unknown library invocation
            return null;
         }

         if (response.Success)
         {
            // OmitResponse still counts as recognised but suppresses the info entry.
            if (response.OmitResponse)
            {
               return typeName;
            }

            // On success, the response's ErrorMessage text becomes the info message.
            this.ResultDetail.AddInfo(ReferenceType.Library, position, typeName, response.ErrorMessage);
         }
         else
         {
            this.ResultDetail.AddWarning(ReferenceType.Library, position, typeName, response.ErrorMessage);
         }

         return response.Success ? typeName : null;
      }

      /// <summary>
      /// The caller ensures VarName is in the map. A variable without a Type is skipped; otherwise
      /// its Type is used as the library name for the method and argument-count check.
      /// </summary>
      internal void ValidateVariableInvocation(MethodCallExpression callExp)
      {
         var variableName = callExp.VarName;
         var variableType = this.varMap[variableName].Type;
         if (variableType == null)
         {
            return;
         }

         var methodName = callExp.MethodName;
         var argumentCount = callExp.Arguments.Count;
         var response = this.rc.ValidateComponentLibrary(variableType, methodName, argumentCount);
         if (response == null)
         {
            return;
         }

         if (response.Success)
         {
            if (response.OmitResponse)
            {
               return;
            }

            this.ResultDetail.AddInfo(ReferenceType.Library, callExp.MethodNode.GetFirstValidToken().Position(), methodName, response.ErrorMessage);
         }
         else
         {
            this.ResultDetail.AddWarning(ReferenceType.Library, callExp.MethodNode.GetFirstValidToken().Position(), methodName, response.ErrorMessage);
         }
      }

      /// <summary>
      /// Fallback after SolveLibraryRule fails. A null response is reported at the method token as
      /// a method not found with that number of parameters. An explicit success or failure is
      /// reported at the variable token.
      /// </summary>
      private void ValidateComponentLibrary(MethodCallExpression callExp)
      {
         var libFamilyName = callExp.VarName;
         var libRuleName = callExp.MethodName;
         var argumentCount = callExp.Arguments.Count;

         ValidatorResponse response = this.rc.ValidateComponentLibrary(libFamilyName, libRuleName, argumentCount);

         if (response == null)
         {
            this.ResultDetail.AddWarning(ReferenceType.LibraryRule, callExp.MethodNode.Token.Position(), libRuleName, string.Format("The method '{0}' with {1} parameters was not found.", libRuleName, argumentCount));
            return;
         }

         if (response.Success)
         {
            if (response.OmitResponse)
            {
               return;
            }

            this.ResultDetail.AddInfo(ReferenceType.Library, callExp.VarNode.GetFirstValidToken().Position(), libFamilyName, response.ErrorMessage);
         }
         else
         {
            this.ResultDetail.AddWarning(ReferenceType.Library, callExp.VarNode.GetFirstValidToken().Position(), libFamilyName, response.ErrorMessage);
         }
      }

      /// <summary>
      /// With a parent call, the check moves to ValidateWithParentCallExpression. Without one,
      /// known static methods and "name(argCount)" user functions pass. Anything else is validated
      /// against the variable's Type (null when there is no variable) and warned about if it does
      /// not resolve.
      /// </summary>
      private void ValidateSecondLevelFunctions(MethodCallExpression callExp)
      {
         if (callExp.ParentCall != null)
         {
            this.ValidateWithParentCallExpression(callExp);
         }
         else
         {
            if (!KnownMethodsTable.MatchKnownStaticMethod(callExp.MethodName) && !(this.functionMap.ContainsKey(string.Format("{0}({1})", callExp.MethodName, callExp.Arguments?.Count))))
            {
               string varType = (callExp.VarName != null) ? this.varMap[callExp.VarName].Type : null;

               var response = this.rc.ValidateComponentLibrary(varType, callExp.MethodName, callExp.Arguments.Count);

               if (response == null || !response.Success)
               {
                  this.AddWarningMethodCallExpression(callExp);
               }
            }
         }
      }

      /// <summary>
      /// First resolves the parent call against the Type of its variable. Reflection-style method
      /// info passes the call if it exists on either the parent's return type or its declaring
      /// type. Component-library info checks the return type only. A successful parent without
      /// either info produces nothing.
      /// </summary>
      private void ValidateWithParentCallExpression(MethodCallExpression callExp)
      {
         var responseWithParentCall = this.rc.ValidateComponentLibrary(this.GetMethodType(callExp.ParentCall.VarName), callExp.ParentCall.MethodName, callExp.ParentCall.Arguments.Count);

         if (responseWithParentCall != null && responseWithParentCall.Success)
         {
            if (responseWithParentCall.ValidatedMethodInfo != null)
            {
               var response = this.rc.ValidateComponentLibrary(responseWithParentCall.ValidatedMethodInfo.ReturnType.Name, callExp.MethodName, callExp.Arguments.Count);
               var response2 = this.rc.ValidateComponentLibrary(responseWithParentCall.ValidatedMethodInfo.DeclaringType.Name, callExp.MethodName, callExp.Arguments.Count);

               if ((response != null && response.Success) || (response2 != null && response2.Success))
               {
                  return;
               }
               else
               {
                  this.AddWarningMethodCallExpression(callExp);
               }
            }
            else if (responseWithParentCall.ValidatedMethodInfoComponentLibrary != null)
            {
               if (this.rc.ValidateComponentLibrary(responseWithParentCall.ValidatedMethodInfoComponentLibrary.ReturnType, callExp.MethodName, callExp.Arguments.Count)?.Success == true)
               {
                  return;
               }
               else
               {
                  this.AddWarningMethodCallExpression(callExp);
               }
            }
         }
         else
         {
            // When the parent call cannot be resolved, the warning goes to the parent call, and
            // only when its variable is known but has no Type. The current call is not flagged.
            if (callExp.ParentCall.VarName != null)
            {
               VariableDefinition varDefinition = null;
               this.varMap.TryGetValue(callExp.ParentCall.VarName, out varDefinition);
               if (varDefinition != null)
               {
                  if (varDefinition.Type == null)
                  {
                     this.AddWarningMethodCallExpression(callExp.ParentCall);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Returns null for a null name, an unknown name or an untyped variable.
      /// </summary>
      private string GetMethodType(string varName)
      {
         VariableDefinition varDefinition = null;
         if (varName != null)
         {
            this.varMap.TryGetValue(varName, out varDefinition);
         }

         if (varDefinition == null)
         {
            return null;
         }

         return varDefinition.Type;
      }

      private void AddWarningMethodCallExpression(MethodCallExpression callExp)
      {
         this.ResultDetail.AddWarning(ReferenceType.Library, callExp.MethodNode.Token.Position(), callExp.MethodName, string.Format("The method '{0}' with {1} parameters was not found.", callExp.MethodName, callExp.Arguments.Count));
      }

      /// <summary>
      /// The xpath keeps its current Reference when solving produces no replacement.
      /// </summary>
      internal void SolvePrirenorXpathExpression(PrirenorXPathExpression xpath, RuleContext context)
      {
         var replacement = this.SolveXpath(xpath.Token, context, xpath.Text, xpath.Length);
         if(replacement != null)
         {
            xpath.Reference = replacement.Reference;
         }
      }

      /// <summary>
      /// Only the first argument, when it is a string or number literal, is considered, and only
      /// for Attrib-typed arrays. The entity comes from the variable's context. For example,
      /// arr["NAME"], where arr references an entity, resolves NAME on that entity and gives the
      /// call the attrib's reference.
      /// </summary>
      internal void SolveKnownArrayCall(MethodCallExpression callExp)
      {
         var argument = this.GetAsValidArgument(callExp.Arguments[0]);
         if (argument == null)
         {
            return;
         }

         if (callExp.KnownArrayDefinition.ParameterType == KnownParameterType.Attrib)
         {
            var objectEntity = this.GetRuleContext(callExp.VarName);
            if (objectEntity == null)
            {
               return;
            }

            var context = objectEntity.Entity;
            if (context != null && context.HasValue)
            {
               var solverResponse = this.rc.SolveAttrib((Guid)context, argument.Text);
               var replacement = this.LoadReplacement(argument, solverResponse, ReferenceType.Attrib);
               if (replacement != null)
               {
                  callExp.Reference = replacement.Reference;
               }
            }
         }
      }

      /// <summary>
      /// The order of steps matters. First, a ResultReferenceParameter of -1000 gives the call the
      /// reference of its variable (null if unknown) or of its parent call; SolveAttrib reads that
      /// reference when its context position is -1000. Next, each literal argument is solved and
      /// takes the result's reference, which is null on failure. Last, any other
      /// ResultReferenceParameter copies the reference of that argument, so the call reflects what
      /// was just solved.
      /// </summary>
      internal void SolveKnownMethodInvocation(MethodCallExpression callExp)
      {
         Replacement replacement = null;

         var method = callExp.KnownMethodDefinition;
         var noVarResultReference = method.ResultReferenceParameter.HasValue;
         var methodCallToMe = noVarResultReference && -1000 == method.ResultReferenceParameter.Value;

         if (methodCallToMe && callExp.Style == MethodCallStyle.Variable)
         {
            callExp.Reference = this.varMap.ContainsKey(callExp.VarName) ? this.varMap[callExp.VarName].Reference : null;
         }
         else if (methodCallToMe && callExp.Style == MethodCallStyle.CallChain)
         {
            callExp.Reference = callExp.ParentCall.Reference;
         }

         foreach (var param in method.Parameters)
         {
            ArgumentExpression argument = callExp.Arguments[param.Position] as ArgumentExpression;

            // Variable, List and MethodCall arguments are skipped because their text is not a
            // literal name or path that can be looked up.
            if (argument != null && argument.Type != ArgumentType.Variable
               && argument.Type != ArgumentType.List && argument.Type != ArgumentType.MethodCall)
            {
               switch (param.Type)
               {
                  case KnownParameterType.Entity:
                     replacement = this.SolveEntity(argument);
                     break;
                  case KnownParameterType.Attrib:
                     replacement = this.SolveAttrib(callExp, argument, (int)param.ContextPosition);
                     break;
                  case KnownParameterType.XPath:
                     replacement = this.SolveStringXpath(callExp, argument, this.GetRuleContext(callExp, param), callExp.WorksWithParent);
                     break;
                  case KnownParameterType.Process:
                     replacement = this.SolveProcess(argument);
                     break;
                  case KnownParameterType.Task:
                     replacement = this.SolveTask(argument);
                     break;
                  case KnownParameterType.Sequence:
                     replacement = this.SolveSequence(argument);
                     break;
                  case KnownParameterType.Vocabulary:
                     replacement = this.SolveVocabulary(callExp.Arguments[(int)param.ContextPosition], argument);
                     break;
               }

               argument.Reference = replacement?.Reference;
            }
         }

         if (!methodCallToMe && noVarResultReference)
         {
            callExp.Reference = callExp.Arguments[(int)method.ResultReferenceParameter]?.Reference;
         }
      }

      /// <summary>
      /// Only string and number literals pass; any other expression gives null.
      /// </summary>
      private ArgumentExpression GetAsValidArgument(Expression exp)
      {
         ArgumentExpression argument = exp as ArgumentExpression;
         if (argument != null && (argument.Type == ArgumentType.String || argument.Type == ArgumentType.Number))
         {
            return argument;
         }

         return null;
      }

      /// <summary>
      /// A null context means the call's variable gave no entity, so a "Variable not declared"
      /// warning is placed at that variable. Additive arguments use AdditiveText, and all others
      /// use the plain text.
      /// </summary>
      private Replacement SolveStringXpath(MethodCallExpression callExp, ArgumentExpression arg, RuleContext context, bool worksWithParentEntity)
      {
         Replacement replacement = null;
         if (context == null)
         {
            this.ResultDetail.AddWarning(ReferenceType.Variable, callExp.VarNode.GetFirstValidToken().Position(), callExp.VarName, "Variable not declared");
         }
         else if (arg.Type == ArgumentType.Additive)
         {
            replacement = this.SolveAdditiveXpath(arg, context, worksWithParentEntity);
         }
         else
         {
            replacement = this.SolveXpath(arg.Token, context, arg.Text, arg.Length, worksWithParentEntity);
         }

         return replacement;
      }

      /// <summary>
      /// Runs only when the cache enables additive xpaths and the context has an entity. Results go
      /// through AddAdditiveXPath rather than AddSucess, and Length is the AdditiveText length, not
      /// the argument's Length.
      /// </summary>
      private Replacement SolveAdditiveXpath(ArgumentExpression arg, RuleContext context, bool worksWithParentEntity)
      {
         Replacement replacement = null;
         if (!this.rc.SolveAddiviteXPath() || !context.Entity.HasValue)
         {
            return replacement;
         }

         Token token = arg.Token;
         var xpath = arg.AdditiveText;
         SolverResponse result = this.rc.SolveXPath(context, xpath, worksWithParentEntity);
         if (result.Sucess)
         {
            if (result.OmitResponse)
            {
               return replacement;
            }

            // The replacement column is one past the token's column; for example, a token at
            // column 10 gives Column 11.
            int replacementColumn = token.Position().Column + 1;
            int replacementLine = token.Position().Line;
            replacement = new Replacement()
            {
               Type = "xpath",
               Context = (Guid)result.Context,
               Reference = result.Reference,
               Line = replacementLine,
               Column = replacementColumn,
               OriginalCode = xpath,
               Length = xpath.Length,
               RuleContextType = result.ContextType
            };
            this.ResultDetail.AddAdditiveXPath(replacement);
         }
         else
         {
            // Failed xpaths whose additive text starts with "1=1" produce no warning.
            if (!arg.AdditiveText.StartsWith("1=1"))
            {
               this.ResultDetail.AddWarning(ReferenceType.AdditiveXPath, token.Position(), arg.Text, result.ErrorMessage);
            }
         }

         return replacement;
      }

      /// <summary>
      /// Returns null when the context has no entity, when the xpath is "id" in any case, when
      /// OmitResponse is set, or on failure, which also records a warning. On success, the
      /// replacement uses the caller's length and is recorded as an XPath success.
      /// </summary>
      private Replacement SolveXpath(Token token, RuleContext context, string xpath, int length, bool worksWithParentEntity = false)
      {
         if (!context.Entity.HasValue)
         {
            return null;
         }

         // Avoid false positives, this is used in places where "Id" is an attribute and the context passed is erroneous.
      if (xpath.Equals("id", StringComparison.InvariantCultureIgnoreCase))
         {
            return null;
         }

         Replacement replacement = null;
         SolverResponse result = this.rc.SolveXPath(context, xpath, worksWithParentEntity);
         if (result.Sucess)
         {
            if (result.OmitResponse)
            {
               return null;
            }

            int replacementColumn = token.Position().Column + 1;
            int replacementLine = token.Position().Line;
            replacement = new Replacement()
            {
               Type = "xpath",
               Context = (Guid)result.Context,
               Reference = result.Reference,
               Line = replacementLine,
               Column = replacementColumn,
               OriginalCode = xpath,
               Length = length,
               RuleContextType = result.ContextType
            };
            this.ResultDetail.AddSucess(ReferenceType.XPath, replacement);
         }
         else
         {
            this.ResultDetail.AddWarning(ReferenceType.XPath, token.Position(), xpath, result.ErrorMessage);
         }

         return replacement;
      }

      /// <summary>
      /// A number argument is looked up as a legacy numeric id and flagged as such in the result
      /// detail; a string argument is looked up by name.
      /// </summary>
      private Replacement SolveEntity(ArgumentExpression ent)
      {
         var isLegacyId = ent.Type == ArgumentType.Number;
         var result = isLegacyId ? this.rc.SolveEntity(ent.Number) : this.rc.SolveEntity(ent.Text);

         return this.LoadReplacement(ent, result, ReferenceType.Entity, isLegacyId);
      }

      private Replacement SolveProcess(ArgumentExpression process)
      {
         var isLegacyId = process.Type == ArgumentType.Number;
         var result = isLegacyId ? this.rc.SolveProcess(process.Number) : this.rc.SolveProcess(process.Text);

         return this.LoadReplacement(process, result, ReferenceType.Process, isLegacyId);
      }

      private Replacement SolveTask(ArgumentExpression task)
      {
         var isLegacyId = task.Type == ArgumentType.Number;
         // Numeric task ids are passed as long. Task names are resolved only within the base
         // context's Workflow.
         var result = isLegacyId ? this.rc.SolveTask((long)task.Number) : this.rc.SolveTask(this.BaseContext.Workflow, task.Text);

         return this.LoadReplacement(task, result, ReferenceType.Task, isLegacyId);
      }

      /// <summary>
      /// Sequences are always resolved by text and never flagged as legacy ids.
      /// </summary>
      private Replacement SolveSequence(ArgumentExpression sequence)
      {
         var result = this.rc.SolveSequence(sequence.Text);

         return this.LoadReplacement(sequence, result, ReferenceType.Sequence, false);
      }

      /// <summary>
      /// A context position of -1000 uses the reference already set on the call and needs non-empty
      /// attrib text. Otherwise the context argument must be a string or number literal. A dotted
      /// attrib on a context argument that has a reference is solved as an xpath on that entity. An
      /// undotted attrib is resolved from the numbers and texts of both arguments, and counts as
      /// legacy when either number is above zero. Every other combination returns null.
      /// </summary>
      private Replacement SolveAttrib(MethodCallExpression callExp, ArgumentExpression attrib, int contextPosition)
      {
         Replacement replacement = null;

         bool hasValidAttrib = !string.IsNullOrEmpty(attrib.Text);
         bool hasThisContext = -1000 == contextPosition;

         if (hasThisContext && callExp.Reference.HasValue && hasValidAttrib)
         {
            var result = this.rc.SolveAttrib((Guid)callExp.Reference, attrib.Text);
            if (result.OmitResponse)
            {
               return null;
            }

            replacement = this.LoadReplacement(attrib, result, ReferenceType.Attrib);
         }
         else if (!hasThisContext)
         {
            var argExp = callExp.Arguments[contextPosition];

            var contextArg = this.GetAsValidArgument(argExp);
            if (contextArg == null)
            {
               return null;
            }

            bool isFullAttrib = hasValidAttrib && attrib.Text.Contains(".");

            // Solve a relational attrib, for instance X_EMPLEADO.PRIMERAPELLIDO
            if (isFullAttrib && argExp.Reference.HasValue)
            {
               var context = this.GetRuleContext(argExp.Reference);
               replacement = this.SolveStringXpath(callExp, attrib, context, callExp.KnownMethodDefinition.WorksWithParentEntity);
            }

            // Solve a falcon entity attrib
            if (!isFullAttrib)
            {
               var result = this.rc.SolveAttrib(contextArg.Number, contextArg.Text, attrib.Number, attrib.Text);
               if (result.OmitResponse)
               {
                  return null;
               }

               bool isLegacyId = (contextArg.Number > 0) || (attrib.Number > 0);
               replacement = this.LoadReplacement(attrib, result, ReferenceType.Attrib, isLegacyId);
            }
         }

         return replacement;
      }

      /// <summary>
      /// A null literal as the context argument means "Me". Otherwise the argument's text is used
      /// as a variable name, looked up in the map or by cutting off brackets; the resulting context
      /// may be null.
      /// </summary>
      private Replacement SolveVocabulary(Expression vocContext, ArgumentExpression vocabulary)
      {
         string contextName = vocContext.Node.NodeType == "Null Literal" ? "Me" : vocContext.Node.ToString();
         RuleContext ruleContext = this.GetRuleContext(contextName);
         SolverResponse result = this.rc.SolveVocabulary(ruleContext, vocabulary.Text);

         return this.LoadReplacement(vocabulary, result, ReferenceType.Vocabulary);
      }

      /// <summary>
      /// The label is the token's raw Data text. Success returns the replacement built by
      /// AddSucess; failure records a warning and returns null.
      /// </summary>
      private Replacement LoadReplacement(ArgumentExpression arg, SolverResponse result, ReferenceType detailType, bool isLegacyId = false)
      {
         Replacement replacement = null;
         Token token = arg.Token;
         string val = token.Data.ToString();
         if (result.Sucess)
         {
            replacement = this.ResultDetail.AddSucess(detailType, token.Position(), val, result.Reference, isLegacyId);
         }
         else
         {
            this.ResultDetail.AddWarning(detailType, token.Position(), val, result.ErrorMessage, isLegacyId);
         }

         return replacement;
      }

      /// <summary>
      /// Applies only to String.Format or System.String.Format, matched without regard to case. No
      /// arguments gives a warning. Otherwise it warns when there are more than four arguments and
      /// the first is not the CurrentCulture expression, or when the second argument is a
      /// non-string argument expression. For example, String.Format("{0}{1}{2}{3}", a, b, c, d) has
      /// five arguments without a culture and is flagged.
      /// </summary>
      private void VerifyStringFormat(MethodCallExpression callExpression)
      {
         if (this.IsStringFunction(callExpression.VarName.ToLower()) && callExpression.MethodName.ToLower() == "format")
         {
            int argumentsCount = callExpression.Arguments.Count;
            if (argumentsCount > 0)
            {
               var culture = "System.Globalization.CultureInfo.CurrentCulture";
               bool hasCulture = callExpression.Arguments[0].Node.ToString() == culture;
               ArgumentExpression param = argumentsCount > 1 ? callExpression.Arguments[1] as ArgumentExpression : null;

               if ((!hasCulture && argumentsCount > 4) || (param != null && param.Type != ArgumentType.String))
               {
                  this.ResultDetail.AddWarning(ReferenceType.Function, callExpression.MethodNode.GetFirstValidToken().Position(), callExpression.MethodName, "Add the 'CurrentCulture' as follows: String.Format(System.Globalization.CultureInfo.CurrentCulture, format, arg0, arg1, arg2...); where arguments 'format' must be a string within quotes. You cannot use string type variables.");
               }
            }
            else
            {
               this.ResultDetail.AddWarning(ReferenceType.Function, callExpression.MethodNode.GetFirstValidToken().Position(), callExpression.MethodName, "No overload for Method 'Format' takes 0 arguments");
            }
         }
      }

      /// <summary>
      /// The caller lowercases the name before this comparison.
      /// </summary>
      private bool IsStringFunction(string varName)
      {
         return varName.Equals("string") || varName.Equals("system.string");
      }

      /// <summary>
      /// Joins the names with a dot, so VarName "Me.Scope" and MethodName "Commit" give
      /// "Me.Scope.Commit", which matches InvalidExpressions.
      /// </summary>
      private void VerifyInvalidExpression(MethodCallExpression callExpression)
      {
         string[] nameArray = { callExpression.VarName, callExpression.MethodName };
         var expression = string.Join(".", nameArray);

         this.VerifyStringFormat(callExpression);

         if (InvalidExpressions.Any(invalidExpression => invalidExpression.Equals(expression, StringComparison.InvariantCultureIgnoreCase)))
         {
            this.ResultDetail.AddWarning(ReferenceType.Library, callExpression.MethodNode.Token.Position(), callExpression.MethodName, "The use of expression " + expression + " can generate errors in execution");
         }
      }

      /// <summary>
      /// A call that carries a misspelled-method definition is warned about, and the warning gives
      /// the correctly spelled method name.
      /// </summary>
      private void VerifyMispelledKnownMethod(MethodCallExpression callExpression)
      {
         if (callExpression.MispelledKnownMethodDefinition != null)
         {
            this.ResultDetail.AddWarning(ReferenceType.Library, callExpression.MethodNode.Token.Position(), callExpression.MethodName, "The method '" + callExpression.MethodName + "' is misspelled, the correct way to write it is '" + callExpression.MispelledKnownMethodDefinition.MethodName + "'");
         }
      }
   }
}
