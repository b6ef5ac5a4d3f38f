using System.Collections.Generic;

namespace PrireNor.Commons.ProgressStatus
{
    /// <summary>
    /// Progress reporting for long tasks, in one of two modes. Infinite loop mode has no known end.
    /// Step mode moves CurrentValue from MinimumValue toward MaximumValue by IncrementStepValue;
    /// for example, min 0, max 100 and step 10 reach the end after ten PerformStep calls.
    /// IsInitialized reports whether one of the two Initialize methods has been called.
    /// </summary>
    public interface IProgressStatus
    {
        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        int MaximumValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        int MinimumValue { get; set; }

        /// <summary>
        /// Gets or sets the maximum value expected.
        /// </summary>
        /// <value>The maximum value expected.</value>
        int MaximumValueExpected { get; set; }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        /// <value>The current value.</value>
        int CurrentValue { get; set; }

        /// <summary>
        /// Gets or sets the increment step value.
        /// </summary>
        /// <value>The increment step value.</value>
        int IncrementStepValue { get; set; }

        /// <summary>
        /// Performs the step.
        /// </summary>
        void PerformStep();
      
        /// <summary>
        /// Gets a value indicating whether this instance is infinite loop mode.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is infinite loop mode; otherwise, <c>false</c>.
        /// </value>
        bool IsInfiniteLoopMode { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        bool IsInitialized { get; }

        /// <summary>
        /// Initializes the in infinite loop mode.
        /// </summary>
        void InitializeInInfiniteLoopMode();

        /// <summary>
        /// Initializes the in step mode.
        /// </summary>
        void InitializeInStepMode(int minimumValue, int maximumValue, int incrementStepValue, int currentValue);

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the current message.
        /// </summary>
        /// <value>The current message.</value>
        string CurrentMessage { get; set; }

        /// <summary>
        /// Gets or sets the current sub message.
        /// </summary>
        /// <value>The current sub message.</value>
        string CurrentSubMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is board log active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is board log active; otherwise, <c>false</c>.
        /// </value>
        bool IsBoardLogActive { get; set; }

        /// <summary>
        /// Gets or sets the board log resume text.
        /// </summary>
        /// <value>The board log resume text.</value>
        string BoardLogResumeText { get; set; }

        /// <summary>
        /// Gets or sets the board log detail text.
        /// </summary>
        /// <value>The board log detail text.</value>
        string BoardLogDetailText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [keep current message history].
        /// </summary>
        /// <value><c>true</c> if [keep current message history]; otherwise, <c>false</c>.</value>
        bool KeepCurrentMessageHistory { get; set; }

        /// <summary>
        /// Gets the current messages history.
        /// </summary>
        /// <value>The current messages history.</value>
        List<string> CurrentMessagesHistory { get; }
        /// <summary>
        /// Returns the current message put together with the sub message, for a single line of
        /// display.
        /// </summary>
        string GetFullCurrentMessage();

        /// <summary>
        /// Returns the summary text of the board log, which is meant to be used while
        /// IsBoardLogActive is true.
        /// </summary>
        string GetBoardLogResumeText();

        /// <summary>
        /// Returns the detailed text of the board log, the longer counterpart of the summary text.
        /// </summary>
        string GetBoardLogDetailText();
    }
}
