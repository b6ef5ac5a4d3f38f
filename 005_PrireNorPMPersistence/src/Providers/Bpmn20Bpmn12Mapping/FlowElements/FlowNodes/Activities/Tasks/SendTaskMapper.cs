/*
 * Converts send tasks between the BPMN 1.2 and BPMN 2.0 models. The implementation value is copied
 * through TaskMapper's helpers and the message through IMessageMapper. NoneTaskMapper converts a
 * 1.2 none task into a plain 2.0 Task, in that direction only.
 */
#pragma warning disable 1591

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    using PrireNor.Commons;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
    using PrireNor.PM.BusinessEntities.BPMN;
    using System;

    using Task = PrireNor.PM.BusinessEntities.BPMN.Task;

    internal class SendTaskMapper : IConcreteTaskMapper, IConcreteTaskMapperToBpmn12, IConcreteTaskMapperToBpmn20
    {
        #region Constructors

        public SendTaskMapper(IMessageMapper messageMapper)
        {
            this._messageMapper = messageMapper;
        }
        #endregion

        #region Private Fields

        private readonly IMessageMapper _messageMapper;
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds a new 2.0 SendTask; only its implementation and message are set here.
        /// </summary>
        public BusinessEntities.BPMN20.Task ToBpmn20(Task bpmn12Task)
        {
            if (bpmn12Task == null)
            {
                throw new ArgumentNullException("bpmn12Task");
            }

            var bpmn20SendTask = new BusinessEntities.BPMN20.SendTask();

            // CastTo decides what happens when the input is not a 1.2 SendTask.
            var bpmnSendTask = bpmn12Task.CastTo<BusinessEntities.BPMN.SendTask>();

            bpmn20SendTask.Implementation = TaskMapper.GetBpmn20Implementation(bpmnSendTask.Implementation);


            // A task with no message reference leaves Message unset, so the message mapper is
            // never called with null.
            if (bpmnSendTask.MessageRef != null)
            {
                bpmn20SendTask.Message = this._messageMapper.ToBpmn20(bpmnSendTask.MessageRef);
            }

            return bpmn20SendTask;
        }

        public Task ToBpmn12(BusinessEntities.BPMN20.Task bpmn20Task)
        {
            if (bpmn20Task == null)
            {
                throw new ArgumentNullException("bpmn20Task");
            }

            var bpmn12SendTask = new BusinessEntities.BPMN.SendTask();

            var bpmnSendTask = bpmn20Task.CastTo<BusinessEntities.BPMN20.SendTask>();

            bpmn12SendTask.Implementation = TaskMapper.GetBpmn12Implementation(bpmnSendTask.Implementation);

            // The same rule in reverse: with no Message, MessageRef stays unset.
            if (bpmnSendTask.Message != null)
            {
                bpmn12SendTask.MessageRef = this._messageMapper.ToBpmn12(bpmnSendTask.Message);
            }

            return bpmn12SendTask;
        }
        #endregion
    }

    /// <summary>
    /// Implements only the 1.2 to 2.0 interface, so it gives no way back to a none task.
    /// </summary>
    internal class NoneTaskMapper : IConcreteTaskMapperToBpmn20
    {
        public BusinessEntities.BPMN20.Task ToBpmn20(Task bpmn12Task)
        {
            if (bpmn12Task == null)
            {
                throw new ArgumentNullException("bpmn12Task");
            }

            // The return value is not used; the result below depends on the input only through
            // this call and the null check.
            bpmn12Task.CastTo<NoneTask>();

            // A new, empty BPMN 2.0 Task; nothing from the 1.2 task is carried over.
            return new BusinessEntities.BPMN20.Task();
        }
    }
}

#pragma warning restore 1591
