/*
 * Compiles, once on first use of the type, a small JScript .NET function that passes its string
 * argument to eval. The instance it keeps is of the type named DynamicClass in the assembly
 * compiled in memory. Eval and EvalRaw call that function by reflection on that single shared
 * instance.
 */
using System;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.JScript;

namespace valdaNia.Core.att_ups
{
    sealed class JavaScriptEvaluator
    {
        private static object instance;
        private static Type type;
        private static readonly string source;

        static JavaScriptEvaluator()
        {
            instance = null;
            type = null;
            source = @"function __jsEval(szss){
return eval(szss);
}";
            {
                JScriptCodeProvider provider = new JScriptCodeProvider();
                CompilerParameters parameters = new CompilerParameters();
                parameters.GenerateExecutable = false;
                parameters.GenerateInMemory = true;
                type = provider.CompileAssemblyFromSource(parameters, source).CompiledAssembly.GetType("DynamicClass");
                instance = Activator.CreateInstance(type);
            }
        }

        public static string Eval(string code)
        {
            object result = EvalRaw(code);
            // A null result becomes an empty string, and any other result is converted with
            // ToString.
            return ((((result != null)) ? result.ToString() : string.Empty));
        }

        public static object EvalRaw(string code)
        {
            try {
                return (type.InvokeMember("__jsEval", BindingFlags.InvokeMethod, null, JavaScriptEvaluator.instance, new object[] { code }));
            }
            catch (Exception e) {
                // InvokeMember wraps an exception thrown inside the invoked method in a
                // TargetInvocationException. Rethrowing its InnerException lets the script's own
                // error reach the caller.
                throw e.InnerException;
            }
        }
    }
}
