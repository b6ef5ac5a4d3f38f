using System;
using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Replacing;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates.Docx
{
	/// <summary>
	/// First find pass over a template: records each tag match and then, in FixRuns, pulls the part
	/// of a tag that Word split into following runs back into the run where the tag starts, so each
	/// tag can be found and replaced inside one run.
	/// </summary>
	internal class DocumentPreRenderGenerator : IReplacingCallback
	{
		private readonly List<Tuple<Run, int>> _matches = new List<Tuple<Run, int>>();

		public ReplaceAction Replacing(ReplacingArgs args)
		{
			var run = args.MatchNode as Run;
			if (run != null)
			{
				_matches.Add(Tuple.Create(run, args.MatchOffset + args.Match.Length));
			}

			return ReplaceAction.Skip;
		}

		/// <summary>
		/// Works from the last match back, so a later tag starting in a run that an earlier tag
		/// spills into is joined first.
		/// </summary>
		public void FixRuns(Document document)
		{
			for (int i = _matches.Count - 1; i >= 0; i--)
			{
				Run run = _matches[i].Item1;
				int missing = _matches[i].Item2 - run.Text.Length;
				Run next = run.NextSibling as Run;
				while (missing > 0 && next != null)
				{
					int take = Math.Min(missing, next.Text.Length);
					run.Text += next.Text.Substring(0, take);
					next.Text = next.Text.Substring(take);
					missing -= take;
					next = next.NextSibling as Run;
				}
			}

			_matches.Clear();
		}
	}
}
