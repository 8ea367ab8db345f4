/*
 * Holds two strings for a web page dialog on top of the base settings, so ShowHookDialog starts
 * true and EnablePlayback starts false.
 */
using System;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    /// <summary>
    /// Marked again because the Serializable attribute is not inherited from the base class.
    /// </summary>
    [Serializable]
    public class WebPageDialogParams : BaseDialogParams
    {
        /// <summary>
        /// KeySequence and MacroFile both stay null until set.
        /// </summary>
        string keySequence;
        public string KeySequence
        {
            get { return this.keySequence; }
            set { this.keySequence = value; }
        }

        string macroFile;
        public string MacroFile
        {
            get { return this.macroFile; }
            set { this.macroFile = value; }
        }

        public WebPageDialogParams()
        {

        }
    }
}
