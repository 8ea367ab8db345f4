using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

// The component's own strings. The control imports valdaNia.Core.Properties (the namespace its
// resources had when it was built with the engine), so the class keeps that namespace; it is
// internal to this assembly and read from Resources.resx beside it.
namespace valdaNia.Core.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[DebuggerNonUserCode]
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("valdaNia.Component.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string OnPrompt_NoSubscribersException
		{
			get { return ResourceManager.GetString("OnPrompt_NoSubscribersException", resourceCulture); }
		}

		internal static string Macro___0___not_found_MACRO_EXCEPTION_MESSAGE
		{
			get { return ResourceManager.GetString("Macro___0___not_found_MACRO_EXCEPTION_MESSAGE", resourceCulture); }
		}

		internal static string valdaNiaControl_SetBrowserEmulationMode_CannotFindEmulationMode
		{
			get { return ResourceManager.GetString("valdaNiaControl_SetBrowserEmulationMode_CannotFindEmulationMode", resourceCulture); }
		}

		internal static string valdaNiaControl_SetBrowserEmulationMode_CannotSetEmulationMode
		{
			get { return ResourceManager.GetString("valdaNiaControl_SetBrowserEmulationMode_CannotSetEmulationMode", resourceCulture); }
		}
	}
}
