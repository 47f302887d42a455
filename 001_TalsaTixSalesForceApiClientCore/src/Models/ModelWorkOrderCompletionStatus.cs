/*
 * Completion report for a work order. ValidateModel always requires the work order id, and it
 * requires a description only when the work is not marked complete.
 */
using System;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelWorkOrderCompletionStatus
    {
        public ModelWorkOrderCompletionStatus()
        {           
            Id = null;
            IsComplete = false;
            WorkOrderId = null;
            Description = null;
        }

        public string Id { get; set; }
     
        public string WorkOrderId { get; set; }
     
        public bool IsComplete { get; set; }
     
        public string Description { get; set; }

        /// <summary>
        /// Validate this Model before performing job
        /// </summary>
        /// <returns></returns>
        public bool ValidateModel()
        {                        
            // A blank WorkOrderId fails whatever the value of IsComplete.
            if (string.IsNullOrWhiteSpace(WorkOrderId))
            {
                throw new Exception("Please specify a valid WorkOrderId for this WorkOrder Completion Status");
            }
            // A completed order may omit the description. For example, IsComplete false with a
            // blank Description throws, while IsComplete true with the same blank Description
            // passes.
            if (!IsComplete)
            {
                if (string.IsNullOrWhiteSpace(Description))
                {
                    throw new Exception("Please specify a valid Description for this WorkOrder Completion Status");
                }
            }
            return true;
        }
    }
}
