/*
 * Maps error event definitions between the BPMN 2.0 and BPMN 1.2 models, carrying the Id and the
 * error code across in each direction.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    class ErrorEventDefinitionMapper : IConcreteEventDefinitionMapper
    {
        /// <summary>
        /// Transforms the BPMN2.0 event definition into its BPMN 1.2 equivalent
        /// </summary>
        /// <param name="bpmn20EventDefinition">BPMN2.0 event definition</param>
        /// <returns>BPMN 1.2 event detail</returns>
        public EventDetail ToBpmn12(EventDefinition bpmn20EventDefinition)
        {
            // The as cast gives null both for a null argument and for another definition type, so
            // either one raises ArgumentException.
            var errorEventDefinition = bpmn20EventDefinition as ErrorEventDefinition;
            if (errorEventDefinition == null)
            {
                throw new ArgumentException("Invalid Event Definition type. ErrorEventDefinition is expected.");
            }
            var bpmn12EventDetail = new ErrorEventDetail
            {
                Id = errorEventDefinition.Id
            };
            // A definition without an Error yields a detail whose ErrorCode is left unset.
            if (errorEventDefinition.Error != null)
            {
                bpmn12EventDetail.ErrorCode = errorEventDefinition.Error.ErrorCode;
            }
            return bpmn12EventDetail;
        }

        /// <summary>
        /// Transforms the BPMN1.2 event definition into its BPMN 2.0 equivalent
        /// </summary>
        /// <param name="bpmn12EventDetail">BPMN 1.2 event detail</param>
        /// <returns>BPMN 2.0 event definition</returns>
        public EventDefinition ToBpmn20(EventDetail bpmn12EventDetail)
        {
            var errorEventDetail = bpmn12EventDetail as ErrorEventDetail;
            if (errorEventDetail == null)
            {
                throw new ArgumentException("Invalid Event Detail type. ErrorEventDetail is expected.");
            }
            // An Error object is always created, so the BPMN 2.0 result never has a null Error,
            // even when the 1.2 detail carries no code.
            var bpmn20EventDefinition = new ErrorEventDefinition
            {
                Id = errorEventDetail.Id,
                Error = new Error()
            };
            // A null or empty code leaves Error.ErrorCode at its default; converting back to 1.2
            // then copies that default code.
            if (!String.IsNullOrEmpty(errorEventDetail.ErrorCode))
            {
                bpmn20EventDefinition.Error.ErrorCode = errorEventDetail.ErrorCode;
            }
            return bpmn20EventDefinition;
        }
    }
}
