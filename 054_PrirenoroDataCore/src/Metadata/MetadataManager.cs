using Prirenor.oData.Core.Exceptions;
using Prirenor.oData.Core.Metadata;
using System;
using System.Collections.Generic;
using System.Security.Policy;

namespace Prirenor.oData.Core.Metadata
{
    /// <summary>
    /// Holds one model per name for the whole process.
    /// </summary>
    class MetadataManager
    {
        #region Singleton pattern
        private static object gateway = new object();
        private static MetadataManager instance;
        /// <summary>
        /// Double-checked locking, so the lock is taken only while the instance is still null.
        /// </summary>
        public static MetadataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (gateway)
                    {
                        if (instance == null)
                        {
                            instance = new MetadataManager();
                        }
                    }
                }
                return instance;
            }
        }

        private object dictionaryInsertionLock = new object();
        #endregion
        private Dictionary<string, MetadataModel> _models = new Dictionary<string, MetadataModel>();

        /// <summary>
        /// Builds a new model, or returns an existing one.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="metadata">The metadata.</param>
        /// <returns></returns>
        /// <exception cref="oDataMetadataBuilderUnknownException"></exception>
        public MetadataModel ProcessModel(string name, string metadata)
        {
            // The model is built outside the insertion lock, so two callers may both build the same
            // model; the last write wins and both get a usable model.
            lock (dictionaryInsertionLock)
            {
                if (_models.ContainsKey(name))
                    return _models[name];
            }

            MetadataModel model;
            try
            {
                model = new MetadataModel(metadata);
            }
            catch (oDataMetadataBuilderException)
            {
                // Builder errors already carry a specific message and are rethrown unchanged.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the source json, so callers only need to catch
                // oDataMetadataBuilderException.
                throw new oDataMetadataBuilderUnknownException(metadata, ex);
            }

            // Reads take the same lock, so they never overlap a write.
            lock (dictionaryInsertionLock)
            {
                _models[name] = model;
            }

            return model;

        }


    }
}
