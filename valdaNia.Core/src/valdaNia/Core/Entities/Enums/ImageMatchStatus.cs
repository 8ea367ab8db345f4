/*
 * Image match results where Found is 0, and members 1 through 9 report the other outcomes.
 */
namespace valdaNia.Core.Entities.Enums
{
    public enum ImageMatchStatus
    {
        Found = 0,
        NotFound = 1,
        FileNotFound = 2,
        IllegalImageSize = 3,
        InternalError = 4,
        RegionMoreImage = 5,
        RegionLessQuery = 6,
        RegionNotRectangle = 7,
        NotEnoughMemory = 8,
        RegionOutside = 9
    }
}
