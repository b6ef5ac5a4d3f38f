#region

using System.Collections.Generic;
using GOLD;
using Prirenor.RulesAnalysis.StaticAnalysis.Entities;

#endregion

namespace Prirenor.RulesAnalysis.StaticAnalysis.Expand
{
    /// <summary>
    /// Represents the analysis details generator
    /// </summary>
    internal class AnalysisResultDetailGenerator
    {
        /// <summary>
        /// Gets the analysis detail.
        /// </summary>
        /// <value>
        /// The details.
        /// </value>
        internal List<ResultDetail> Details { get; private set; }

        /// <summary>
        /// Gets the replacements.
        /// </summary>
        /// <value>
        /// The replacements.
        /// </value>
        internal List<Replacement> Replacements { get; private set; }

        /// <summary>
        /// Gets the xpaths.
        /// </summary>
        /// <value>
        /// The replacements.
        /// </value>
        internal List<Replacement> AdditiveXPaths { get; private set; }

        /// <summary>
        /// Gets the total xpaths.
        /// </summary>
        /// <value>
        /// The Xpaths.
        /// </value>
        internal int TotalXpaths { get; private set; }

        /// <summary>
        /// Gets the total references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        internal int TotalReferences { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisResultDetailGenerator"/> class.
        /// </summary>
        internal AnalysisResultDetailGenerator()
        {
            Replacements = new List<Replacement>();
            Details = new List<ResultDetail>();
            AdditiveXPaths = new List<Replacement>();
            TotalXpaths = 0;
            TotalReferences = 0;
        }

        /// <summary>
        /// Adds a Replacement to Details.
        /// </summary>
        /// <param name="detailType">Type of the detail.</param>
        /// <param name="position">The position of the reference within the code.</param>
        /// <param name="reference">The reference.</param>
        /// <param name="originalCode">The original reference code.</param>
        /// <param name="isLegacyId">The is legacy identifier.</param>
        internal Replacement AddSucess(ReferenceType detailType, Position position, string originalCode, System.Guid reference, bool isLegacyId = false)
        {
            // The Type string must be "xpath" or "ref", because ExpressionReplacer branches on
            // these literals. Every ReferenceType other than XPath becomes "ref", AdditiveXPath
            // included.
            var replacement = new Replacement
                                  {
                                      Type = detailType == ReferenceType.XPath ? "xpath" : "ref",
                                      Reference = reference,
                                      Line = position.Line,
                                      Column = position.Column,
                                      OriginalCode = originalCode,
                                      Length = originalCode.Length,
                                  };
            // This goes through the overload below, so the totals and the Info detail stay in step
            // with Replacements.
            AddSucess(detailType, replacement, isLegacyId);
            return replacement;
        }

        /// <summary>
        /// Adds a Replacement to Details.
        /// </summary>
        /// <param name="detailType">Type of the detail.</param>
        /// <param name="replacement">The replacement.</param>
        /// <param name="isLegacyId">The is legacy identifier.</param>
        internal void AddSucess(ReferenceType detailType, Replacement replacement, bool isLegacyId = false)
        {
            Replacements.Add(replacement);

            // These totals must equal the number of replacements of each type. ExpressionReplacer
            // counts ids down from them, and a mismatch would give negative or duplicate ids.
            if (replacement.Type == "xpath")
                TotalXpaths++;
            else TotalReferences++;

            var detail = new ResultDetail
                             {
                                 ResultType = ResultLevel.Info,
                                 ReferenceType = detailType,
                                 Line = replacement.Line,
                                 Column = replacement.Column,
                                 Length = replacement.Length,
                                 OriginalCode = replacement.OriginalCode,
                                 IsLegacyId = isLegacyId
                             };
            Details.Add(detail);
        }

        /// <summary>
        /// Adds to Details a Warning ResultType rule analysis result detail.
        /// </summary>
        /// <param name="detailType">Type of the detail.</param>
        /// <param name="position">The position within the code.</param>
        /// <param name="originalCode">The original reference code.</param>
        /// <param name="message">The message.</param>
        /// <param name="isLegacyId">The is legacy identifier.</param>
        internal void AddWarning(ReferenceType detailType, Position position, string originalCode, string message, bool isLegacyId = false)
        {
            // Warnings for xpath kinds shift the column by one, which success entries do not do.
            var isXpathType = detailType == ReferenceType.XPath || detailType == ReferenceType.AdditiveXPath;
            var detail = new ResultDetail
                             {
                                 ResultType = ResultLevel.Warning,
                                 ReferenceType = detailType,
                                 Line = position.Line,
                                 Column = position.Column + (isXpathType ? 1 : 0),
                                 Length = originalCode.Length,
                                 OriginalCode = originalCode,
                                 Message = message ?? "Reference not found",
                                 IsLegacyId = isLegacyId
                             };
            Details.Add(detail);
        }

        /// <summary>
        /// Adds to Details a Info ResultType rule analysis result detail.
        /// </summary>
        /// <param name="detailType">Type of the detail.</param>
        /// <param name="position">The position within the source code.</param>
        /// <param name="originalCode">The original source code reference.</param>
        /// <param name="message">The message.</param>
        internal void AddInfo(ReferenceType detailType, Position position, string originalCode, string message)
        {
            // This uses the same one-column shift for xpath kinds as AddWarning, so Info entries
            // line up with warnings.
            var isXpathType = detailType == ReferenceType.XPath || detailType == ReferenceType.AdditiveXPath;
            var detail = new ResultDetail
            {
                ResultType = ResultLevel.Info,
                ReferenceType = detailType,
                Line = position.Line,
                Column = position.Column + (isXpathType ? 1 : 0),
                Length = originalCode.Length,
                OriginalCode = originalCode,
                Message = message ?? "Library found",
                IsLegacyId = false
            };
            Details.Add(detail);
        }

        /// <summary>
        /// replacement for the additive X path.
        /// </summary>
        /// <param name="replacement">The replacement.</param>
        internal void AddAdditiveXPath(Replacement replacement)
        {
            // Additive xpaths are recorded as Info details but are not counted in TotalXpaths, so
            // they never receive a placeholder id.
            var detail = new ResultDetail
                           {
                               ResultType = ResultLevel.Info,
                               ReferenceType = ReferenceType.AdditiveXPath,
                               Line = replacement.Line,
                               Column = replacement.Column,
                               Length = replacement.Length,
                               OriginalCode = replacement.OriginalCode,
                               IsLegacyId = false
                           };
            AdditiveXPaths.Add(replacement);
            Details.Add(detail);
        }
    }
}
