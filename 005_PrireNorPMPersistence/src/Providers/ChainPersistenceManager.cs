using System;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Exceptions;
using PrireNor.PM.BusinessEntities.Interfaces;

namespace PrireNor.PM.Persistence.Providers
{

    /// <summary>
    /// Base class for Model Persistence Manager that support loading and persisting to previous versions of the data format.
    /// </summary>
    /// <typeparam name="TDiagramModel">The type of the diagram model.</typeparam>
    /// <typeparam name="TPreviousModel">Type of the diagram model of the <see cref="PreviousPersistenceManager"/></typeparam>
    /// <typeparam name="TCurrentElementType">Type of the element in the new format.</typeparam>
    /// <typeparam name="TOldElementType">Type of the element in the old format.</typeparam>
    public abstract class ChainPersistenceManager<TDiagramModel, TPreviousModel, TCurrentElementType, TOldElementType> : IModelPersistenceManager<TDiagramModel, TCurrentElementType>
        where TDiagramModel : IDiagramModel
        where TPreviousModel : IDiagramModel
        where TCurrentElementType : IComparable
        where TOldElementType : IComparable
    {
        /// <summary>
        /// Gets a value indicating whether this persistence manager is is <see cref="Load"/>ing or <see cref="Persist(TDiagramModel,int)"/>ing from or to a model version older than <see cref="SupportedPersistenceVersion"/>.
        /// </summary>
        protected bool IsLoadingFromOrPersistingToPreviousVersion { get; private set; }

        /// <summary>
        /// Gets or sets the type of the application.
        /// </summary>
        /// <value>The type of the application.</value>
        public virtual ApplicationType ApplicationType { get; set; }

        /// <summary>
        /// Gets or sets the custom artifact type manager.
        /// </summary>
        /// <value>The custom artifact type manager.</value>
        public virtual ICustomArtifactTypeManager CustomArtifactTypeManager { get; set; }

        /// <summary>
        /// Gets or sets the extended attribute persistence manager.
        /// </summary>
        /// <value>The extended attribute persistence manager.</value>
        public virtual IExtendedAttributePersistenceManager<TCurrentElementType> ExtendedAttributePersistenceManager { get; set; }

        /// <summary>
        /// Gets or sets the user manager.
        /// </summary>
        /// <value>The user manager.</value>
        public virtual IUserManager UserManager { get; set; }


        /// <summary>
        /// Gets the previous persistence manager.
        /// </summary>
        /// <value>The previous persistence manager.</value>
        protected abstract IModelPersistenceManager<TPreviousModel, TOldElementType> PreviousPersistenceManager { get; }


        /// <summary>
        /// Loads the model from the new format.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        protected abstract TDiagramModel LoadModel(TDiagramModel model);


        /// <summary>
        /// Loads the model from previous format.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        protected abstract TDiagramModel LoadModelFromPreviousVersion(TDiagramModel model);

        /// <summary>
        /// Deletes the temporary storage of a model (if any available).
        /// </summary>
        /// <param name="model">The model to delete its storage.</param>
        public abstract void DeleteTempFiles(TDiagramModel model);

        /// <summary>
        /// Loads the model info.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public abstract ModelInfo LoadModelInfo(TDiagramModel model);

        /// <summary>
        /// Loads the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public TDiagramModel Load(TDiagramModel model)
        {
            // ModelInfo must be loaded first, because its FilePersistenceVersion decides which
            // loader runs.
            ModelInfo modelInfo = LoadModelInfo(model);
            if (modelInfo != null)
            {
                // The file's model info is copied onto the model before the version checks. It is
                // therefore updated even when loading then throws for a newer file.
                model.ModelInfo.CopyFrom(modelInfo);
                // A file written by a newer format cannot be read. With
                // SupportedPersistenceVersion 4, a file at 5 throws and a file at 3 goes to the
                // old-format loader.
                if (modelInfo.FilePersistenceVersion > SupportedPersistenceVersion)
                {
                    throw new NewerVersionFileException();
                }
                
                if (modelInfo.FilePersistenceVersion < SupportedPersistenceVersion)
                    //Load old format
                {
                    // Subclasses read this flag during the load. The finally block resets it
                    // whether the load succeeds or throws.
                    IsLoadingFromOrPersistingToPreviousVersion = true;
                    try
                    {
                        return LoadModelFromPreviousVersion(model);
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        IsLoadingFromOrPersistingToPreviousVersion = false;
                    }
                }
                else
                {
                    // Only files whose version equals SupportedPersistenceVersion reach this
                    // loader.
                    return LoadModel(model);
                }
            }
            else
            {
                // A null ModelInfo means the file cannot be identified, so loading stops here.
                throw new ApplicationException("Model information was not found in order to load it.");
            }
        }

        /// <summary>
        /// Persists the model.
        /// </summary>
        /// <param name="model">The model.</param>
        public abstract void Persist(TDiagramModel model);

        /// <summary>
        /// Persists the specified model in the specified persistence version format.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="persistenceVersion">The persistence version.</param>
        public void Persist(TDiagramModel model, int persistenceVersion)
        {
            // Versions above the supported one are rejected. Any lower version, including zero or
            // a negative value, is passed to PersistInPreviousVersion.
            if (persistenceVersion > SupportedPersistenceVersion)
            {
                throw new ApplicationException("Not supported persistence version: " + persistenceVersion);
            }

            if (persistenceVersion == SupportedPersistenceVersion)
            {
                Persist(model);
            }
            else
            {
                // Subclasses read this flag while writing the older format. The finally block
                // clears it even when the write throws.
                IsLoadingFromOrPersistingToPreviousVersion = true;
                try
                {
                    PersistInPreviousVersion(model, persistenceVersion);                
                }
                catch
                {
                    throw;
                }
                finally
                {
                    IsLoadingFromOrPersistingToPreviousVersion = false;
                }
            }
        }

        /// <summary>
        /// Persists the model in a specified format version.
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="persistenceVersion">The persistence format version to save the model in.</param>
        protected abstract void PersistInPreviousVersion(TDiagramModel model, int persistenceVersion);

        /// <summary>
        /// Gets the supported persistence version for this persistence manager.
        /// </summary>
        /// <value>The supported persistence version.</value>
        public abstract int SupportedPersistenceVersion { get; }

    }

}
