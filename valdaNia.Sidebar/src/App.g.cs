using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class Resources2
{
	private static global::System.Resources.ResourceManager resourceMan;
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	internal static global::System.Resources.ResourceManager GetResourceManager()
	{
		if ((resourceMan == null))
		{
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("valdaNia.Sidebar.Resources", typeof(Resources2).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}
	
	internal static global::System.Globalization.CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(global::System.Globalization.CultureInfo value)
	{
		resourceCulture = value;
	}
}
