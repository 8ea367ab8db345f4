namespace valdaNia.Core.DialogManager.Logic
{
    using System;
    using System.Windows.Automation;
    using System.Windows.Forms;
    using valdaNia.Core.Helpers;
    using WinUI;

    public class CredentialsXamlDialogHandler : BaseDialogHandler
    {
        public CredentialsXamlDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
        }

        public override Type HookDialogClass => typeof(SecurityDialogForm);

        protected override void ApplyRecordedData()
        {

        }

        /// <summary>
        /// Invokes the control's default action; does nothing when the control is disabled or has
        /// no InvokePattern.
        /// </summary>
        protected static void InvokeControl(AutomationElement targetControl)
        {
            InvokePattern targetInvokePattern = null;
            try
            {
                targetInvokePattern = (targetControl.GetCurrentPattern(InvokePattern.Pattern) as InvokePattern);
            }
            catch (ElementNotEnabledException)
            {
                //A control cannot be invoked when it is disabled because it will never raise an event.
                return;
            }
            catch (InvalidOperationException)
            {
                //There is no InvokePattern in the AutomationElement
                return;
            }

            //To be able to avoid selection when the control is disabled I would added Pattern.Current.IsEnabled
            //However calling it would remove dialog since Browser expect the username/password dialog shold only be displayed when the page needs it.

            targetInvokePattern.Invoke();
        }

        /// <summary>
        /// Sets the text only for an enabled, focusable, writable control that exposes
        /// ValuePattern; a null value or any failed check leaves it unchanged.
        /// </summary>
        protected static void InsertText(AutomationElement targetControl, string value)
        {
            if (value != null)
            {
                if (targetControl == null)
                {
                    return;
                }

                if (!targetControl.Current.IsEnabled)
                {
                    return;
                }

                if (!targetControl.Current.IsKeyboardFocusable)
                {
                    return;
                }

                object targetValuePattern = null;

                if (targetControl.TryGetCurrentPattern(ValuePattern.Pattern, out targetValuePattern))
                {
                    if (((ValuePattern)targetValuePattern).Current.IsReadOnly)
                    {
                        return;
                    }

                    ((ValuePattern)targetValuePattern).SetValue(value);
                }
            }
        }

        /// <summary>
        /// Selects the item through SelectionItemPattern; a null item or one without the pattern is
        /// ignored.
        /// </summary>
        protected static void SelectListItem(AutomationElement listItem)
        {
            if (listItem == null)
            {
                return;
            }

            SelectionItemPattern targetInvokePattern = null;
            try
            {
                targetInvokePattern = (listItem.GetCurrentPattern(SelectionItemPattern.Pattern) as SelectionItemPattern);
            }
            catch (InvalidOperationException)
            {
                //There is no SelectionItemPattern in the AutomationElement
                return;
            }

            //To be able to avoid selection when the control is disabled I would added Pattern.Current.IsEnabled
            //However calling it would remove dialog since Browser expect the username/password dialog shold only be displayed when the page needs it.

            targetInvokePattern.Select();
        }

        /// <summary>
        /// Only OK and Cancel map to a button id; any other result, such as Yes, leaves the id
        /// empty, which then matches no button.
        /// </summary>
        protected static void PressButton(AutomationElement window, DialogResult dialogResult)
        {
            string automationId = string.Empty;

            switch (dialogResult)
            {
                case DialogResult.OK:
                    {
                        automationId = Resources.Ids.OkButton;
                        Logger.WriteLog(Resources.Messages.ApplyYesButton);
                        break;
                    }
                case DialogResult.Cancel:
                    {
                        automationId = Resources.Ids.CancelButton;
                        Logger.WriteLog(Resources.Messages.ApplyNoButton);
                        break;
                    }
            }

            //Set condition to find the target option
            var conditionEnabled = new PropertyCondition(AutomationElement.IsEnabledProperty, true);
            var conditionButton = new PropertyCondition(AutomationElement.AutomationIdProperty, automationId);
            var andCondition = new AndCondition(conditionEnabled, conditionButton);

            // The button must be an enabled direct child of the window; a null result is passed on
            // to InvokeControl, which then throws a NullReferenceException.
            AutomationElement btn = window.FindFirst(TreeScope.Children, andCondition);

            InvokeControl(btn);
        }
    }
}
