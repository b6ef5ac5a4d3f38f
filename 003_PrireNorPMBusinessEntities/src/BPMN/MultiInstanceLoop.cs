/*
 * Holds the settings of a multi-instance loop, with an empty constructor, a copy constructor and
 * Clone. The copy constructor and Clone both go through CopyFrom, which copies the counter and the
 * two enum values directly and gives the copy clones of the two Expression fields.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{    
    [Serializable]
    public class MultiInstanceLoop : Common.ICopiable
    {
        Expression mI_Condition;
        int loopCounter;
        MI_Ordering mI_Ordering;
        /// <summary>
        /// A new loop starts with All; CopyFrom overwrites it with the source's value.
        /// </summary>
        MI_FlowCondition mI_FlowCondition = MI_FlowCondition.All;
        Expression complexMI_FlowCondition;

        public MultiInstanceLoop()
        {            
        }

        public MultiInstanceLoop(MultiInstanceLoop prototype)
        {
            CopyFrom(prototype);
        }

        public Expression MI_Condition
        {
            get { return mI_Condition; }
            set { mI_Condition = value; }
        }


        public int LoopCounter
        {
            get { return loopCounter; }
            set { loopCounter = value; }
        }

        public MI_Ordering MI_Ordering
        {
            get { return mI_Ordering; }
            set { mI_Ordering = value; }
        }

        public MI_FlowCondition MI_FlowCondition
        {
            get { return mI_FlowCondition; }
            set { mI_FlowCondition = value; }
        }

        public Expression ComplexMI_FlowCondition
        {
            get { return complexMI_FlowCondition; }
            set { complexMI_FlowCondition = value; }
        }

        #region ICopiable Members

        /// <summary>
        /// Copies the specified obj to this object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void CopyFrom(object obj)
        {
            // The as-cast yields null for a null argument or any other type, so the call then
            // changes nothing.
            var loop = obj as MultiInstanceLoop;
            if (loop != null)
            {
                // A null condition in the source leaves this instance's current condition in place
                // instead of clearing it.
                if (loop.mI_Condition != null)
                {                    
                    // The copy receives the source Expression's Clone result rather than the same
                    // reference.
                    this.mI_Condition = (Expression)loop.mI_Condition.Clone();
                }

                this.loopCounter = loop.loopCounter;
                this.mI_Ordering = loop.mI_Ordering;
                this.mI_FlowCondition = loop.mI_FlowCondition;

                if (loop.complexMI_FlowCondition != null)
                {
                    this.complexMI_FlowCondition = (Expression)loop.complexMI_FlowCondition.Clone();
                }
            }
        }

        /// <summary>
        /// Clones this instance of the object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Clone builds a fresh instance through the copy constructor, so it copies exactly
            // what CopyFrom copies.
            return (new MultiInstanceLoop(this));
        }

        #endregion
    }
}
