/*
 * Wraps the native model handle of one scenario replication in a Model and re-raises that model's
 * logging, token movement and statistics events, each tagged with the Replication. Each public
 * event keeps its own private delegate and attaches a forwarding handler to the model only while
 * it has at least one subscriber. Dispose raises DeletingReplication so a listener can react
 * first, then disposes the wrapped Model.
 */
using System;
using System.Diagnostics;

namespace Bradetec.LSIM.Link
{
    /// <summary>
    /// Copies every field of the incoming LoggingEventArgs through the base constructor and adds
    /// the Replication that forwarded it.
    /// </summary>
    public class ReplicationLoggingEventArgs : LoggingEventArgs
    {
        public Replication Replication { get; private set; }

        internal ReplicationLoggingEventArgs(Bradetec.LSIM.Link.Replication replication,
                                             LoggingEventArgs lea)
        : base(lea.MessageId, lea.LogLevel, lea.Message, lea.ElementName, lea.ElementFriendlyName, lea.ElementType, lea.Time)
        {
            // Set only here, so it always refers to the Replication passed in by
            // Logger_LoggingEvent.
            this.Replication = replication;
        }
    }

    /// <summary>
    /// Delegate for the replication model delete callback
    /// </summary>
    /// 
    /// <param name="sender">The object raising the event.</param>
    /// <param name="ea">Contains the ReplicationModel instance being deleted.</param>
    internal delegate void ReplicationDeleteHandler(object sender,
                                                    ReplicationDeleteEventArgs ea);

    public sealed class Replication : IDisposable
    {
        /// <summary>
        /// Cleared after it has been raised once in Dispose, so later Dispose calls raise nothing.
        /// </summary>
        internal event ReplicationDeleteHandler DeletingReplication;
        private event EventHandler<ReplicationLoggingEventArgs> replicationloggingEvent;
        private event EventHandler<ReplicationTokenMovementEventArgs> replicationTokenMovementEvent;
        private event EventHandler<ReplicationStatisticsChangedEventArgs> replicationStatisticsChangedEvent;
        /// <summary>
        /// Set on the first Dispose call of either kind, which makes every later call a no-op.
        /// </summary>
        private bool disposed = false;

        public ExperimentManager Owner { get; private set; }
        public string ScenarioName { get; private set; }
        public int ReplicationNumber { get; private set; }
        public Model Model { get; private set; }

        /// <summary>
        /// handle is the native model handle. Model takes ownership of it, and ScenarioName and
        /// ReplicationNumber record which run it belongs to.
        /// </summary>
        internal Replication(string scenarioName, int replicationNumber, IntPtr handle)
        {
            System.Diagnostics.Trace.WriteLine("Creating Replication Model");

            ScenarioName = scenarioName;
            ReplicationNumber = replicationNumber;
            Model = new Model(handle);
        }

        // Finalizer
        ~Replication()
        {
            // Dispose(false) only sets the disposed flag. Raising DeletingReplication and
            // disposing Model happen only through an explicit Dispose.
            Dispose(false);
        }

        #region ReplicationHandler LoggingEvent
        public event EventHandler<ReplicationLoggingEventArgs> ReplicationLoggingEvent
        {
            add
            {
                // A length of 1 after adding means this was the first subscriber. For example, the
                // first handler gives length 1 and hooks the logger; a second gives length 2, so
                // the logger is not hooked twice.
                replicationloggingEvent += value;
                // Only subscribe on the first
                if (replicationloggingEvent.GetInvocationList().Length == 1)
                    Model.Logger.LoggingEvent += Logger_LoggingEvent;
            }
            remove
            {
                // Removing the last handler leaves the delegate null, and only then is the
                // forwarding handler taken off the logger.
                replicationloggingEvent -= value;
                // Only unsubscribe when all unsubscribed
                if (replicationloggingEvent == null)
                    Model.Logger.LoggingEvent -= Logger_LoggingEvent;
            }
        }

        /// <summary>
        /// Each logger message is wrapped in a new ReplicationLoggingEventArgs with this as sender.
        /// </summary>
        private void Logger_LoggingEvent(object sender, LoggingEventArgs e)
        {
            if (replicationloggingEvent != null)
                replicationloggingEvent(this,
                                        new ReplicationLoggingEventArgs(this, e));
        }
        #endregion

