namespace PrireNor.PL.Entities.Interfaces
{
    using System;
    using PersistenceEngine;
    using PersistenceEngine.Attributes;
    using Validations.Advise;

    /// <summary>
    /// Wrapper base class to serialize and deserialize
    /// </summary>
    /// <typeparam name="TBussinessEntity">Type of the bussiness entity</typeparam>
    /// <typeparam name="TValueObject">Type of the value object</typeparam>
    /// <typeparam name="TValueObjectManager">Type of the value object manager</typeparam>
    /// <typeparam name="TSerializeFormat">Type of the serialiezed format </typeparam>
    public abstract class ValueObjectWrapper<TBussinessEntity, TValueObject, TValueObjectManager, TSerializeFormat>
        where TValueObject : IValueObject
        where TValueObjectManager : IValueObjectManager<TBussinessEntity, TValueObject, TSerializeFormat>, new()
    {
        /// <summary>
        /// Text form; only current while _isFormatUpdated is true.
        /// </summary>
        private TSerializeFormat _serializeFormat;

        /// <summary>
        /// Parsed form; only current while _isParsed is true.
        /// </summary>
        private TValueObject _valueObject;

        private TBussinessEntity _bussinessEntity;

        /// <summary>
        /// Persistence Manager
        /// </summary>
        private IPersistenceManager _persistenceManager;

        /// <summary>
        /// At least one of _isParsed and _isFormatUpdated stays true, so one form is always the
        /// source of truth.
        /// </summary>
        private bool _isParsed;

        private bool _isParsedSuccesfully;

        private bool _isFormatUpdated;

        private AdviseDictionary _errorsList;

        /// <summary>
        /// Gets or sets the value object
        /// </summary>
        /// <value>
        /// Value object
        /// </value>
        public TValueObject ValueObject
        {
            // Parses at most once per format assignment; later reads return the cached object even
            // after errors.
            get
            {
                //Parse the serialized format
                if (!_isParsed)
                {
                    // A fresh list each parse, so errors never accumulate across re-parses.
                    _errorsList = new AdviseDictionary();
                    var valueObjectManager = new TValueObjectManager();
                    _valueObject = valueObjectManager.Deserialize(_bussinessEntity, _serializeFormat, _persistenceManager, _errorsList);
                    _isParsed = true;
                    // Only Error advises count as failure; warnings and information still count as
                    // success.
                    _isParsedSuccesfully = _errorsList.CountByType(Validations.Advise.EAdviseType.Error) == 0;
                }

                return _valueObject;
            }

            // Assigning a value object, even the same one, forces the next Format read to
            // re-serialize.
            set
            {
                //Set the value object
                _valueObject = value;

                //Set the value object as parsed and the format as outdated
                _isParsed = true;
                // A value set directly is assumed valid, as nothing is parsed.
                _isParsedSuccesfully = true;
                _isFormatUpdated = false;
            }
        }

        /// <summary>
        /// Gets or sets the serialized format
        /// </summary>
        public TSerializeFormat Format
        {
            // Serializes _valueObject as it stands and does not parse first; it is only reached
            // while stale, after a value object was set.
            get
            {
                if (!_isFormatUpdated)
                {
                    //Set the serialized format
                    var valueObjectManager = new TValueObjectManager();
                    _serializeFormat = valueObjectManager.Serialize(_valueObject);
                    _isFormatUpdated = true;
                }

                return _serializeFormat;
            }

            set
            {
                //Set the serialized format
                _serializeFormat = value;

                //Set the format as updated
                _isParsed = false;
                // Clearing this until the next parse keeps item Value getters from writing back
                // unparsed text.
                _isParsedSuccesfully = false;
                _isFormatUpdated = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsParsed
        /// </summary>
        public bool IsParsed
        {
            get { return _isParsed; }
        }

        /// <summary>
        /// Gets a value indicating whether IsParsedSuccesfully
        /// </summary>
        public bool IsParsedSuccesfully
        {
            get { return _isParsedSuccesfully; }
        }

        /// <summary>
        /// Gets the ErrorsList
        /// </summary>
        public AdviseDictionary ErrorsList
        {
            // Null until the first parse, and also when built from a value object.
            get { return _errorsList; }
        }

        /// <summary>
        /// Constructor by serialized format
        /// </summary>
        /// <param name="bussinessEntity">The business entity</param>
        /// <param name="serializeFormat">Serialized format to store in the attribute</param>
        /// <param name="persistenceManager">Persistence manager</param>
        protected ValueObjectWrapper(TBussinessEntity bussinessEntity, TSerializeFormat serializeFormat, IPersistenceManager persistenceManager)
        {
            _bussinessEntity = bussinessEntity;
            _serializeFormat = serializeFormat;
            _persistenceManager = persistenceManager;

            //Set the value object as changed or not
            _isParsed = false;
            _isParsedSuccesfully = false;
            // The text is the source of truth; parsing waits until ValueObject is read.
            _isFormatUpdated = true;
        }

        /// <summary>
        /// Constructor by VO
        /// </summary>
        /// <param name="bussinessEntity">The business entity</param>
        /// <param name="valueObject">Value object to store in the attribute</param>
        /// <param name="persistenceManager">Persistence manager</param>
        protected ValueObjectWrapper(TBussinessEntity bussinessEntity, TValueObject valueObject, IPersistenceManager persistenceManager)
        {
            _bussinessEntity = bussinessEntity;
            _valueObject = valueObject;
            _persistenceManager = persistenceManager;

            //Set the value object as changed or not
            _isParsed = true;
            _isParsedSuccesfully = true;
            // The value object is the source of truth; the first Format read serializes it.
            _isFormatUpdated = false;
        }
    }
}
