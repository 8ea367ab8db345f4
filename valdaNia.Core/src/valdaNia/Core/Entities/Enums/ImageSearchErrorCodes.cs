using System.ComponentModel;

namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// Return codes of the native image recognition libraries; zero is success. The IR_STATUS
    /// codes follow the order of ImageMatchStatus, and the Description is the text
    /// OpencvMatcher reports as its last error.
    /// </summary>
    public enum ImageSearchErrorCodes
    {
        [Description("No error")]
        ERRORLEVEL_NONE = 0,
        [Description("The image was not found on the page")]
        IR_STATUS_MATCH_NOT_FOUND = 1,
        [Description("The image file was not found")]
        IR_STATUS_FILE_IMAGE_NOT_FOUND = 2,
        [Description("The image has an illegal size")]
        IR_STATUS_IMAGE_ILLEGAL_SIZE = 3,
        [Description("Internal error of the image recognition")]
        IR_STATUS_INTERNAL_ERROR = 4,
        [Description("Image search error level 1")]
        ERRORLEVEL_ERROR = 11,
        [Description("Image search error level 2")]
        ERRORLEVEL_ERROR2 = 12,
        [Description("Image search error level 3")]
        ERRORLEVEL_ERROR3 = 13,
        [Description("Image search error level 4")]
        ERRORLEVEL_ERROR4 = 14,
        [Description("Image search error level 5")]
        ERRORLEVEL_ERROR5 = 15
    }
}
