namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// IMAGESEARCH ALGORITHM=. The values start at 1: OpencvMatcher subtracts one to get the
    /// native matching method (A is the plain template match).
    /// </summary>
    public enum ImageSearchAlgorithm
    {
        A = 1,
        B = 2,
        Advanced = 3
    }
}
