namespace PrireNor.PL.Entities.Commons.Interfaces
{
    using System;

    using PrireNor.PL.PersistenceEngine;
    using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.ManagerVOs;
    using PrireNor.PL.Entities.PrireNorObjects.Entities;
    using PrireNor.PL.Entities.PrireNorObjects.Processes;
    using PrireNor.PL.Entities.Commons.XPaths.SOAXPathSimpleWithScopes.VOs;
    using PrireNor.PL.Entities.Validations.Advise;

    /// <summary>
    /// Base class for all resueable object wrappers
    /// </summary>
    /// <typeparam name="TReusableValueObject">The type of value Object for the wrapper</typeparam>
    /// <typeparam name="TReusableValueObjectManager">The type of the Managar for the reusable object</typeparam>
    /// <typeparam name="TSerializeFormat">The serialize type (e.g., String, Xml)</typeparam>
    public abstract class ReusableValueObjectWrapper<TReusableValueObject, TReusableValueObjectManager, TSerializeFormat> : IReusableValueObjectWrapper
        where TReusableValueObject : IReusableValueObject
        where TReusableValueObjectManager : IReusableValueObjetcManager<TReusableValueObject, TSerializeFormat>, new()
    {
        #region Class Properties

        /// <summary>
        /// Holds the actual serialize format value
        /// </summary>
        private TSerializeFormat _serializeFormat;

        /// <summary>
        /// Holds the value object inside of the wrapper
        /// </summary>
        protected TReusableValueObject _valueObject;

        /// <summary>
        /// Holds the DA
        /// </summary>
        private IPersistenceManager _persistenceManager;

        /// <summary>
        /// Determines if the wrapper already had pass the value object to then format
        /// </summary>
        private bool _isParsed;

        /// <summary>
        /// Determines if the wrapper already had pass the value object to then format and gets error
        /// </summary>
        private bool _isParsedSuccesfully;

        /// <summary>
        /// Identify if is necessary to update the format
        /// </summary>
        private bool _isFormatUpdated;

        /// <summary>
        /// The validations list where this wrapper will add each validation
        /// </summary>
        private AdviseDictionary _errorsList;

        /// <summary>
        /// An additional context for a possible error
        /// </summary>
        private Information _innerAdvise;
        #endregion

        #region IReusableValueObjectWrapper<TSerializeFormat> Members
        /// <summary>
        /// Gets or sets the value object
        /// </summary>
        public TReusableValueObject ValueObject
        {
            // Parses the stored text once per format assignment. Errors go to ErrorsList (a new
            // list when none was given); only the errors added by this parse count as failure.
            get
            {
                if (!this._isParsed)
                {
                    if (this._errorsList == null)
                    {
                        this._errorsList = new AdviseDictionary();
                    }

                    int errorsBefore = this._errorsList.CountByType(EAdviseType.Error);
                    TReusableValueObjectManager manager = new TReusableValueObjectManager();
                    this._valueObject = manager.Deserialize(this, this._serializeFormat, this._persistenceManager, this._errorsList, this._innerAdvise);
                    this._isParsed = true;
                    this._isParsedSuccesfully = this._errorsList.CountByType(EAdviseType.Error) == errorsBefore;
                }

                return this._valueObject;
            }
            // Setting a value object makes it the source of truth. The stored text is rebuilt on
            // the next read of Format.
            set
            {
                this._valueObject = value;
                this._isParsed = true;
                this._isParsedSuccesfully = true;
                this._isFormatUpdated = false;
            }
        }

        /// <summary>
        /// Gets the serialized format of the Value object
        /// </summary>
        public TSerializeFormat Format
        {
            // Serializes lazily, only after the value object has been replaced. If serializing
            // returns null, the previous text is kept and the flag stays false, so the next read
            // tries again.
            get
            {
                if (!this._isFormatUpdated)
                {
                    TReusableValueObjectManager manager = new TReusableValueObjectManager();

                    /* If the creation of the format can't be done (maybe because an error)
                     * keep the last parsed succesffly value */
                    TSerializeFormat serializedFormat = manager.Serialize(this._valueObject);
                    // A null result leaves _isFormatUpdated false, so a later read retries the
                    // serialization.
                    if (serializedFormat == null)
                    {
                        /* Return the last stored value */
                        return this._serializeFormat;
                    }

                    /* Otherwise, store the new value */
                    this._serializeFormat = manager.Serialize(this._valueObject);

                    /* Mark the format as updated */
                    this._isFormatUpdated = true;
                }

                return this._serializeFormat;
            }
            // Setting the text marks it as current and the value object as stale until the text is
            // parsed again.
            set
            {
                this._serializeFormat = value;
                this._isParsed = false;
                this._isParsedSuccesfully = false;
                this._isFormatUpdated = true;
            }
        }

        /// <summary>
        /// Gets a value that that indicates if the format has been parsed into the VO
        /// </summary>
        public bool IsParsed
        {
            get { return this._isParsed; }
        }

        /// <summary>
        /// Gets a value that that indicates if the format has been parsed into the VO without errors
        /// </summary>
        public bool IsParsedSuccesfully
        {
            get { return this._isParsedSuccesfully; }
        }

        /// <summary>
        /// Indicates the error list that will receive the validtions
        /// </summary>
        public AdviseDictionary ErrorsList
        {
            get { return this._errorsList; }
            set { this._errorsList = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serializeFormat">The serialize format</param>
        /// <param name="persistenceManager">The persistence manager (DA) to get business objects</param>
        /// <param name="innerAdvise">An inner advise for this wrapper</param>
        protected ReusableValueObjectWrapper(TSerializeFormat serializeFormat, IPersistenceManager persistenceManager, Information innerAdvise)
        {
            // Built from text, so the text is current and the value object is not yet parsed.
            this._serializeFormat = serializeFormat;
            this._persistenceManager = persistenceManager;
            this._innerAdvise = innerAdvise;
            this._isParsed = false;
            this._isParsedSuccesfully = false;
            this._isFormatUpdated = true;
        }

        /// <summary>
        /// Constrcutor
        /// </summary>
        /// <param name="valueObject">The value object</param>
        /// <param name="persistenceManager">The persistence manager (DA) to get business objects</param>
        /// <param name="innerAdvise">An inner advise for this wrapper</param>
        protected ReusableValueObjectWrapper(TReusableValueObject valueObject, IPersistenceManager persistenceManager, Information innerAdvise)
        {
            // Built from a value object, so the text is produced on the first read of Format.
            this._valueObject = valueObject;
            this._persistenceManager = persistenceManager;
            this._innerAdvise = innerAdvise;
            this._isParsed = true;
            this._isParsedSuccesfully = true;
            this._isFormatUpdated = false;
        }
        #endregion
    }
}
