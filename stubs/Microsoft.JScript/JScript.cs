// Stand-in for Microsoft.JScript (the JScript .NET engine of the .NET Framework, absent from
// Mono): only the members valdaNia.Core calls. JScriptCodeProvider "compiles" a script by running
// it in the Jint JavaScript interpreter and emitting a class DynamicClass (as JScript names the
// class of top-level functions) whose methods call the script's functions in that interpreter.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Jint;
using Jint.Native;
using Jint.Runtime;

namespace Microsoft.JScript
{
    public class JScriptCodeProvider : CodeDomProvider
    {
        public override CompilerResults CompileAssemblyFromSource(CompilerParameters options, params string[] sources)
        {
            var results = new CompilerResults(options.TempFiles);
            var engine = new Engine();
            var builtIn = new HashSet<string>(new Engine().Global.GetOwnPropertyKeys().Select(k => k.ToString()));
            try
            {
                foreach (var source in sources)
                    engine.Execute(source);
            }
            catch (Exception ex) when (ex is JavaScriptException || ex is JintException || ex.GetType().Namespace.StartsWith("Acornima", StringComparison.Ordinal))
            {
                results.Errors.Add(new CompilerError(string.Empty, 0, 0, "JS1001", ex.Message));
                return results;
            }

            var functions = engine.Global.GetOwnPropertyKeys()
                .Select(k => k.ToString())
                .Where(name => !builtIn.Contains(name) && engine.GetValue(name) is Jint.Native.Function.Function)
                .ToList();

            int id = ScriptHost.Register(engine);
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("JScript" + id), AssemblyBuilderAccess.Run);
            var type = assembly.DefineDynamicModule("JScript" + id).DefineType("DynamicClass", TypeAttributes.Public | TypeAttributes.Class);
            type.DefineDefaultConstructor(MethodAttributes.Public);
            var call = typeof(ScriptHost).GetMethod(nameof(ScriptHost.Call));
            foreach (var name in functions)
            {
                int count = (int)TypeConverter.ToNumber(((Jint.Native.Function.Function)engine.GetValue(name)).Get("length"));
                var method = type.DefineMethod(name, MethodAttributes.Public, typeof(object), Enumerable.Repeat(typeof(object), count).ToArray());
                var il = method.GetILGenerator();
                il.Emit(OpCodes.Ldc_I4, id);
                il.Emit(OpCodes.Ldstr, name);
                il.Emit(OpCodes.Ldc_I4, count);
                il.Emit(OpCodes.Newarr, typeof(object));
                for (int i = 0; i < count; i++)
                {
                    il.Emit(OpCodes.Dup);
                    il.Emit(OpCodes.Ldc_I4, i);
                    il.Emit(OpCodes.Ldarg, i + 1);
                    il.Emit(OpCodes.Stelem_Ref);
                }
                il.Emit(OpCodes.Call, call);
                il.Emit(OpCodes.Ret);
            }
            type.CreateType();
            results.CompiledAssembly = assembly;
            return results;
        }

        [Obsolete]
        public override ICodeGenerator CreateGenerator()
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        public override ICodeCompiler CreateCompiler()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Keeps the interpreters of the compiled scripts and runs their functions for DynamicClass.
    /// </summary>
    public static class ScriptHost
    {
        private static readonly List<Engine> engines = new List<Engine>();

        internal static int Register(Engine engine)
        {
            lock (engines)
            {
                engines.Add(engine);
                return engines.Count - 1;
            }
        }

        public static object Call(int id, string name, object[] arguments)
        {
            Engine engine;
            lock (engines)
                engine = engines[id];
            try
            {
                JsValue result = engine.Invoke(name, arguments);
                return result.IsUndefined() || result.IsNull() ? null : result.ToObject();
            }
            catch (Exception ex) when (ex is JavaScriptException || ex is JintException || ex.GetType().Namespace.StartsWith("Acornima", StringComparison.Ordinal))
            {
                throw new JScriptException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// A script's error (syntax, reference, a value thrown by the script).
    /// </summary>
    public class JScriptException : Exception
    {
        public JScriptException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
