using System.ServiceModel;

namespace valdaNia.WinUI.Common.WebServices.RecordingSurvey
{
    /// <summary>
    /// Client contract of the replay-error survey web service (an ASMX SOAP service) that
    /// SurveyHelper sends its rows to.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface IRecSurveySvc
    {
        [OperationContract]
        void AddSurveyDataRow(SurveyDataRow row);
    }
}
