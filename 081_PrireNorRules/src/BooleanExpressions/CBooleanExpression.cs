using System;
using System.Linq;
using System.Collections.Generic;
using PrireNor.Log;
using PrireNor.EntityManager;
using PrireNor.Util;
using PrireNor.PAL;
using Prirenor.DataServices.Rules.Policies;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.BusinessEntities.Rules.Policies;
using System.Diagnostics;
using PrireNor.Log.Extended;
using PrireNor.ComponentLibrary;
using Prirenor.DA;
using Prirenor.MD.Services;
using System.Collections;
using PrireNor.Defs;
using PrireNor.Rules.DynamicTracer;

namespace PrireNor.Rules.BooleanExpressions
{
    /// <summary>
    /// Rule that evaluates a stored true/false precondition against case data. It can optionally be
    /// bound to an XPath context that sets the root of its vocabulary.
    /// </summary>
    public class CBooleanExpression : IRule
    {
        /// <summary>
        /// Value object
        /// </summary>
        protected readonly BooleanExpressionVO valueObject;

        /// <summary>
        /// xpath context
        /// </summary>
        protected string xPathContext = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="valueObject"></param>
        public CBooleanExpression(BooleanExpressionVO valueObject)
            : base()
        {
            this.valueObject = valueObject;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CBooleanExpression() : base() {}

        public BooleanExpressionVO ValueObject {
            get { return this.valueObject; }
        }

        /// <summary>
        /// xpath context
        /// </summary>
        public string XPathContext
        {
            get {
                return xPathContext;
            }

            set
            {
                xPathContext = value;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public virtual int Id
        {
            get
            {
                return valueObject.Id;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public virtual string Name
        {
            get
            {
                return valueObject.Name;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>

        public virtual string DisplayName
        {
            get
            {
                return valueObject.DisplayName;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public virtual string Description
        {
            get
            {
                return valueObject.Description;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public virtual string RuleFamily
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public virtual string RuleContent
        {
            get
            {
                return valueObject.XmlCode;
            }
        }

        /// <summary>
        /// Retrieve the id of a context entity in a boolean expresion description
        /// </summary>
        public int IdContextEntity
        {
            get
            {
                // Throws InvalidOperationException when the value object has no context entity,
                // because .Value is read on a null Guid?.
                return CEntityManager.GetEntityIdFromGuid(valueObject.IdContextEntity.Value);
            }
        }

        /// <summary>
        /// Retrieve the id of a context workflow in a boolean expresion description
        /// </summary>

        public int IdContextWorkflow
        {
            get
            {
                // Converts the workflow Guid into the numeric workflow id. It throws when no
                // context workflow is set.
                return Prirenor.MD.Services.Util.GetObjectCompatibilityID(Vision.DA.CConfiguration.DefaultConfiguration, "WORKFLOW",
                    "idWorkflow", "guidWorkflow", valueObject.IdContextWorkflow.Value);
            }
        }

        /// <summary>
        /// Returns the RuleGuid of the rule
        /// </summary>
        public Guid? RuleGuid
        {
            get
            {
                return valueObject.Guid;
            }
        }

        public Dictionary<string, VocabularyData> UsedVocabulary
        {
            get
            {
                // Returns a clone so that callers cannot change the vocabulary held by the value
                // object.
                return valueObject.UsedVocabulary.CloneVocabulary();
            }
        }
        
        public object processRule(object[] parameters, object credential = null)
        {
            return evalRule(parameters);
        }
        /// <summary>
        /// Evaluate the result of the boolean expression
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool evalRule(object[] parameters) {
	        // The scope is taken from the parameters before evaluation. If no parameter provides
	        // one, evaluation continues with a null scope.
	        IXPathable xpathContext = findScope(parameters);
            return evalRule(xpathContext, parameters);
        }

        /// <summary>
        /// Evaluates using a fresh logger, and the log is always written in the finally block,
        /// whether evaluation succeeds or fails.
        /// </summary>
        public bool evalRule(IXPathable xpathableContext, object[] parameters)
        {
            var logger = new PolicyLogger(valueObject.Name, 0);
            bool success = true;
            logger.start();
            logger.addEvent(string.Format("[Evaluating Boolean Expression {0} - {1}]", valueObject.Id, valueObject.DisplayName));
            logger.addIndentation();

            try
            {
                // Works on a cloned vocabulary because the context-binding loop below changes each
                // entry.
                Dictionary<String, VocabularyData> usedVocabulary = this.valueObject.Code.UsedVocabulary.CloneVocabulary();
                Hashtable currentValues = new Hashtable();
                VocabularyContext currentVContext = null;

                // A non-empty XPath context replaces the value object's vocabulary contexts with
                // one virtual context. That change stays on the shared value object after this
                // call returns.
                if (xPathContext != null && xPathContext.Length > 0)
                {
                    valueObject.VocabularyContexts = new List<VocabularyContext>();

                    // Needs IdContextEntity to be set whenever an XPath context is given.
                    // Otherwise .Value throws and the error is wrapped below.
                    var idEntity = CEntityManager.GetEntityIdFromGuid(valueObject.IdContextEntity.Value);
                    currentVContext = new VirtualVocabularyContext(this.xPathContext, idEntity, null);
                    this.valueObject.VocabularyContexts.Add(currentVContext);
                    foreach (VocabularyData vc in usedVocabulary.Values)
                    {
                        vc.VocabularyContext = currentVContext;
                    }
                }

                //find workitem API
                object api = null;
                // The first non-null parameter that implements an interface named ICAPIWorkItem
                // becomes the API. The interface is matched by name only, so no type reference to
                // it is needed. If none matches, the API stays null.
                for (var i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i] != null)
                    {
                        var anyInterface = parameters[i].GetType().GetInterfaces().Any(t => t.Name == "ICAPIWorkItem");
                        if (anyInterface)
                        {
                            api = parameters[i];
                            break;
                        }
                    }
                }

                CVocabulary vocabulary = new CVocabulary(api, xpathableContext, usedVocabulary, currentValues);

                if (currentVContext != null)
                {
                    ArrayList resolvedInstances = vocabulary.evalContext(currentVContext);
                    //Don't set the context if we are in a virtual vocabulary context evaluation, just do nothing.
                    if (currentVContext is VirtualVocabularyContext)
                    {
                        // A virtual context that resolves to no instances is left unset and
                        // evaluation continues. A normal context that resolves to nothing makes
                        // the expression false.
                        if (resolvedInstances.Count > 0)
                        {
                            // If several instances resolve, only the first one becomes the
                            // context.
                            vocabulary.setContext(currentVContext, resolvedInstances[0]);
                        }
                    }
                    else //For normal vocabularycontext, an empty effective root path is absolutely unacceptable
                    {
                        if (resolvedInstances.Count == 0)
                        {
                            return false;
                        }

                        vocabulary.setContext(currentVContext, resolvedInstances[0]);
                    }
                }

                var preconditionCode = new CPreconditionCode(this.valueObject.Code);
                return preconditionCode.evalCondition(vocabulary, logger);
            }
            catch (Exception ex)
            {
                success = false;
                logger.resetIndentation();
                logger.addEvent(string.Format(
                    "[ERROR Evaluating Boolean Expression {0} - {1} --> {2}]",
						   valueObject.Id, valueObject.DisplayName, ex.Message));
                logger.addEvent(ex.StackTrace);                
                
                // The related rule is this expression: catalog expressions carry no numeric Id, and
                // a lookup by Id 0 would name the built-in "False" rule.
                IRule relatedRule = this;
                throw new Rules.ExceptionManagement.RuleException(BaseApplicationException.ENumberError.E_EVAL_RULE_ERROR,
                    string.Format("[ERROR Evaluating Boolean Expression {0} - {1} --> {2}]", valueObject.Id, valueObject.DisplayName, ex.Message),
                    ex, relatedRule.Name);
            }
            finally
            {
                logger.removeIndentation();
                logger.end();
                // success stays true on the early false return. It is set to false only when an
                // exception reaches the catch.
                logger.createFileLog(success);
            }
        }

        /// <summary>
        /// Method used to find the IXPathable instance parameter to be used as the scope
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static IScopeable findScope(Object[] parameters)
        {
            IScopeable xpathContext = null;
            foreach (object parameter in parameters)
            {
                if (parameter is IScopeable)
                {
                    xpathContext = (IScopeable) parameter;
                }
                else if (parameter != null)
                {
                    var anyInterface = parameter.GetType().GetInterfaces().Any(t => t.Name == "ICAPIWorkItem");
                    if (anyInterface)
                    {
                        // Throws if the workitem has no public Scope property, or if its value is
                        // not an IScopeable.
                        xpathContext = (IScopeable)parameter.GetType().GetProperty("Scope").GetValue(parameter, null);
                    }
                }
            }
            return xpathContext;
        }

        /// <summary>
        /// Method for implementing IDisposable interface
        /// </summary>
        public void Dispose()
        {
            // No managed code
        }

        /// <summary>
        /// Evaluate the result of the boolean expression
        /// </summary>
        /// <param name="vocabulary"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public virtual bool evalRule(CVocabulary vocabulary, PolicyLogger logger)
        {
            logger.addEvent(string.Format("[Evaluating Boolean Expression {0} - {1}]", valueObject.Id, valueObject.DisplayName));
            logger.addIndentation();

            try
            {
                var preconditionCode = new CPreconditionCode(this.valueObject.Code);
                return preconditionCode.evalCondition(vocabulary, logger);
            }
            catch (Exception ex)
            {
                logger.resetIndentation();
                logger.addEvent(string.Format(
                    "[ERROR Evaluating Boolean Expression {0} - {1} --> {2}]",
                    valueObject.Id, valueObject.DisplayName, ex.Message));
                logger.addEvent(ex.StackTrace);
                throw;
            }
            finally
            {
                logger.removeIndentation();
            }
        }

        /// <summary>
        /// Returns the value object's own dictionary, not a copy.
        /// </summary>
        public virtual IReadOnlyDictionary<string, IVocabularyData> getUsedVocabulary()
        {
            return valueObject.Code.UsedVocabulary;
        }
    }

    /// <summary>
    /// Class for a boolean expression returning true
    /// </summary>
    public class CTrueBooleanExpression : CBooleanExpression
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public CTrueBooleanExpression()
            : base(new TrueBooleanExpressionVO())
        {
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override int Id
        {
            get
            {
                // A fixed Id, which does not come from any stored value object.
                return 1000;
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override string Name
        {
            get
            {
                return "True";
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "True";
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override string Description
        {
            get
            {
                return "True";
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override string RuleFamily
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Retrieve a boolean expresion description
        /// </summary>
        public override string RuleContent
        {
            get
            {
                return "true";
            }
        }

        /// <summary>
        /// Evaluate the result of the boolean expression
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public object processRule(object[] parameters)
        {
            return evalRule(parameters);
        }

        /// <summary>
        /// Evaluate the result of the boolean expression
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool evalRule(object[] parameters)
        {
            return true;
        }

        /// <summary>
        /// Method for implementing IDisposable interface
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Evaluate the result of the boolean expression
        /// </summary>
        /// <param name="vocabulary"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public override bool evalRule(CVocabulary vocabulary, PolicyLogger logger)
        {
            logger.addEvent("[Evaluating a True Boolean Expression]");
            return true;
        }

        public override IReadOnlyDictionary<string, IVocabularyData> getUsedVocabulary()
        {
            // A new empty dictionary each call, so the expression reports no vocabulary
            // dependencies.
            return new Dictionary<string, IVocabularyData>();
        }
    }
}
