using System.Runtime.Serialization;

namespace valdaNia.WinUI.Common.WebServices.RecordingSurvey
{
    /// <summary>
    /// One survey row: the failing macro, where and in which browser it failed, and how to reach the
    /// user.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class SurveyDataRow
    {
        [DataMember] public string strMacroText { get; set; }
        [DataMember] public string strUrl { get; set; }
        [DataMember] public string strReplayErr { get; set; }
        [DataMember] public string strBrowserType { get; set; }
        [DataMember] public string strValdaNiaVersion { get; set; }
        [DataMember] public string strBrowserVersion { get; set; }
        [DataMember] public int nLicenceType { get; set; }
        [DataMember] public int nErrorCode { get; set; }
        [DataMember] public string strContactInfo { get; set; }
    }
}
