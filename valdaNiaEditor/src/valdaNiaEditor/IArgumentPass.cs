using System.ServiceModel;

namespace valdaNiaEditor
{
    /// <summary>
    /// This interface has WCF connections to let another instance of this program pass startup arguments
    /// to this currently running one.
    /// </summary>
    [ServiceContract]
    internal interface IArgumentPass
    {
        /// <summary>
        /// This method is called to pass the startup arguments into the running instance of the program.
        /// </summary>
        /// <param name="args">
        /// An array of string arguments that the current instance of the program needs to handle.
        /// </param>
        [OperationContract]
        void ArgumentPass(string[] args);
    }
}
