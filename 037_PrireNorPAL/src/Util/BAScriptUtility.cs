/*
 * Evaluates an expression as JScript on one engine shared by all calls, returning null after
 * printing the stack trace if evaluation throws.
 */
using System;
using Microsoft.JScript.Vsa;
using Microsoft.JScript;

namespace PrireNor.PAL.Util
{
    public class BAScriptUtility
    {
        private static VsaEngine engine = VsaEngine.CreateEngine();
        public BAScriptUtility()
        {
        }

        public static object evalExpression(string expression)
        {
            try
            {
                // The replacement is case-insensitive, so ' and ' also becomes ' && '.
                expression = CommonUtil.replaceAll(expression, " AND ", " && ", true);
                expression = CommonUtil.replaceAll(expression, " OR ", " || ", true);
                object result = Eval.JScriptEvaluate(expression, null, engine);

                return result;
            }
            catch (Exception e)
            {
                Console.Out.WriteLine(e.StackTrace);
            }
            return null;
        }
    }
}
