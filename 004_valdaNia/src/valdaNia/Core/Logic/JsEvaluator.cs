using Microsoft.JScript;
using Microsoft.JScript.Vsa;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// Evaluates the JavaScript of an EVAL("...") expression with the JScript engine and gives
    /// its value as text.
    /// </summary>
    internal static class JsEvaluator
    {
        public static string Eval(string js)
        {
            VsaEngine engine = VsaEngine.CreateEngine();
            object result = Microsoft.JScript.Eval.JScriptEvaluate(js, engine);
            return Convert.ToString(result, true);
        }
    }
}
