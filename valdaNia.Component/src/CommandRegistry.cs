/*
 * Maps each command's name to its type: every listed type is created once through its
 * parameterless constructor, cast to PageStep, asked for GetName, and stored under that name.
 */
using System;
using System.Collections.Generic;

public sealed class CommandRegistry : Dictionary<string, Type>
{
	private void RegisterAll()
	{
		Type[] types = new Type[38]
		{
			typeof(CustomValueEditor), typeof(UrlNavigationStep), typeof(StoreValueCommand), typeof(ElementAction), typeof(DelayRule), typeof(fe), typeof(ActionCommandStep), typeof(BrowserRefreshCommand), typeof(RegexDialogHandler), typeof(PromptTagReplacer),
			typeof(BackNavigationPage), typeof(WaitForIdleTask), typeof(VariableAssignCommand), typeof(SettingCommand), typeof(ImageSizeTag), typeof(SaveAsAction), typeof(ScreenshotSaver), typeof(PrintPageCommand), typeof(ToggleRule), typeof(ElementActionStep),
			typeof(FlagCommand), typeof(ImageSearchCommand), typeof(CoordinateCommand), typeof(qb), typeof(PrintCommand), typeof(ExecutionSettings), typeof(DownloadDialogHandler2), typeof(ScreenshotNameCommand), typeof(ContinueDialogHandler), typeof(LoginScriptParser),
			typeof(SecurityDialogHandler), typeof(WebPageDialogHandler), typeof(RegexPageHandler), typeof(TargetResolver), typeof(da), typeof(PatternRule), typeof(FileDownloadTask), typeof(CacheFile)
		};
		RegisterTypes(types);
	}

	private void RegisterTypes(Type[] types)
	{
		Array.ForEach(types, RegisterType);
	}

	private void RegisterType(Type commandType)
	{
		// The cast throws if a listed type is not a PageStep, and CreateInstance throws without a
		// public parameterless constructor; the instance only supplies the name and is then
		// discarded.
		PageStep step = (PageStep)Activator.CreateInstance(commandType);
		// Add throws ArgumentException if two types report the same name.
		Add(step.GetName(), commandType);
	}
}