        #region Replication Statistics
        /// <summary>
        /// Passes add and remove straight to Model, with no wrapping and no subscriber counting.
        /// </summary>
        private event EventHandler<StatisticsChangedEventArgs> ElementStatisticsChangedEvent
        {
            add
            {
                Model.ElementStatisticsChangedEvent += value;
            }
            remove
            {
                Model.ElementStatisticsChangedEvent -= value;
            }
        }

        /// <summary>
        /// Same first-on, last-off scheme as ReplicationLoggingEvent, applied to the model's
        /// statistics event.
        /// </summary>
        public event EventHandler<ReplicationStatisticsChangedEventArgs> ReplicationElementStatisticsChangedEvent
        {
            add
            {
                replicationStatisticsChangedEvent += value;
                // Only subscribe on the first
                if (replicationStatisticsChangedEvent.GetInvocationList().Length == 1)
                    this.Model.ElementStatisticsChangedEvent += ReplicationModel_StatisticsChanged;
            }
            remove
            {
                replicationStatisticsChangedEvent -= value;
                // Only unsubscribe when all unsubscribed
                if (replicationStatisticsChangedEvent == null)
                    this.Model.ElementStatisticsChangedEvent -= ReplicationModel_StatisticsChanged;
            }
        }

        /// <summary>
        /// The null check covers a raise arriving after the last subscriber has already been
        /// removed.
        /// </summary>
        private void ReplicationModel_StatisticsChanged(object sender, StatisticsChangedEventArgs e)
        {
            if (replicationStatisticsChangedEvent != null)
                replicationStatisticsChangedEvent(this,
                    new ReplicationStatisticsChangedEventArgs(this, e));
        }
        #endregion

        #region Replication Token Movement
        /// <summary>
        /// Like ElementStatisticsChangedEvent, this relays subscriptions directly to
        /// Model.TokenMovement.
        /// </summary>
        private event EventHandler<TokenMovementEventArgs> TokenMovement
        {
            add
            {
                this.Model.TokenMovement += value;
            }
            remove
            {
                this.Model.TokenMovement -= value;
            }

        }

        /// <summary>
        /// Hooks ReplicationModel_TokenMovement onto the model once, when the first subscriber
        /// arrives, and unhooks it when the last one leaves.
        /// </summary>
        public event EventHandler<ReplicationTokenMovementEventArgs> ReplicationTokenMovementEvent
        {
            add
            {
                replicationTokenMovementEvent += value;
                // Only subscribe on the first
                if (replicationTokenMovementEvent.GetInvocationList().Length == 1)
                    Model.TokenMovement += ReplicationModel_TokenMovement;
            }
            remove
            {
                replicationTokenMovementEvent -= value;
                // Only unsubscribe when all unsubscribed
                if (replicationTokenMovementEvent == null)
                    Model.TokenMovement -= ReplicationModel_TokenMovement;
            }
        }

        /// <summary>
        /// Wraps the model's arguments so subscribers also receive this Replication.
        /// </summary>
        private void ReplicationModel_TokenMovement(object sender,
                                                    TokenMovementEventArgs e)
        {
            if (replicationTokenMovementEvent != null)
                replicationTokenMovementEvent(this,
                                new ReplicationTokenMovementEventArgs(this, e));
        }
        #endregion

        /// <summary>
        /// Finalization is suppressed before disposing, so the finalizer never runs Dispose(false)
        /// for an object already disposed here.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Shared by Dispose and the finalizer; disposing is true only on the explicit path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Managed objects such as Model and the event listeners are touched only on the
                // explicit path, never from the finalizer.
                if (disposing)
                {
                    // Raise delete event, so the owner experiment manager can tell us to delete
                    //  is too much work to handle the circumstance in which a client deletes
                    //  ignoring the owner experiment manager ("factory")
                    if (DeletingReplication != null)
                        DeletingReplication(this, new ReplicationDeleteEventArgs(this));

                    // Null out the event handler
                    DeletingReplication = null;

                    // Runs after DeletingReplication, so listeners still see a live Model while
                    // handling the event.
                    Model.Dispose();
                }
                this.disposed = true;
            }
        }
    }
}
