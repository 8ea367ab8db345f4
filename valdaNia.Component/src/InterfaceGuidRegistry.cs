/*
 * Builds 87 read-only GUIDs by looking up a string in StringTable for each integer key and parsing
 * it with Guid's string constructor. The static initialiser sets every field, in textual order,
 * the first time any member of the class is used, so all lookups and parses run at that one moment
 * rather than field by field. If any lookup fails or returns text that is not a valid GUID, the
 * exception surfaces as a TypeInitializationException, and the whole class stays unusable for the
 * rest of the process. The keys are opaque, so the value a field holds is known only from what
 * StringTable returns for it.
 */
using System;

/// <summary>
/// Each field is readonly, so a value stays fixed once the type is initialised, and callers can
/// compare against it repeatedly without another table lookup.
/// </summary>
internal static class InterfaceGuidRegistry
{
	/// <summary>
	/// This initialiser runs first, so a failure inside StringTable itself is raised here before
	/// any later field is attempted.
	/// </summary>
	public static readonly Guid InterfaceGuid01 = new Guid(StringTable.Get(-1313131062));
	public static readonly Guid InterfaceGuid02 = new Guid(StringTable.Get(-1313131103));
	public static readonly Guid InterfaceGuid03 = new Guid(StringTable.Get(-1313131116));
	public static readonly Guid InterfaceGuid04 = new Guid(StringTable.Get(-1313131189));
	public static readonly Guid InterfaceGuid05 = new Guid(StringTable.Get(-1313131202));
	public static readonly Guid InterfaceGuid06 = new Guid(StringTable.Get(-1313131243));
	public static readonly Guid InterfaceGuid07 = new Guid(StringTable.Get(-1313131320));
	public static readonly Guid InterfaceGuid08 = new Guid(StringTable.Get(-1313131329));
	public static readonly Guid InterfaceGuid09 = new Guid(StringTable.Get(-1313131374));
	public static readonly Guid InterfaceGuid10 = new Guid(StringTable.Get(-1313131447));
	public static readonly Guid InterfaceGuid11 = new Guid(StringTable.Get(-1313131460));
	public static readonly Guid InterfaceGuid12 = new Guid(StringTable.Get(-1313131501));
	public static readonly Guid InterfaceGuid13 = new Guid(StringTable.Get(-1313130554));
	public static readonly Guid InterfaceGuid14 = new Guid(StringTable.Get(-1313130563));
	public static readonly Guid InterfaceGuid15 = new Guid(StringTable.Get(-1313130608));
	public static readonly Guid InterfaceGuid16 = new Guid(StringTable.Get(-1313130681));
	public static readonly Guid InterfaceGuid17 = new Guid(StringTable.Get(-1313130694));
	public static readonly Guid InterfaceGuid18 = new Guid(StringTable.Get(-1313130735));
	public static readonly Guid InterfaceGuid19 = new Guid(StringTable.Get(-1313130812));
	public static readonly Guid InterfaceGuid20 = new Guid(StringTable.Get(-1313130821));
	public static readonly Guid InterfaceGuid21 = new Guid(StringTable.Get(-1313130898));
	public static readonly Guid InterfaceGuid22 = new Guid(StringTable.Get(-1313130939));
	/// <summary>
	/// The keys are not in a simple ascending or descending run, so a new field needs its own
	/// StringTable key chosen explicitly rather than worked out from its neighbours.
	/// </summary>
	public static readonly Guid InterfaceGuid23 = new Guid(StringTable.Get(-1313130952));
	public static readonly Guid InterfaceGuid24 = new Guid(StringTable.Get(-1313132049));
	public static readonly Guid InterfaceGuid25 = new Guid(StringTable.Get(-1313132094));
	public static readonly Guid InterfaceGuid26 = new Guid(StringTable.Get(-1313132103));
	public static readonly Guid InterfaceGuid27 = new Guid(StringTable.Get(-1313132180));
	public static readonly Guid InterfaceGuid28 = new Guid(StringTable.Get(-1313132221));
	public static readonly Guid InterfaceGuid29 = new Guid(StringTable.Get(-1313132234));
	public static readonly Guid InterfaceGuid30 = new Guid(StringTable.Get(-1313132307));
	public static readonly Guid InterfaceGuid31 = new Guid(StringTable.Get(-1313132352));
	public static readonly Guid InterfaceGuid32 = new Guid(StringTable.Get(-1313132361));
	public static readonly Guid InterfaceGuid33 = new Guid(StringTable.Get(-1313132438));
	public static readonly Guid InterfaceGuid34 = new Guid(StringTable.Get(-1313132479));
	public static readonly Guid InterfaceGuid35 = new Guid(StringTable.Get(-1313132492));
	public static readonly Guid InterfaceGuid36 = new Guid(StringTable.Get(-1313131541));
	public static readonly Guid InterfaceGuid37 = new Guid(StringTable.Get(-1313131554));
	public static readonly Guid InterfaceGuid38 = new Guid(StringTable.Get(-1313131595));
	public static readonly Guid InterfaceGuid39 = new Guid(StringTable.Get(-1313131672));
	public static readonly Guid InterfaceGuid40 = new Guid(StringTable.Get(-1313131681));
	public static readonly Guid InterfaceGuid41 = new Guid(StringTable.Get(-1313131726));
	public static readonly Guid InterfaceGuid42 = new Guid(StringTable.Get(-1313131799));
	public static readonly Guid InterfaceGuid43 = new Guid(StringTable.Get(-1313131812));
	public static readonly Guid InterfaceGuid44 = new Guid(StringTable.Get(-1313131853));
	public static readonly Guid InterfaceGuid45 = new Guid(StringTable.Get(-1313131930));
	public static readonly Guid InterfaceGuid46 = new Guid(StringTable.Get(-1313131939));
	public static readonly Guid InterfaceGuid47 = new Guid(StringTable.Get(-1313131984));
	/// <summary>
	/// Initialisation is all-or-nothing, so a bad key in the middle of the list blocks access to
	/// the fields above it as well as those below.
	/// </summary>
	public static readonly Guid InterfaceGuid48 = new Guid(StringTable.Get(-1313128985));
	public static readonly Guid InterfaceGuid49 = new Guid(StringTable.Get(-1313128998));
	public static readonly Guid InterfaceGuid50 = new Guid(StringTable.Get(-1313129039));
	public static readonly Guid InterfaceGuid51 = new Guid(StringTable.Get(-1313129116));
	public static readonly Guid InterfaceGuid52 = new Guid(StringTable.Get(-1313129125));
	public static readonly Guid InterfaceGuid53 = new Guid(StringTable.Get(-1313129202));
	public static readonly Guid InterfaceGuid54 = new Guid(StringTable.Get(-1313129243));
	public static readonly Guid InterfaceGuid55 = new Guid(StringTable.Get(-1313129256));
	public static readonly Guid InterfaceGuid56 = new Guid(StringTable.Get(-1313129329));
	public static readonly Guid InterfaceGuid57 = new Guid(StringTable.Get(-1313129374));
	public static readonly Guid InterfaceGuid58 = new Guid(StringTable.Get(-1313129383));
	public static readonly Guid InterfaceGuid59 = new Guid(StringTable.Get(-1313129460));
	public static readonly Guid InterfaceGuid60 = new Guid(StringTable.Get(-1313128477));
	public static readonly Guid InterfaceGuid61 = new Guid(StringTable.Get(-1313128490));
	public static readonly Guid InterfaceGuid62 = new Guid(StringTable.Get(-1313128563));
	public static readonly Guid InterfaceGuid63 = new Guid(StringTable.Get(-1313128608));
	public static readonly Guid InterfaceGuid64 = new Guid(StringTable.Get(-1313128617));
	public static readonly Guid InterfaceGuid65 = new Guid(StringTable.Get(-1313128694));
	public static readonly Guid InterfaceGuid66 = new Guid(StringTable.Get(-1313128735));
	public static readonly Guid InterfaceGuid67 = new Guid(StringTable.Get(-1313128748));
	public static readonly Guid InterfaceGuid68 = new Guid(StringTable.Get(-1313128821));
	public static readonly Guid InterfaceGuid69 = new Guid(StringTable.Get(-1313128834));
	public static readonly Guid InterfaceGuid70 = new Guid(StringTable.Get(-1313128875));
	public static readonly Guid InterfaceGuid71 = new Guid(StringTable.Get(-1313128952));
	public static readonly Guid InterfaceGuid72 = new Guid(StringTable.Get(-1313129985));
	public static readonly Guid InterfaceGuid73 = new Guid(StringTable.Get(-1313130030));
	public static readonly Guid InterfaceGuid74 = new Guid(StringTable.Get(-1313130103));
	public static readonly Guid InterfaceGuid75 = new Guid(StringTable.Get(-1313130116));
	public static readonly Guid InterfaceGuid76 = new Guid(StringTable.Get(-1313130157));
	public static readonly Guid InterfaceGuid77 = new Guid(StringTable.Get(-1313130234));
	public static readonly Guid InterfaceGuid78 = new Guid(StringTable.Get(-1313130243));
	public static readonly Guid InterfaceGuid79 = new Guid(StringTable.Get(-1313130288));
	public static readonly Guid InterfaceGuid80 = new Guid(StringTable.Get(-1313130361));
	public static readonly Guid InterfaceGuid81 = new Guid(StringTable.Get(-1313130374));
	public static readonly Guid InterfaceGuid82 = new Guid(StringTable.Get(-1313130415));
	public static readonly Guid InterfaceGuid83 = new Guid(StringTable.Get(-1313130492));
	public static readonly Guid InterfaceGuid84 = new Guid(StringTable.Get(-1313129477));
	public static readonly Guid InterfaceGuid85 = new Guid(StringTable.Get(-1313129554));
	public static readonly Guid InterfaceGuid86 = new Guid(StringTable.Get(-1313129595));
	/// <summary>
	/// Nothing here checks for duplicates: two keys whose strings parse to the same GUID would give
	/// two fields that compare equal.
	/// </summary>
	public static readonly Guid InterfaceGuid87 = new Guid(StringTable.Get(-1313129608));
}
