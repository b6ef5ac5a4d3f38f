#region

using System;
using System.Linq;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Entities
{
    /// <summary>
    /// Represents a rule Analysis result detail.
    /// </summary>
    public class ResultDetail
    {
        /// <summary>
        /// The constant
        /// </summary>
        public const string AdditiveXPathsReplacement = "1=1";

        /// <summary>
        /// Gets or sets the type of the result.
        /// </summary>
        /// <value>
        /// The type of the result.
        /// </value>
        public ResultLevel ResultType { get; internal set; }

        /// <summary>
        /// Gets or sets the type of the detail.
        /// </summary>
        /// <value>
        /// The type of the detail.
        /// </value>
        public ReferenceType ReferenceType { get; internal set; }

        /// <summary>
        /// Gets or sets the line.
        /// </summary>
        /// <value>
        /// The line.
        /// </value>
        public int Line { get; internal set; }

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>
        /// The column.
        /// </value>
        public int Column { get; internal set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length { get; internal set; }

        /// <summary>
        /// Gets the code of the previous state.
        /// </summary>
        /// <value>
        /// The previous state code.
        /// </value>
        public string OriginalCode { get; internal set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; internal set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public bool IsLegacyId { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultDetail"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        /// <param name="line">The line.</param>
        /// <param name="column">The column.</param>
        /// <param name="length">The length.</param>
        public ResultDetail(ResultLevel type, string message, int line, int column, int length)
        {
            ResultType = type;
            Message = message;
            Line = line;
            Column = column;
            Length = length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultDetail"/> class.
        /// </summary>
        public ResultDetail()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultDetail"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        public ResultDetail(ResultLevel type, string message)
        {
            ResultType = type;
            Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultDetail"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public ResultDetail(ResultLevel type)
        {
            ResultType = type;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return
                $"[{ResultType}:{ReferenceType}] ({Line},{Column}): {OriginalCode} - {Message}";
        }

        /// <summary>
        /// Solves the message.
        /// </summary>
        /// <param name="failMessage">The fail message.</param>
        public void SolveMessage(string failMessage)
        {
            // All three line ending styles are split on. "\r\n" is listed first so it is not
            // broken into two empty pieces.
            var lines = failMessage.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
            lines.ForEach(line =>
                          {
                              // Any line containing "Position:" sets Line and Column instead of
                              // being added to Message. If several such lines appear, the last one
                              // wins.
                              if (line.Contains("Position:"))
                              {
                                  SetPosition(line);
                                  return;
                              }
                              SetMessageLine(line);
                          });
        }

        /// <summary>
        /// Sets the message line.
        /// </summary>
        /// <param name="line">The line.</param>
        private void SetMessageLine(string line)
        {
            // Message is appended to with a "\n" after each line, so an existing message from the
            // constructor is kept in front. A null Message starts as empty.
            Message += line + "\n";
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="line">The line.</param>
        private void SetPosition(string line)
        {
            // The text after "Position:" must contain a comma. Without one, position[1] throws
            // IndexOutOfRangeException.
            var position = line.Replace("Position:", "").Split(new[] { "," }, StringSplitOptions.None);
            Line = PositionParse(position[0]);
            Column = PositionParse(position[1]);
        }

        /// <summary>
        /// Parses the position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        private int PositionParse(string position)
        {
            int parseResultado;
            // int.TryParse accepts the surrounding spaces left after the split, so " 3" parses as
            // 3.
            if(int.TryParse(position, out parseResultado))
                return parseResultado;

            return 0; //A 0 index position means an error
        }
    }
}
