/*
 * Evaluates text expressions through a JScript class that is compiled in memory once, when the
 * type is first used. The static constructor compiles the source held in the string table and
 * creates one instance of the named type. Every Evaluate call invokes one method on that shared
 * instance by reflection.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Microsoft.JScript;

internal sealed class ScriptBridge
{
    private static object scriptInstance;
    private static Type scriptType;
    private static readonly string scriptSource;

    static ScriptBridge()
    {
        ScriptBridge.scriptInstance = (object)null;
        ScriptBridge.scriptType = (Type)null;
        ScriptBridge.scriptSource = StringTable.act(-1313122265);
        JScriptCodeProvider scriptCodeProvider = new JScriptCodeProvider();
        CompilerParameters options = new CompilerParameters() { GenerateExecutable = false, GenerateInMemory = true };
        CompilerResults compilerResults = scriptCodeProvider.CompileAssemblyFromSource(options, new string[1]
        {
            ScriptBridge.scriptSource
        });
        Assembly compiledAssembly = compilerResults.CompiledAssembly;
        ScriptBridge.scriptType = compiledAssembly.GetType(StringTable.act(-1313121473));
        // This one instance serves all callers, so any state the script keeps persists between
        // calls.
        ScriptBridge.scriptInstance = Activator.CreateInstance(ScriptBridge.scriptType);
    }

    public static string EvaluateText(string expression)
    {
        object obj = ScriptBridge.Evaluate(expression);
        // A null result is returned as an empty string.
        if (obj != null)
            return obj.ToString();
        return string.Empty;
    }

    public static object Evaluate(string expression)
    {
        object result;
        try
        {
            object[] args = new object[1];
            args[0] = (object)expression;
            result = ScriptBridge.scriptType.InvokeMember(StringTable.act(-1313121531), BindingFlags.InvokeMethod, (Binder)null, ScriptBridge.scriptInstance, args);
        }
        catch (Exception ex)
        {
            // Reflection wraps exceptions thrown by the invoked method in a
            // TargetInvocationException; rethrowing the inner exception hands callers the script's
            // own error.
            throw ex.InnerException;
        }
        return result;
    }
}
