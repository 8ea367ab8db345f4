/*
 * Lets a caller close a dialog window or pause for some milliseconds.
 */
namespace valdaNia.Core.Interfaces
{
    public interface IExtraKeyCommandsHandler
    {
        void CloseDialogWindow();
        void Wait(int milliseconds);
    }
}
