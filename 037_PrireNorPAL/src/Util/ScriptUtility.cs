/*
 * Evaluates a string as JScript through a newly created VsaEngine. Any exception is written to the
 * console and null is returned, which cannot be told apart from a null result.
 */
using System;

namespace PrireNor.PAL.Util
{
	public class ScriptUtility
	{
		public ScriptUtility()
		{
		}

		public static Object evalExpression(System.String expression)
		{
			try
			{
                Microsoft.JScript.Vsa.VsaEngine engine = Microsoft.JScript.Vsa.VsaEngine.CreateEngine();
				Object res = Microsoft.JScript.Eval.JScriptEvaluate(expression, null, engine);
				engine.Close();
				return (res);
			}
			catch (Exception ex)
			{
				Console.Out.WriteLine(ex.StackTrace);
				return null;
			}
		}
	}
}
