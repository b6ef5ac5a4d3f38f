/*
 * Holds a loop's settings: an optional condition expression, a counter, a maximum, and when the
 * test is made, which defaults to After. The copy constructor and Clone both go through CopyFrom,
 * which clones the condition and copies the three value fields from another StandardLoop.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN {
    [Serializable]
    public class StandardLoop : ICopiable, ICloneable {
        public StandardLoop() {}

        /// <summary>
        /// A null prototype, or one that is not a StandardLoop, leaves default settings because
        /// CopyFrom then does nothing.
        /// </summary>
        public StandardLoop(StandardLoop prototype) {
            CopyFrom(prototype);
        }

        private Expression loopCondition;

        private int loopCounter;

        private int loopMaximum;

        private TestTime testTime = TestTime.After;

        public Expression LoopCondition {
            get { return loopCondition; }
            set { loopCondition = value; }
        }

        public int LoopCounter {
            get { return loopCounter; }
            set { loopCounter = value; }
        }

        public int LoopMaximum {
            get { return loopMaximum; }
            set { loopMaximum = value; }
        }

        public TestTime TestTime {
            get { return testTime; }
            set { testTime = value; }
        }

        public void CopyFrom(object obj) {
            StandardLoop source = obj as StandardLoop;
            if (source != null) {
                // A null source condition keeps this instance's condition instead of clearing it.
                if (source.loopCondition != null) {
                    loopCondition = (Expression) source.loopCondition.Clone();
                }
                loopCounter = source.loopCounter;
                loopMaximum = source.loopMaximum;
                testTime = source.testTime;
            }
        }

        public object Clone() {
            return new StandardLoop(this);
        }
    }
}
