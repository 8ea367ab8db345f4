/*
 * Delegate signatures for events about browser attachment, playback and recording progress,
 * titles, prompts, messages, errors, mode changes and clicks. Each takes a sender and an argument
 * object. Some pairs share an argument type, and four take plain EventArgs with no payload.
 */
using System;

namespace valdaNia.Core.Logic
{
    public delegate void NewBrowserAttachedEventHandler(object sender,
                        NewBrowserAttachedEventArgs e);

    public delegate void PlayerWaitProgressEventHandler(object sender,
                        PlayerWaitProgressEventArgs e);

    public delegate void RecorderWaitProgressEventHandler(object sender,
                        RecorderWaitProgressEventArgs e);

    public delegate void ChangeWindowTitleEventHandler(object sender,
                        ChangeTitleEventArgs e);

    /// <summary>
    /// This delegate shares PlayEventArgs with BeforePlayEventHandler, so one method with this
    /// signature can be attached to events of both types.
    /// </summary>
    public delegate void PlayFinishedEventHandler(object sender,
                        PlayEventArgs e);

    public delegate void PlayLoopFinishedEventHandler(object sender,
                        PlayLoopFinishedEventArgs e);

    public delegate void BeforePlayEventHandler(object sender,
                        PlayEventArgs e);

    public delegate void BeforeClearingVariablesEventHandler(
                        object sender,
                        VariablesEventArgs e);

    public delegate void DisplayMessageRequestedEventHandler(
                         object sender,
                         DisplayMessageEventArgs e);

    public delegate void PromptRequestedEventHandler(
                         object sender,
                         PromptRequestedEventArgs e);

    public delegate void MacroExceptionOccurredEventHandler(
                        object sender,
                        MacroExceptionOccurredEventArgs e);

    /// <summary>
    /// This delegate, OldVersionDetectedEventHandler, MacroUpdatedEventHandler and
    /// PasswordRequestedEventHandler take plain EventArgs, so a handler can get context only from
    /// the sender.
    /// </summary>
    public delegate void NagScreenRequestedEventHandler(
                         object sender,
                         EventArgs e);

    public delegate void OldVersionDetectedEventHandler(
                         object sender,
                         EventArgs e);

    public delegate void CurrentCommandChangedEventHandler(object sender,
                        CurrentCommandChangedEventArgs e);

    public delegate void MacroUpdatedEventHandler(object sender, EventArgs e);

    public delegate void ModeChangedEventHandler(object sender,
                        ModeChangedEventArgs e);

    public delegate void PasswordRequestedEventHandler(
                        object sender, EventArgs e);

    /// <summary>
    /// This has the same signature as HtmlElementClickedEventHandler but is a distinct delegate
    /// type. One method fits both, but an instance of one type cannot be assigned to an event of
    /// the other without being wrapped.
    /// </summary>
    public delegate void PluginClickedEventHandler(object sender,
                        HtmlElementClickedEventArgs e);

    public delegate void HtmlElementClickedEventHandler(object sender,
                        HtmlElementClickedEventArgs e);

    public delegate void NewWindowBehaviorEventHandler(object sender,
                        NewWindowBehaviorEventArgs e);
}
