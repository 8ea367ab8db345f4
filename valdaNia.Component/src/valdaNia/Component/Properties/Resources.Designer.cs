using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

// The control's own strings, read from Resources.resx beside this file. The class sits in the
// control's namespace, so the control's Resources.* names bind here before the engine's
// valdaNia.Core.Properties.Resources, which does not hold them.
namespace valdaNia.Component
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
