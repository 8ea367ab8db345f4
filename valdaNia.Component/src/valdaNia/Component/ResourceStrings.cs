using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;
	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(ResourceStrings.resourceMan, null))
		{
			ResourceManager resourceManager = new ResourceManager("valdaNia.Component.Resources", typeof(ResourceStrings).Assembly);
			ResourceStrings.resourceMan = resourceManager;
		}
		return ResourceStrings.resourceMan;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return ResourceStrings.resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo value)
	{
		ResourceStrings.resourceCulture = value;
	}

	/// <summary>
	/// Hidden strings: the id names an entry of this assembly's own string table, which the tree
	/// does not hold. Nothing is decoded here: the resource manager reports the missing table.
	/// </summary>
	internal static string LookupString(int id)
	{
		return ResourceStrings.GetResourceManager().GetString(id.ToString(CultureInfo.InvariantCulture), ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString01()
	{
		return ResourceStrings.GetResourceManager().GetString("AboutNotAvailableMessage", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString02()
	{
		return ResourceStrings.GetResourceManager().GetString("AboutNotAvailableTitle", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString03()
	{
		return ResourceStrings.GetResourceManager().GetString("AbsoluteFilePathMessage", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString04()
	{
		return ResourceStrings.GetResourceManager().GetString("AbsoluteFilePathTitle", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString05()
	{
		return ResourceStrings.GetResourceManager().GetString("FileSelectionInstruction", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString06()
	{
		return ResourceStrings.GetResourceManager().GetString("FileSelector", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString07()
	{
		return ResourceStrings.GetResourceManager().GetString("FolderSelectionInstruction", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString08()
	{
		return ResourceStrings.GetResourceManager().GetString("FolderSelector", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString09()
	{
		return ResourceStrings.GetResourceManager().GetString("InvalidValdaniaIniPathMessage", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString10()
	{
		return ResourceStrings.GetResourceManager().GetString("InvalidValdaniaIniPathTitle", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString11()
	{
		return ResourceStrings.GetResourceManager().GetString("InvalidSizeMessage", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString12()
	{
		return ResourceStrings.GetResourceManager().GetString("InvalidSizeTitle", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString13()
	{
		return ResourceStrings.GetResourceManager().GetString("MakeValdaniaIniDefaultPathMessage", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString14()
	{
		return ResourceStrings.GetResourceManager().GetString("MakeValdaniaIniDefaultPathTitle", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString15()
	{
		return ResourceStrings.GetResourceManager().GetString("RunFilesAndFolders", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString16()
	{
		return ResourceStrings.GetResourceManager().GetString("SizeChanged", ResourceStrings.resourceCulture);
	}

	internal static string GetLocalizedString17()
	{
		return ResourceStrings.GetResourceManager().GetString("TestDialog", ResourceStrings.resourceCulture);
	}
}
