using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PrireNor.Authentication;
using PrireNor.Defs;
using BusEntities = Prirenor.BusinessEntities;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Defs.Validations;
using Prirenor.DataServices;
using PrireNor.PAL.Util;
using PrireNor.WFES;
using PrireNor.WFES.WFE.Validations;

namespace PrireNor.Defs.Validations
{
    /// <summary>
    /// Runs the server side validations of one task against a work item. The validations are loaded
    /// once, when the object is built.
    /// </summary>
    public class ActivityValidator
    {
        #region Fields

        #region idTask
        /// <summary>
        /// idTask
        /// </summary>
        private int _idTask;
        #endregion // idTask
        #region _baActivityValidations
        /// <summary>
        /// _baActivityValidations
        /// </summary>
        private List<ContainerValidation> _baActivityValidations = new List<ContainerValidation>();
        #endregion // _baActivityValidations

        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Main constructor, intialize the object activity validator
        /// <param name="idTask">Id Task</param>
        /// </summary>
        public ActivityValidator(int idTask)
        {
            // The id must be set before LoadValidations, which uses it in its query.
            this._idTask = idTask;
            this.LoadValidations();
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Loads the validations from database and convert to ContainerValidation
        /// </summary>
        private void LoadValidations()
        {
            // Validations not managed as properties are skipped and never run.
            System.Collections.Generic.List<BusEntities.Processes.BAActivityValidation> baActivityValidations = DataContext.Processes.GetBAActivityValidationByTask(this._idTask);
            
            foreach (BusEntities.Processes.BAActivityValidation baActivityValidation in baActivityValidations)
            {
                if (baActivityValidation.ManagedAsProperty)
                {
                    // Each stored XML must deserialize to a ContainerValidation; a bad entry makes
                    // the constructor throw.
                    ContainerValidation containerValidation = (ContainerValidation)SerializationUtil.DeserializeXML(typeof(ContainerValidation), baActivityValidation.ValidateXML);
                    this._baActivityValidations.Add(containerValidation);
                }
            }
        }

        /// <summary>
        /// Validate the activity, according to this._baActivityValidations 
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="wi">The work item</param>
        /// <exception cref="CValidationException">
        /// If there is an exception throws it to manage in upper layers
        /// </exception>
        public void ValidateActivity(CCredential credential, CWorkItem wi)
        {
            // All validations run and every message is collected, so the user sees all failures at
            // once, not just the first.
            List<string> validationErrors = new List<string>();
            foreach (ContainerValidation validation in this._baActivityValidations)
            {
                try
                {
                    // Validate this condition
                    this.ExecuteValidation(credential, wi, validation);
                }
                catch (CValidationException ex)
                {
                    // Only CValidationException is collected. Any other exception, such as a
                    // condition count other than one, stops the loop and goes to the caller.
                    validationErrors.Add(ex.Message);
                }
            }

            if (validationErrors.Count > 0)
            {
                // Thrown once with the full list, and only if at least one validation failed.
                throw new CValidationException(CValidationException.ENumberError.vlActivityValidation, validationErrors);
            }
        }

        /// <summary>
        /// Executes a validation
        /// </summary>
        /// <param name="credential">The authenticated users credential</param>
        /// <param name="wi">The work item</param>
        /// <param name="validation">The validation to execute</param>
        /// <exception cref="ApplicationException">
        /// If the validation does not hold exactly one condition
        /// </exception>
        /// <exception cref="CValidationException">
        /// If the condition was validated successfully, so it should show the error message
        /// </exception>
        private void ExecuteValidation(CCredential credential, CWorkItem wi, ContainerValidation validation)
        {
            // The XPath runs against the work item scope.
            IScopeable instance = wi.Scope;
            //There is only one condition in this validation

            if (validation.Condition.Conditions.Count != 1)
            {
                // Only a single expression condition is supported.
                throw new ApplicationException("Invalid server validation");
            }

            BaseMetaValueProcessor metaValueProcessor;
            // The cast throws if the single condition is not an Expression.
            Expression xmlexpression = (Expression)validation.Condition.Conditions[0];
            //Make up the xpath expression replacing the parameters
            String xpathexp = xmlexpression.XpathExpression;
            // Each "@name" in the text is replaced by the parameter's value. A name that is a
            // prefix of another, such as @a and @ab, also changes part of the longer one, so the
            // order of parameters matters.
            foreach (Parameter parameter in xmlexpression.Parameters)
            {
                metaValueProcessor = new BaseMetaValueProcessor();
                object parameterValue = metaValueProcessor.ProcessMetaValue(credential, wi, parameter.MetaValue, parameter.ParameterType.Value, validation.XpathContext);
                // A null parameter value throws here and stops all validation.
                xpathexp = xpathexp.Replace("@" + parameter.Name, parameterValue.ToString());
            }

            // A true result means the error condition holds, so the validation fails with its
            // message for the current UI culture.
            if (Convert.ToBoolean(XPathUtil.evaluateXPath(instance, xpathexp, false)))
            {
                //Validated successfully, so gives error
                string message = validation.Messages.GetMessage(Thread.CurrentThread.CurrentUICulture);
                // The false flag is passed through to the exception; its meaning is not shown
                // here.
                throw new CValidationException(CValidationException.ENumberError.vlActivityValidation, message, false);
            }
        }

        #endregion //Methods
    }
}
