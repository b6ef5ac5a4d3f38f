/*
 * Keeps progress values and messages in memory without showing them. The two Initialize methods
 * choose infinite-loop mode or step mode. PerformStep moves the value only in step mode. Setting
 * CurrentMessage also appends to a history list while KeepCurrentMessageHistory is on.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.ProgressStatus
{
    /// <summary>
    /// Plain IProgressStatus that only keeps the values it is given, for callers that need a
    /// progress status without a window to show it.
    /// </summary>
    public class ProgressStatusAdapter : IProgressStatus
    {
        private string _currentMessage;
        private readonly List<string> _currentMessagesHistory = new List<string>();

        public int MaximumValue { get; set; }
        public int MinimumValue { get; set; }
        public int MaximumValueExpected { get; set; }
        public int CurrentValue { get; set; }
        public int IncrementStepValue { get; set; }
        public bool IsInfiniteLoopMode { get; private set; }
        public bool IsInitialized { get; private set; }
        public string Title { get; set; }
        public string CurrentSubMessage { get; set; }
        public bool IsBoardLogActive { get; set; }
        public string BoardLogResumeText { get; set; }
        public string BoardLogDetailText { get; set; }
        public bool KeepCurrentMessageHistory { get; set; }
        /// <summary>
        /// Hands out the live list itself, so callers can read or clear it; nothing here trims it.
        /// </summary>
        public List<string> CurrentMessagesHistory { get { return _currentMessagesHistory; } }

        public string CurrentMessage
        {
            get { return _currentMessage; }
            set
            {
                _currentMessage = value;
                // Every assignment is recorded, including null and repeated messages. Switching
                // the flag on later does not capture messages set before.
                if (KeepCurrentMessageHistory)
                {
                    _currentMessagesHistory.Add(value);
                }
            }
        }

        public void PerformStep()
        {
            // Nothing happens in infinite-loop mode or once the value has reached the maximum.
            if (!IsInfiniteLoopMode && CurrentValue < MaximumValue)
            {
                // Clamped to the maximum: with CurrentValue 8, step 5 and maximum 10 the result is
                // 10, not 13.
                CurrentValue = System.Math.Min(CurrentValue + IncrementStepValue, MaximumValue);
            }
        }

        public void InitializeInInfiniteLoopMode()
        {
            IsInfiniteLoopMode = true;
            IsInitialized = true;
        }

        /// <summary>
        /// Overwrites all four values and clears infinite-loop mode, so it can switch a status
        /// started in infinite-loop mode back to stepping.
        /// </summary>
        public void InitializeInStepMode(int minimumValue, int maximumValue, int incrementStepValue, int currentValue)
        {
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
            IncrementStepValue = incrementStepValue;
            CurrentValue = currentValue;
            IsInfiniteLoopMode = false;
            IsInitialized = true;
        }

        public string GetFullCurrentMessage()
        {
            // Adds one space and the sub-message only when one exists: "Loading" and "3/10" give
            // "Loading 3/10".
            return string.IsNullOrEmpty(CurrentSubMessage) ? CurrentMessage : CurrentMessage + " " + CurrentSubMessage;
        }

        public string GetBoardLogResumeText()
        {
            return BoardLogResumeText;
        }

        public string GetBoardLogDetailText()
        {
            return BoardLogDetailText;
        }
    }
}
