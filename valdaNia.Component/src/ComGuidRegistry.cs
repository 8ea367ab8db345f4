/*
 * Holds shared GUID values for COM interop work. Ten are parsed from fixed literal strings and
 * three are read from interop interface types, and all of them are set together when the class is
 * first used.
 */
using System;
using valdaNia.Core.ComInterop.Interfaces;

static class ComGuidRegistry
{
	public static Guid ComGuid01 = new Guid("e5606b9c-058e-11d5-bd51-b6f8f3a9c82b");
	public static Guid ComGuid02 = new Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D");
	public static Guid ComGuid03 = new Guid("7d2ad36f-f855-48e2-8af1-ab3c33704a8c");
	/// <summary>
	/// Guid's string constructor accepts the braced form as well as the bare hyphenated form, so
	/// this spelling gives an ordinary value like the others.
	/// </summary>
	public static Guid ComGuid04 = new Guid("{0000010B-0000-0000-C000-000000000046}");
	public static Guid ComGuid05 = new Guid("9df2ec58-14c2-4647-ba4e-f2f2d70f44c9");
	public static Guid ComGuid06 = new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39");
	public static Guid ComGuid07 = new Guid("0002DF01-0000-0000-C000-000000000046");
	/// <summary>
	/// Type.GUID returns the identifier declared on each interop interface, so these three values
	/// follow the interface declarations rather than copied literals.
	/// </summary>
	public static Guid OleWindowIid = typeof(IOleWindow).GUID;
	public static Guid NewWindowManagerIid = typeof(INewWindowManager).GUID;
	public static Guid OleCommandTargetIid = typeof(IOleCommandTarget).GUID;
	public static Guid ComGuid08 = new Guid("8a40dfe0-4afc-11d3-8fe1-00105ad9f3fc");
	public static Guid ComGuid09 = new Guid("baadd1c4-2b47-4c34-b328-000ed9146d3b");
	public static Guid ComGuid10 = new Guid("321d6968-d24c-4d96-ac95-b3369662ca7b");
}
