/*
 * Drives a certificate-selection dialog through UI Automation so that a recorded or configured
 * choice can be replayed. The constructor activates the window and captures its automation root.
 * It then raises the handler-created hook, which may replace the parameters, and stores them as
 * SecurityDialogParams. ApplyRecordedData invokes the view-certificate hyperlink to reach the list
 * of certificates and picks a row either by index or by details read from the current user's
 * personal certificate store. It selects that row and presses the button for the requested dialog
 * result. IsThisDialogType is a static probe that recognises the dialog before a handler is built.
 */
namespace valdaNia.Core.DialogManager.Logic
{
    using Entities.DialogParams;
    using Entities.Enums;
    using Exceptions;
    using valdaNia.Core.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Windows.Automation;
    using System.Windows.Automation.Text;
    using System.Windows.Forms;
    using WinUI;


    public class CertificateXamlDialogHandler : CredentialsXamlDialogHandler
    {
        /// <summary>
        /// Automation root of the dialog; it is replaced after the view-certificate link is
        /// invoked, so later searches see the current tree.
        /// </summary>
        private AutomationElement _targetWindow = null;

        /// <summary>
        /// Kept separately so the automation root can be fetched again from the same window.
        /// </summary>
        private IntPtr _targetWindowHandle;
        /// <summary>
        /// Set only when the view-certificate link is found, and never reset, so it decides whether
        /// ApplyRecordedData selects a list row at all.
        /// </summary>
        private bool _isExtendedDialog = false;
        private string _selectedCertificateThumbprint;
        /// <summary>
        /// Held only for callers through the property below; ApplyRecordedData reads its index and
        /// thumbprint from DialogParams instead.
        /// </summary>
        private int _selectedCertificateIndex;

        public CertificateXamlDialogHandler(WindowWrapper wrapper, DialogHook dialogHook) : base(wrapper, dialogHook)
        {
            _targetWindowHandle = wrapper.Handle;

            //The window may be blinking which causes the process to immediately loose the handle.
            //To avoid that we will retrie the handle right away.
            new WindowWrapper(_targetWindowHandle).Activate();
            // Fetched after Activate so the element is taken from the window once it has been
            // brought forward.
            _targetWindow = AutomationElement.FromHandle(_targetWindowHandle);

            DialogType = DialogType.Certificate;
            object parameters = dialogHook.DialogSettings.CertificateDialogParams;
            // The hook receives the parameters by ref before they are stored, so a subscriber can
            // swap them. If the result is not a SecurityDialogParams, the as-cast leaves
            // DialogParams null.
            DialogHook.On_DialogHandlerCreated(this, DialogType, DialogSubType, ref parameters);
            SetDialogParams(parameters as SecurityDialogParams);

            Logger.WriteLog(Resources.Messages.CertificateDialogFound);
        }

        public override Type HookDialogClass => typeof(SecurityDialogForm);

        /// <summary>
        /// Hides the base property with a typed view; it yields null if the stored object is of
        /// another type.
        /// </summary>
        public SecurityDialogParams DialogParams => base.DialogParams as SecurityDialogParams;

        private void SetDialogParams(SecurityDialogParams parameters)
        {
            base.DialogParams = parameters;
        }

        #region Selected certificate

        public string SelectedCertificateThumbprint
        {
            get => _selectedCertificateThumbprint;
            set => _selectedCertificateThumbprint = value;
        }

        public int SelectedCertificateIndex
        {
            get => _selectedCertificateIndex;
            set => _selectedCertificateIndex = value;
        }

        #endregion

        protected override void ApplyRecordedData()
        {
            Thread.Sleep(100);

            //Set condition to find the target option
            var conditionEnabled = new PropertyCondition(AutomationElement.IsEnabledProperty, true);
            var conditionButton = new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Hyperlink);
            var andCondition = new AndCondition(conditionEnabled, conditionButton);

            AutomationElement currentElement = null;
            // Only the first enabled or disabled hyperlink whose AutomationId matches the
            // view-certificate link is used, and the loop stops there.
            foreach (AutomationElement element in _targetWindow.FindAll(TreeScope.Descendants, conditionButton))
            {
                var info = element.Current;
                if (info.AutomationId.Equals(Resources.Ids.ViewCertificateLink))
                {
                    currentElement = element;
                    _isExtendedDialog = true;
                    break;
                }
            }

            if (currentElement == null )
            {
                Logger.WriteLog(Resources.Messages.LinkNotFoundInDialog);
            }
            else
            {
                Thread.Sleep(100);
                currentElement.SetFocus();
                Thread.Sleep(100);
                InvokeControl(currentElement);
                Thread.Sleep(100);

                // Re-read from the stored handle because invoking the link changes the dialog's
                // content, and the old element may not reflect it.
                _targetWindow = AutomationElement.FromHandle(_targetWindowHandle);
            }

