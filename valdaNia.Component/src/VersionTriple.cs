/*
 * Holds a three-part version number and orders instances through IComparable; the parameterless
 * constructor yields 0.0.0.
 */
using System;

internal sealed class VersionTriple : IComparable<VersionTriple>
{
    public int Major;
    public int Minor;
    public int Build;

    public VersionTriple(int major, int minor, int build)
    {
        this.Major = major;
        this.Minor = minor;
        this.Build = build;
    }

    public VersionTriple()
    {
        this.Major = 0;
        this.Minor = 0;
        this.Build = 0;
    }

    public int CompareTo(VersionTriple other)
    {
        // Any instance sorts after null.
        if (other == null)
            return 1;
        if (this.Minor != other.Minor)
            return this.Minor - other.Minor;
        return this.Major - other.Major;
    }
}
