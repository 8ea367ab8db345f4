/*
 * Attribute giving a property a key and a description. Both fields start empty, but the
 * constructor overwrites them, so a null argument leaves null.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class PropertyMetadataAttribute : Attribute
{
	private string key = string.Empty;

	private string description = string.Empty;

	public PropertyMetadataAttribute(string key, string description)
	{
		this.key = key;
		this.description = description;
	}

	public string Key()
	{
		return this.key;
	}

	public string Description()
	{
		return this.description;
	}
}
