/*
 * Script step that registers or releases named entries in the automation context's keyed
 * collection. The regex captures a kind, a name and an optional state. PersistentName or
 * TemporaryName gives a name only when the kind matches its own table string. Execute tries the
 * persistent form first, then the temporary one, and throws if neither gives a name.
 */
using System.Text.RegularExpressions;

internal sealed class ToggleRule : PageStep
{
	private static Regex pattern;

	private string persistentName;

	private string temporaryName;

	static ToggleRule()
	{
	}

	public override string GetName()
	{
		return StringTable.act(-1313140286);
	}

	protected override Regex CreatePattern()
	{
		if (ToggleRule.pattern == null)
		{
			ToggleRule.pattern = new Regex(StringTable.act(-1313140270), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		}

		return ToggleRule.pattern;
	}

	public bool? ParseState()
	{
		// The value is upper-cased before comparing, so the captured state matches in any letter
		// case. An empty or unrecognised value returns null, which Execute treats as a toggle.
		string state = this.GetMatchGroups()[StringTable.act(-1313140431)].Value.ToUpperInvariant();
		if (state == StringTable.act(-1313140479))
		{
			return true;
		}

		if (state == StringTable.act(-1313140459))
		{
			return false;
		}

		return null;
	}

	public string PersistentName()
	{
		// Computed once when the kind matches. If it does not match, the field stays null and the
		// check runs again on every call. The name is decoded before it is expanded.
		if (this.persistentName == null && StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()[StringTable.act(-1313140504)].Value, StringTable.act(-1313121589)))
		{
			this.persistentName = this.GetMatchGroups()[StringTable.act(-1313140490)].Value;
			this.persistentName = StringExtensions.DecodeRegexPattern(this.persistentName, false);
			this.persistentName = MacroHost.GetInstance().GetAutomationHost().akc().afp(this.persistentName, false);
		}

		return this.persistentName;
	}

	public string TemporaryName()
	{
		if (this.temporaryName == null && StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()[StringTable.act(-1313140504)].Value, StringTable.act(-1313140539)))
		{
			this.temporaryName = this.GetMatchGroups()[StringTable.act(-1313140490)].Value;
			this.temporaryName = StringExtensions.DecodeRegexPattern(this.temporaryName, false);
			this.temporaryName = MacroHost.GetInstance().GetAutomationHost().akc().afp(this.temporaryName, false);
		}

		return this.temporaryName;
	}

	protected override void Execute()
	{
		ExecutionContext context = MacroHost.GetInstance().GetAutomationHost();
		string key;
		// Keys are upper-cased with the invariant culture, so names that differ only in letter
		// case share one entry.
		if (!string.IsNullOrEmpty(this.PersistentName()))
		{
			key = this.PersistentName().ToUpperInvariant();
			bool exists = context.amr().ContainsKey(key);
			bool? state = this.ParseState();
			// With no explicit state the step toggles: a missing entry is added and an existing
			// one is released. For example, a first run with no state adds the entry and a second
			// run releases it.
			bool enable = state.HasValue ? state.Value : !exists;
			if (enable)
			{
				if (exists)
				{
					// Enabling an entry that already exists fails with code -1600, as does
					// disabling a missing one below.
					throw new SaveAsException(this, string.Format(StringTable.act(-1313140519), this.PersistentName()), -1600);
				}

				context.amr().Add(key, new CacheItem(this.PersistentName(), false));
				return;
			}

			if (!exists)
			{
				throw new SaveAsException(this, string.Format(StringTable.act(-1313140599), this.PersistentName()), -1600);
			}

			// Releasing passes the item's lifetime on to the context's akn call.
			CacheItem item = context.amr()[key];
			item.Release();
			context.akn(item.GetLifetime());
			return;
		}

		if (!string.IsNullOrEmpty(this.TemporaryName()))
		{
			key = this.TemporaryName().ToUpperInvariant();
			// Temporary names are only ever added. Any existing key with the same name, persistent
			// or temporary, fails with -1600.
			if (context.amr().ContainsKey(key))
			{
				throw new SaveAsException(this, string.Format(StringTable.act(-1313140519), this.TemporaryName()), -1600);
			}

			// Created with true as the second argument, where persistent entries use false. Its
			// lifetime goes to akn right after the add.
			CacheItem item = new CacheItem(this.TemporaryName(), true);
			context.amr().Add(key, item);
			context.akn(item.GetLifetime());
			return;
		}

		// Reached when the kind group matches neither form or the resulting name is empty.
		throw new ScriptException(StringTable.act(-1313140622));
	}
}
