/*
 * Turns a filtered change set into the full list of adapter actions. Each change-set action is
 * handed to ChangeSetActionProcessor, which fills three shared collections: delete actions,
 * related guids grouped by string key, and catalog objects to merge keyed by Guid. The merge
 * objects then feed the general action builder, the process-action builder and the post-deployment
 * builder. Finally, deletions queued in three injected containers are turned into delete actions
 * and the containers are cleared. The result is in build order, not persist order, and
 * AdapterManagerForStudio sorts it afterwards.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Process;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow;
using Prirenor.Metadata.Adapter.Process.SubProcess;
using Prirenor.Catalog.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ChangeSetProcessor : IChangeSetProcessor
    {
        private readonly IChangeSetActionProcessor _changeSetActionProcessor;
        private readonly IAdapterActionBuilder _adapterActionBuilder;
        private readonly IProcessActionAdapterBuilder _processActionAdapterBuilder;
        private readonly IPostDeployAdapterActionBuilder _postDeploymentActionAdapterBuilder;
        private readonly IConnectorPoints _connectorPoints;
        private readonly IMutliInstancePropertyContainer _mutliInstancePropertyContainer;
        private readonly IGroupByXpathsContainer _groupByXpathsContainer;
        private readonly IDeleteAdapterActionBuilder _deleteAdapterActionBuilder;

        public ChangeSetProcessor(IChangeSetActionProcessor changeSetActionProcessor, IAdapterActionBuilder adapterActionBuilder, 
            IProcessActionAdapterBuilder processActionAdapterBuilder, IPostDeployAdapterActionBuilder postDeploymentActionAdapterBuilder,
            IConnectorPoints connectorPoints, IMutliInstancePropertyContainer mutliInstancePropertyContainer,IGroupByXpathsContainer groupByXpathsContainer,
            IDeleteAdapterActionBuilder deleteAdapterActionBuilder)
        {
            _changeSetActionProcessor = changeSetActionProcessor;
            _adapterActionBuilder = adapterActionBuilder;
            _processActionAdapterBuilder = processActionAdapterBuilder;
            _postDeploymentActionAdapterBuilder = postDeploymentActionAdapterBuilder;
            _connectorPoints = connectorPoints;
            _mutliInstancePropertyContainer = mutliInstancePropertyContainer;
            _groupByXpathsContainer = groupByXpathsContainer;
            _deleteAdapterActionBuilder = deleteAdapterActionBuilder;
        }

        public List<AdapterAction> Process(ChangeSet changeSet)
        {
            // These three collections are filled by ChangeSetActionProcessor and then read by the
            // builders below; they live only for this call.
            var adapterActions = new List<AdapterAction>();
            var relationaObjectsGuids = new Dictionary<string, List<Guid>>();
            var catalogObjectsToMerge = new Dictionary<Guid, MetadataObjectAdapter>();

            changeSet.Actions.ForEach(action =>
            {
                _changeSetActionProcessor.Process(action, relationaObjectsGuids, adapterActions, catalogObjectsToMerge);
            });

            // The builder appends its actions into adapterActions instead of returning them, after
            // any deletes added in the loop above.
            foreach (var catalogObject in catalogObjectsToMerge)
            {
                _adapterActionBuilder.BuildAdpaterAction(adapterActions, catalogObject.Value);
            }

            // Runs after every action has been seen, so it gets the complete guid map and merge
            // set for the change set.
            var processAdapterActions = _processActionAdapterBuilder.CreateAdapterActions(relationaObjectsGuids, catalogObjectsToMerge);
            adapterActions.AddRange(processAdapterActions);

            // Receives the raw change-set actions as well as the merge objects.
            var postDeploymentAdapterActions = _postDeploymentActionAdapterBuilder.BuildAdapterActions(changeSet.Actions, catalogObjectsToMerge);
            adapterActions.AddRange(postDeploymentAdapterActions);

            // The injected containers keep their pending deletions between calls, so each is
            // drained into delete actions and then cleared to stop the next Process call from
            // emitting them again.
            _connectorPoints.PointsToDelete.ForEach(poinToDelete =>
            {
                adapterActions.Add(_deleteAdapterActionBuilder.BuildConnectorPoint(poinToDelete));
            });
            _connectorPoints.PointsToDelete.Clear();

            _mutliInstancePropertyContainer.PropertiesToDelete.ForEach(multiInstancePropertiesToDelete =>
            {
                adapterActions.Add(_deleteAdapterActionBuilder.BuildMultiInstanceProperty(multiInstancePropertiesToDelete));
            });
            _mutliInstancePropertyContainer.PropertiesToDelete.Clear();

            _groupByXpathsContainer.XpathsToDelete.ForEach(groupByXpathToDelete =>
            {
                adapterActions.Add(_deleteAdapterActionBuilder.BuildGroupByXpathAction(groupByXpathToDelete));
            });
            _groupByXpathsContainer.XpathsToDelete.Clear();

            return adapterActions;
        }
    }
}