            Thread.Sleep(100);

            //Reading all options
            var options = new Dictionary<int, AutomationElement>();
            // Without the link no list is read and no row is selected; the method goes straight to
            // pressing the result button.
            if (!_isExtendedDialog)
            {
                GetRowValues(_targetWindow);
            }
            else
            {
                var elements = _targetWindow.FindFirst(TreeScope.Descendants,
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.List)).
                    FindAll(TreeScope.Children,
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.ListItem));

                // Keys run from 0 to count minus one in list order, so CertificateIndex 2 picks
                // the third row and is logged as 3.
                var key = 0;
                foreach (AutomationElement element in elements)
                {
                    options.Add(key, element);
                    key++;
                }

                AutomationElement selectedElement;
                // Index takes priority: a zero or positive index is used even when a thumbprint is
                // also set, and the thumbprint is only consulted for negative indexes.
                if (DialogParams.CertificateIndex >= 0)
                {
                    //Option SelectedIndex is valid
                    if (options.TryGetValue(DialogParams.CertificateIndex, out selectedElement))
                    {
                        Logger.WriteLog(Resources.Messages.CertificateSelectionMessage,
                            Resources.Messages.SelectionByIndexMessage,
                            options.Count,
                            DialogParams.CertificateIndex + 1,
                            string.Join(Resources.Strings.Comma, GetRowValues(selectedElement)));
                        
                        SelectListItem(selectedElement);
                    }
                    else
                    {
                        //Option SelectedIndex is invalid
                        throw new DialogManagerException(Resources.Messages.UserSelectionCPException);
                    }
                }
                else if (DialogParams.CertificateThumbprint != null)
                {
                    // Returns friendly name, issuer, and validity dates for a single currently
                    // valid certificate with that thumbprint, or throws if there is not exactly
                    // one.
                    var selectedThumbprint = GetCertificateValues(DialogParams.CertificateThumbprint);

                    //SelectedThumbprint is specified, use it to filter available option
                    Logger.WriteLog(Resources.Messages.CertificateSelectionMessage,
                        Resources.Messages.SelectionByThumbprintMessage,
                        options.Count,
                        DialogParams.CertificateThumbprint,
                        selectedThumbprint.ToString());

                    IEnumerable<KeyValuePair<int, AutomationElement>> selections;
                    try
                    {
                        // Rows are matched by comparing their first displayed value with the
                        // certificate's friendly name (Item1). The query is lazy, so each Count()
                        // call runs it again and rereads every row through UI Automation.
                        selections = options.Where(o => GetRowValues(o.Value)[0] == selectedThumbprint.Item1);
                        if (selections.Count() == 0)
                        {
                            //Option with specified thumbprint not found
                            throw new DialogManagerException(string.Format(Resources.Messages.UserSelectionCPTException, DialogParams.CertificateThumbprint));
                        }
                        else if (selections.Count() == 1)
                        {
                            //Only one option was found with the specified thumbprint
                            selectedElement = selections.Single().Value;
                            Logger.WriteLog(Resources.Messages.CPFoundWithDetails,
                                string.Join(Resources.Strings.Comma, GetRowValues(selectedElement)));
                        }
                        else
                        {
                            //Multiple options was found with the same specified thumbprint, use additional data to find the correct option
                            var options2 = string.Join(Resources.Strings.Comma2, selections.Select(s => string.Join(Resources.Strings.Comma, GetRowValues(s.Value))));
                            Logger.WriteLog(Resources.Messages.MultipleCertificatesFoundWithDetails,
                                selections.Count(),
                                options2);

                            try
                            {
                                // When several rows share the name, the row whose values include
                                // the issuer (Item2) wins. If no row or more than one row contains
                                // it, Single throws and the first name match is used.
                                selectedElement = selections.Where(s => GetRowValues(s.Value).Contains(selectedThumbprint.Item2)).Single().Value;
                            }
                            catch
                            {
                                selectedElement = selections.FirstOrDefault().Value;
                            }

                            Logger.WriteLog(Resources.Messages.CPElementFoundWithDetails,
                                string.Join(Resources.Strings.Comma, GetRowValues(selectedElement)));
                        }
                    }
                    catch
                    {
                        //Option with specified thumbprint not found
                        throw new DialogManagerException(string.Format(Resources.Messages.UserSelectionCPTException, DialogParams.CertificateThumbprint));
                    }

                    // Select the correct option
                    SelectListItem(selectedElement);
                }
                //No option was specified
                else
                {
                    // Reached when the index is negative and no thumbprint is given, so the
                    // extended dialog always needs one of the two.
                    throw new DialogManagerException(Resources.Messages.UserSelectionCPException);
                }
            }

            // Runs for both dialog layouts and maps DialogResult to a button through the base
            // class's PressButton.
            PressButton(_targetWindow, DialogParams.DialogResult);
        }

        protected override void HandleRecording()
        {
            Logger.WriteLog(Resources.Messages.HandlingRecording);
            // Brings the dialog forward without giving it focus before the base recording logic
            // runs.
            WinFormsUtils.BringToFrontWithoutActivating(_targetWindowHandle);

            base.HandleRecording();
        }

        protected override void HandlePlayback()
        {
            base.HandlePlayback();

            // Set after the base call, so these are the values in place once playback handling
            // returns.
            DialogParams.EnablePlayback = true;
            DialogParams.DialogResult = DialogResult.Yes;
        }

        public static bool IsThisDialogType(WindowWrapper wrapper)
        {
            // Here the element is taken before Activate, unlike in the constructor.
            var window = AutomationElement.FromHandle(wrapper.Handle);

            //The window may be blinking which causes the process to immediately loose the handle.
            //To avoid that we will retrie the handle right away.
            new WindowWrapper(wrapper.Handle).Activate();

            //Set condition to find the target option
            var conditionControl = new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Pane);
            var conditionClass = new PropertyCondition(AutomationElement.ClassNameProperty, Resources.Strings.CredentialUIContolTypeClassName);
            var andCondition = new AndCondition(conditionControl, conditionClass);

            // Waits before searching so the dialog's content has time to appear.
            Thread.Sleep(300);

            // The pane must be a direct child of the window with the expected class name. If it is
            // absent, the window is not treated as this dialog.
            var control = window.FindFirst(TreeScope.Children, andCondition);
            if (control != null)
            {
                control.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Image));

                var button = new AndCondition(new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Hyperlink), new PropertyCondition(AutomationElement.AutomationIdProperty, Resources.Ids.ViewCertificateLink));

                var buttonFound = control.FindFirst(TreeScope.Descendants, button);
                // A match needs the view-certificate hyperlink somewhere under that pane; the pane
                // alone is not enough.
                return (buttonFound != null);
            }

            return false;
        }

        /// <summary>
        /// Reads the names of the descendants with AutomationIds View_1, View_2 and View_3, in that
        /// order, into a three-slot array. If any of them is missing, reading its Name throws; in
        /// the thumbprint branch that exception becomes a DialogManagerException.
        /// </summary>
        private string[] GetRowValues(AutomationElement selectedElement)
        {
            string[] values = new string[3];

            for (int i = 0; i < 3; i++)
            {
                var automationId = $"View_{ i + 1}";

                var condition = new PropertyCondition(AutomationElement.AutomationIdProperty, automationId);
                var element = selectedElement.FindFirst(TreeScope.Descendants, condition);
                values[i] = element.Current.Name;
            }

            return values;
        }

        private Tuple<string, string, DateTime, DateTime> GetCertificateValues(string thumbprint)
        {
            X509Certificate2 certificate = null;
            // The constructor given only a store name opens the current user's store;
            // OpenExistingOnly avoids creating it if absent.
            X509Store store = new X509Store(StoreName.My);
            store.Open(OpenFlags.OpenExistingOnly);

            // The search first keeps certificates valid at the current local time and then filters
            // them by thumbprint. With validOnly false, the chain is not checked.
            var certificates = store.Certificates.Find(
                X509FindType.FindByTimeValid, DateTime.Now, false).Find(
                X509FindType.FindByThumbprint, thumbprint, false
            );
            store.Close();

            // Zero matches, or duplicates of the same thumbprint, both end selection with the same
            // exception.
            if (certificates.Count != 1)
            {
                throw new DialogManagerException(string.Format(Resources.Messages.UserSelectionCPTException, thumbprint));
            }

            certificate = certificates[0];
            string friendlyName = certificate.FriendlyName;
            // When the certificate has no friendly name, its simple subject name is used instead,
            // since the row values are compared against this string.
            friendlyName = string.IsNullOrEmpty(friendlyName) ? certificate.GetNameInfo(X509NameType.SimpleName, false) : friendlyName;
            string issuedBy = certificate.Issuer;
            var validFrom = certificate.NotBefore;
            var validTo = certificate.NotAfter;

            return Tuple.Create(friendlyName, issuedBy, validFrom, validTo);
        }
    }
}
