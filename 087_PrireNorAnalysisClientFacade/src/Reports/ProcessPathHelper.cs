/*
 * Groups case transitions into distinct paths. GetAllPaths walks the rows in order, collecting
 * transition ids until idCase changes; RegisterCasePath then codes the list as comma-joined text
 * and files the case under that key in a Hashtable of PathInformation. Rows must be grouped by
 * case and ordered by transition, since only adjacent rows are combined.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	internal class ProcessPathHelper
	{
		public Hashtable GetAllPaths(DataTable dtTransitions)
		{
			int currentIdCase = -1;
			Hashtable allPaths = new Hashtable();
			List<int> casePath = new List<int>();

			for (int i = 0; i < dtTransitions.Rows.Count; i++)
			{
				DataRow row = dtTransitions.Rows[i];
				int idCase = Convert.ToInt32(row["idCase"]);
				int idTransition = Convert.ToInt32(row["idTransition"]);

				// On the first row this registers case -1 with an empty list, which adds nothing.
				if (idCase != currentIdCase)
				{
					RegisterCasePath(currentIdCase, casePath, allPaths);
					currentIdCase = idCase;
					casePath.Clear();
				}

				casePath.Add(idTransition);
			}

			// The last case has no later change of id, so it is registered here; an empty table
			// yields an empty Hashtable.
			if (dtTransitions.Rows.Count > 0)
			{
				RegisterCasePath(currentIdCase, casePath, allPaths);
			}

			return allPaths;
		}

		private void RegisterCasePath(int idCase, List<int> casePath, Hashtable allPaths)
		{
			if (casePath.Count > 0)
			{
				string path = GetCodedPath(casePath);
				if (!allPaths.ContainsKey(path))
				{
					// New paths are numbered by first appearance: rows
					// (1,10),(1,11),(2,10),(2,11),(3,12) give "10,11" as number 0 with cases 1 and
					// 2, and "12" as number 1.
					PathInformation pathInfo = new PathInformation(allPaths.Count, path);
					allPaths.Add(path, pathInfo);
				}

				((PathInformation)allPaths[path]).AddCase(idCase);
			}
		}

		private string GetCodedPath(List<int> transitions)
		{
			string path = string.Empty;
			for (int i = 0; i < transitions.Count; i++)
			{
				int idTransition = transitions[i];
				if (i > 0)
				{
					path += ",";
				}
				path += idTransition;
			}
			return path;
		}
	}
}
