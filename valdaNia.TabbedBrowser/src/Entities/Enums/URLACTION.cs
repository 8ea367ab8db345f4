using System.ComponentModel;

namespace valdaNia.TabbedBrowser.Entities.Enums {
    /// <summary>
    /// URLACTION Enumeration: http://msdn.microsoft.com/en-us/library/ms537181(VS.85).aspx
    /// Use with the IInternetSecurityManager.ProcessUrlAction method.
    /// </summary>
    public enum URLACTION : uint {
        /// <summary>
        /// User can decide whether to load and script a ActiveX control that is not safe.
        /// </summary>
        [Description("User can decide whether to load and script a ActiveX control that is not safe.")]
        ACTIVEX_CONFIRM_NOOBJECTSAFETY = 0x00001204, // 4612

        /// <summary>
        /// Current maximum value of the URL action ActiveX flags.
        /// </summary>
        [Description("Current maximum value of the URL action ActiveX flags.")]
        ACTIVEX_CURR_MAX = 0x0000120b, // 4619

        /// <summary>
        /// Internet Explorer 7. Determines whether to allow native playback of video and animation in 
        /// Web pages that specify media files in the DYNSRC attribute of the IMG element. Users may still be able to view non-native 
        /// video and animation because animation and video can be created in the context of an external player application using the 
        /// OBJECT tag. As of Internet Explorer 8, this setting also applies to HTML+TIME elements.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to allow native playback of video and animation in Web pages that specify media files in the DYNSRC attribute of the IMG element. Users may still be able to view non-native video and animation because animation and video can be created in the context of an external player application using the OBJECT tag. As of Internet Explorer 8, this setting also applies to HTML+TIME elements.")]
        ACTIVEX_DYNSRC_VIDEO_AND_ANIMATION = 0x0000120a, // 4618

        /// <summary>
        /// Maximum value of the URL action ActiveX flags.
        /// </summary>
        [Description("Maximum value of the URL action ActiveX flags.")]
        ACTIVEX_MAX = 0x000013ff, // 5119

        /// <summary>
        /// Minimum value of the URL action ActiveX flags.
        /// </summary>
        [Description("Minimum value of the URL action ActiveX flags.")]        
        ACTIVEX_MIN = 0x00001200, // 4608

        /// <summary>
        /// Controls the ability to script the Web browser ActiveX control.
        /// </summary>
        [Description("Controls the ability to script the Web browser ActiveX control.")]
        ACTIVEX_NO_WEBOC_SCRIPT = 0x00001206, // 4614

        /// <summary>
        /// Determines whether ActiveX safety for untrusted data can be overridden.
        /// </summary>
        [Description("Determines whether ActiveX safety for untrusted data can be overridden.")]
        ACTIVEX_OVERRIDE_DATA_SAFETY = 0x00001202, // 4610

        /// <summary>
        /// Determines whether the ActiveX control object safety is overridden or enforced for pages in the URL security zone. 
        /// Object safety should be overridden only if all ActiveX Controls and scripts that might interact with them on pages in 
        /// the zone can be trusted not to breach security. This is an aggregate of ACTIVEX_OVERRIDE_DATA_SAFETY, 
        /// ACTIVEX_OVERRIDE_SCRIPT_SAFETY, ACTIVEX_CONFIRM_NOOBJECTSAFETY, and SCRIPT_OVERRIDE_SAFETY.
        /// </summary>
        [Description("Determines whether the ActiveX control object safety is overridden or enforced for pages in the URL security zone. Object safety should be overridden only if all ActiveX Controls and scripts that might interact with them on pages in the zone can be trusted not to breach security. This is an aggregate of ACTIVEX_OVERRIDE_DATA_SAFETY, ACTIVEX_OVERRIDE_SCRIPT_SAFETY, ACTIVEX_CONFIRM_NOOBJECTSAFETY, and SCRIPT_OVERRIDE_SAFETY.")]
        ACTIVEX_OVERRIDE_OBJECT_SAFETY = 0x00001201, // 4609

        /// <summary>
        /// Internet Explorer 7. Applications can opt in to bypass the ActiveX prompt mode to prevent security prompts from appearing out of context. 
        /// This action determines whether to override this setting.
        /// </summary>
        [Description("Internet Explorer 7. Applications can opt in to bypass the ActiveX prompt mode to prevent security prompts from appearing out of context. This action determines whether to override this setting.")]
        ACTIVEX_OVERRIDE_OPTIN = 0x00001208, // 4616

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. 
        /// Determines whether to perform ActiveX repurpose detection, which tests if the control is safe to be hosted. 
        /// Internet Explorer checks for the IObjectSafety interface on ActiveX controls in the Internet zone to identify 
        /// how the author intends for the control to be reused. (See KB909738 for more information.) 
        /// The default policy for this action is set by security update and should not be modified. 
        /// Requires that the feature control FEATURE_ACTIVEX_REPURPOSEDETECTION is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to perform ActiveX repurpose detection, which tests if the control is safe to be hosted. Internet Explorer checks for the IObjectSafety interface on ActiveX controls in the Internet zone to identify how the author intends for the control to be reused. (See KB909738 for more information.) The default policy for this action is set by security update and should not be modified. Requires that the feature control FEATURE_ACTIVEX_REPURPOSEDETECTION is enabled.")]
        ACTIVEX_OVERRIDE_REPURPOSEDETECTION = 0x00001207, // 4615
        
        /// <summary>
        /// Determines whether ActiveX safety for scripting is overridden.
        /// </summary>
        [Description("Determines whether ActiveX safety for scripting is overridden.")]
        ACTIVEX_OVERRIDE_SCRIPT_SAFETY = 0x00001203, // 4611

        /// <summary>
        /// Manages the execution of ActiveX Controls and plug-ins from HTML pages in the zone.
        /// </summary>
        [Description("Manages the execution of ActiveX Controls and plug-ins from HTML pages in the zone.")]
        ACTIVEX_RUN = 0x00001200, // 4608

        /// <summary>
        /// Internet Explorer 7. Determines whether scriptlets are allowed to run. This action has no effect 
        /// if ACTIVEX_RUN is disabled.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether scriptlets are allowed to run. This action has no effect if ACTIVEX_RUN is disabled.")]
        ACTIVEX_SCRIPTLET_RUN = 0x00001209, // 4617

        /// <summary>
        /// Not implemented.
        /// </summary>
        [Description("Not implemented.")]
        ACTIVEX_TREATASUNTRUSTED = 0x00001205, // 4613

        /// <summary>
        /// Internet Explorer 8. When enabled, allows ActiveX controls to run without prompting in approved domains. 
        /// The Per-Site ActiveX feature can be enabled and disabled under Internet Options; to do so, click the Security 
        /// tab, select a security zone, click the Custom Level button, and then select one of the option buttons under 
        /// "Only allow approved domains to use ActiveX without prompt."
        /// </summary>
        [Description("Internet Explorer 8. When enabled, allows ActiveX controls to run without prompting in approved domains. The Per-Site ActiveX feature can be enabled and disabled under Internet Options; to do so, click the Security tab, select a security zone, click the Custom Level button, and then select one of the option buttons under \"Only allow approved domains to use ActiveX without prompt.\"")]
        ACTIVEX_OVERRIDE_DOMAINLIST = 0x0000120b, // 4619

        /// <summary>
        /// Internet Explorer 9. Determines whether ActiveX Filtering is allowed for the security zone. No filtering occurs until 
        /// the user enables ActiveX Filtering on the Safety menu. ActiveX Filtering is disabled by default in the Local intranet zone.
        /// </summary>
        [Description("Internet Explorer 9. Determines whether ActiveX Filtering is allowed for the security zone. No filtering occurs until the user enables ActiveX Filtering on the Safety menu. ActiveX Filtering is disabled by default in the Local intranet zone.")]
        ALLOW_ACTIVEX_FILTERING = 0x00002702, // 9986

        /// <summary>
        /// Internet Explorer 7 and later. Determine whether Phishing Filter evaluation is enabled.
        /// </summary>
        [Description("Internet Explorer 7 and later. Determine whether Phishing Filter evaluation is enabled.")]
        ALLOW_APEVALUATION = 0x00002301, // 8961

        /// <summary>
        /// Internet Explorer 9. Determines whether media elements (audio and video) are allowed. For the element to appear, both the 
        /// security zone of the host webpage and the media source must allow media. By default, this URLAction permits playback of 
        /// resources from all zones except the Restricted Sites zone. This means that pages in the restricted zone cannot play media 
        /// from anywhere, and that pages in other zones do not permit media that is loaded from restricted sites. 
        /// </summary>
        [Description("Internet Explorer 9. Determines whether media elements (audio and video) are allowed. For the element to appear, both the security zone of the host webpage and the media source must allow media. By default, this URLAction permits playback of resources from all zones except the Restricted Sites zone. This means that pages in the restricted zone cannot play media from anywhere, and that pages in other zones do not permit media that is loaded from restricted sites.")]
        ALLOW_AUDIO_VIDEO = 0x00002701, // 9985

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether content loaded over a particular protocol should be
        /// restricted. Requires that the feature control FEATURE_PROTOCOL_LOCKDOWN is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether content loaded over a particular protocol should be restricted. Requires that the feature control FEATURE_PROTOCOL_LOCKDOWN is enabled.")]
        ALLOW_RESTRICTEDPROTOCOLS = 0x00002300, // 8960

        /// <summary>
        /// Internet Explorer 9. Determines whether to return the CLSID from a structured storage file when calling GetClassFileOrMime. 
        /// Enabled by default in the Local intranet and Trusted sites security zone. To disallow sniffing across all zones, enable 
        /// the FEATURE_RESTRICT_CDL_CLSIDSNIFF feature control key for the process as described in Introduction to Feature Controls. 
        /// </summary>
        [Description("Internet Explorer 9. Determines whether to return the CLSID from a structured storage file when calling GetClassFileOrMime. Enabled by default in the Local intranet and Trusted sites security zone. To disallow sniffing across all zones, enable the FEATURE_RESTRICT_CDL_CLSIDSNIFF feature control key for the process as described in Introduction to Feature Controls.")]
        ALLOW_STRUCTURED_STORAGE_SNIFFING = 0x00002703, // 9987

        /// <summary>
        /// Internet Explorer 7. Prevents content from an different domain from executing a resize command on a subframe (frame/iframe). 
        /// The following methods are blocked: window.IHTMLWindow2::moveTo(x,y), window.IHTMLWindow2::moveBy(x,y), 
        /// window.IHTMLWindow2::resizeTo(x,y), window.IHTMLWindow2::resizeBy(x,y). There is no UI to modify this behavior.
        /// </summary>
        [Description("Internet Explorer 7. Prevents content from an different domain from executing a resize command on a subframe (frame/iframe). The following methods are blocked: window.IHTMLWindow2::moveTo(x,y), window.IHTMLWindow2::moveBy(x,y), window.IHTMLWindow2::resizeTo(x,y), window.IHTMLWindow2::resizeBy(x,y). There is no UI to modify this behavior.")]
        ALLOW_XDOMAIN_SUBFRAME_RESIZE = 0x00001408, // 5128

        /// <summary>
        /// Not currently used.
        /// </summary>
        [Description("Not currently used.")]
        AUTHENTICATE_CLIENT = 0x00001a01, // 6657

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether to display the Information Bar for ActiveX control 
        /// installations rather than the ActiveX control prompt. Requires that the feature control 
        /// FEATURE_RESTRICT_ACTIVEXINSTALL for code downloads is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to display the Information Bar for ActiveX control installations rather than the ActiveX control prompt. Requires that the feature control FEATURE_RESTRICT_ACTIVEXINSTALL for code downloads is enabled.")]
        AUTOMATIC_ACTIVEX_UI = 0x00002201, // 8705

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether to display the file download dialogs or the Information
        /// Bar for downloads that are not initiated by the user. Requires that the feature control FEATURE_RESTRICT_FILEDOWNLOAD 
        /// for file downloads is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to display the file download dialogs or the Information Bar for downloads that are not initiated by the user. Requires that the feature control FEATURE_RESTRICT_FILEDOWNLOAD for file downloads is enabled.")]
        AUTOMATIC_DOWNLOAD_UI = 0x00002200, // 8704

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action download UI flags.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action download UI flags.")]
        AUTOMATIC_DOWNLOAD_UI_MIN = 0x00002200, // 8704

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action behavior flags.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action behavior flags.")]
        BEHAVIOR_MIN = 0x00002000, // 8192

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether to allow DHTML behaviors and binary behaviors to run securely. 
        /// Requires that the feature control FEATURE_BEHAVIORS is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to allow DHTML behaviors and binary behaviors to run securely. Requires that the feature control FEATURE_BEHAVIORS is enabled.")]
        BEHAVIOR_RUN = 0x00002000, // 8192

        /// <summary>
        /// Maximum value for a URL action Software Update Channel flag.
        /// </summary>
        [Description("Maximum value for a URL action Software Update Channel flag.")]
        CHANNEL_SOFTDIST_MAX = 0x00001eff, // 7935

        /// <summary>
        /// Minimum value for a URL action Software Update Channel flag.
        /// </summary>
        [Description("Minimum value for a URL action Software Update Channel flag.")]
        CHANNEL_SOFTDIST_MIN = 0x00001e00, // 7680

        /// <summary>
        /// Determines the level of trust placed on Software Update Channels.
        /// </summary>
        [Description("Determines the level of trust placed on Software Update Channels.")]
        CHANNEL_SOFTDIST_PERMISSIONS = 0x00001e05, // 7685

        /// <summary>
        /// Internet Explorer 6 and later. Determines whether to suppress the authentication dialog that prompts the user
        /// to select a client certificate when no certificate or only one certificate is already installed.
        /// </summary>
        [Description("Internet Explorer 6 and later. Determines whether to suppress the authentication dialog that prompts the user to select a client certificate when no certificate or only one certificate is already installed.")]
        CLIENT_CERT_PROMPT = 0x00001a04, // 6660

        /// <summary>
        /// Determines whether HTTP persistent cookies are allowed.
        /// </summary>
        [Description("Determines whether HTTP persistent cookies are allowed.")]
        COOKIES = 0x00001a02, // 6658

        /// <summary>
        /// Internet Explorer 6 and later. Determines whether HTTP cookies can be set and retrieved.
        /// </summary>
        [Description("Internet Explorer 6 and later. Determines whether HTTP cookies can be set and retrieved.")]
        COOKIES_ENABLED = 0x00001a10, // 6672

        /// <summary>
        /// Determines whether HTTP session cookies are allowed.
        /// </summary>
        [Description("Determines whether HTTP session cookies are allowed.")]
        COOKIES_SESSION = 0x00001a03, // 6659

        /// <summary>
        /// Internet Explorer 6 and later. Determines whether third-party HTTP session cookies are allowed.
        /// </summary>
        [Description("Internet Explorer 6 and later. Determines whether third-party HTTP session cookies are allowed.")]
        COOKIES_SESSION_THIRD_PARTY = 0x00001a06, // 6662

        /// <summary>
        /// Internet Explorer 6 and later.  Determines whether third-party HTTP persistent cookies are allowed.
        /// </summary>
        [Description("Internet Explorer 6 and later. Determines whether third-party HTTP persistent cookies are allowed.")]
        COOKIES_THIRD_PARTY = 0x00001a05, // 6661

        /// <summary>
        /// Determines how the user's credentials are used over the network.
        /// </summary>
        [Description("Determines how the user's credentials are used over the network.")]
        CREDENTIALS_USE = 0x00001a00, // 6656

        /// <summary>
        /// Determines whether the resource is allowed to access data sources across domains.
        /// </summary>
        [Description("Determines whether the resource is allowed to access data sources across domains.")]
        CROSS_DOMAIN_DATA = 0x00001406, // 5126

        /// <summary>
        /// Internet Explorer 8. Determines whether to load a .NET user control on a Web page. Note that 
        /// the applicable security zone is that of the control (based on URL), not that of the hosting page. This URL Action 
        /// can only be set in the registry; no user interface is provided in the Internet Options dialog box. To configure 
        /// this option with Group Policy, a custom administrative template (ADMX) must be deployed.
        /// </summary>
        [Description("Internet Explorer 8. Determines whether to load a .NET user control on a Web page. Note that the applicable security zone is that of the control (based on URL), not that of the hosting page. This URL Action can only be set in the registry; no user interface is provided in the Internet Options dialog box. To configure this option with Group Policy, a custom administrative template (ADMX) must be deployed.")]
        DOTNET_USERCONTROLS = 0x00002005, // 8197

        /// <summary>
        /// Maximum value for the URL action download flags.
        /// </summary>
        [Description("Maximum value for the URL action download flags.")]
        DOWNLOAD_CURR_MAX = 0x00001004, // 4100

        /// <summary>
        /// Maximum value of a URL action download flag.
        /// </summary>
        [Description("Maximum value of a URL action download flag.")]
        DOWNLOAD_MAX = 0x000011ff, // 4607

        /// <summary>
        /// Minimum value of a URL action download flag.
        /// </summary>
        [Description("Minimum value of a URL action download flag.")]
        DOWNLOAD_MIN = 0x00001000, // 4096

        /// <summary>
        /// Manages the download of signed ActiveX Controls from the URL zone of the HTML page that contains the control.
        /// </summary>
        [Description("Manages the download of signed ActiveX Controls from the URL zone of the HTML page that contains the control.")]
        DOWNLOAD_SIGNED_ACTIVEX = 0x00001001, // 4097

        /// <summary>
        /// Manages the download of unsigned ActiveX Controls from the URL zone of the HTML page that contains the control.
        /// </summary>
        [Description("Manages the download of unsigned ActiveX Controls from the URL zone of the HTML page that contains the control.")]
        DOWNLOAD_UNSIGNED_ACTIVEX = 0x00001004, // 4100

        /// <summary>
        /// Internet Explorer 7. Determines whether to allow the popup blocker to show input prompt dialogs. Used to mitigate 
        /// the risk of spoofing.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to allow the popup blocker to show input prompt dialogs. Used to mitigate the risk of spoofing.")]
        FEATURE_BLOCK_INPUT_PROMPTS = 0x00002105, // 8453

        /// <summary>
        /// Internet Explorer 9. Determines whether a caller is allowed to steal input focus from a different top-level parent. Normally, 
        /// only windows with the same top-level parent are allowed to steal input focus from each other.
        /// </summary>
        [Description("Internet Explorer 9. Determines whether a caller is allowed to steal input focus from a different top-level parent. Normally, only windows with the same top-level parent are allowed to steal input focus from each other.")]
        FEATURE_CROSSDOMAIN_FOCUS_CHANGE = 0x00002107, // 8455

        /// <summary>
        /// Internet Explorer 8. Determines whether databinding is supported. By default, this feature is disabled in the Restricted zone, 
        /// and in the High security template.
        /// </summary>
        [Description("Internet Explorer 8. Determines whether databinding is supported. By default, this feature is disabled in the Restricted zone, and in the High security template.")]
        FEATURE_DATA_BINDING = 0x00002106, // 8454

        /// <summary>
        /// Internet Explorer 7. Determines whether to allow sites to open windows without address or status bar. Overrides the setting
        /// of FEATURE_FORCE_ADDR_AND_STATUS. This flag also overrides the attempt of a script to hide the status and address bar.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to allow sites to open windows without address or status bar. Overrides the setting of FEATURE_FORCE_ADDR_AND_STATUS. This flag also overrides the attempt of a script to hide the status and address bar.")]
        FEATURE_FORCE_ADDR_AND_STATUS = 0x00002104, // 8452

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Allows Internet Explorer to determine a file's type by examining its bit signature. 
        /// Internet Explorer uses this information to determine how to render the file. Requires that the feature control 
        /// FEATURE_MIME_SNIFFING is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Allows Internet Explorer to determine a file's type by examining its bit signature. Internet Explorer uses this information to determine how to render the file. Requires that the feature control FEATURE_MIME_SNIFFING is enabled.")]
        FEATURE_MIME_SNIFFING = 0x00002100, // 8448

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action feature control flags.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Minimum value of the URL action feature control flags.")]
        FEATURE_MIN = 0x00002100, // 8448

        /// <summary>
        /// Internet Explorer 7. Determines whether scripts can update the text of the status bar.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether scripts can update the text of the status bar.")]
        FEATURE_SCRIPT_STATUS_BAR = 0x00002103, // 8451

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether a window should be constrained to the viewable desktop area
        /// and forced to have a status bar. Also, pop-up windows without chrome should be restricted in size and position so that 
        /// they cannot overlay important information on their parent windows and cannot overlay system dialog box information.
        /// Requires that the feature control FEATURE_WINDOW_RESTRICTIONS is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether a window should be constrained to the viewable desktop area and forced to have a status bar. Also, pop-up windows without chrome should be restricted in size and position so that they cannot overlay important information on their parent windows and cannot overlay system dialog box information. Requires that the feature control FEATURE_WINDOW_RESTRICTIONS is enabled.")]
        FEATURE_WINDOW_RESTRICTIONS = 0x00002102, // 8450

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether to prevent non-user-initiated navigation
        /// between a page in a lower security zone to a page in a higher security zone. Requires that the feature control
        /// FEATURE_ZONE_ELEVATION is enabled.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to prevent non-user-initiated navigation between a page in a lower security zone to a page in a higher security zone. Requires that the feature control FEATURE_ZONE_ELEVATION is enabled.")]
        FEATURE_ZONE_ELEVATION = 0x00002101, // 8449

        /// <summary>
        /// Deprecated. Use HTML_MAX instead.
        /// </summary>
        [Description("Deprecated. Use HTML_MAX instead.")]
        HTML_CURR_MAX = 0x00001609, // 5641

        /// <summary>
        /// Determines whether HTML font downloads are allowed.
        /// </summary>
        [Description("Determines whether HTML font downloads are allowed.")]
        HTML_FONT_DOWNLOAD = 0x00001604, // 5636

        /// <summary>
        /// Internet Explorer 7. Controls whether file pathnames are submitted during a file upload.
        /// </summary>
        [Description("Internet Explorer 7. Controls whether file pathnames are submitted during a file upload.")]
        HTML_INCLUDE_FILE_PATH = 0x0000160a, // 5642

        /// <summary>
        /// Determines whether Java applets are allowed to run.
        /// </summary>
        [Description("Determines whether Java applets are allowed to run.")]
        HTML_JAVA_RUN = 0x00001605, // 5637

        /// <summary>
        /// Maximum value of the URL action HTML flags.
        /// </summary>
        [Description("Maximum value of the URL action HTML flags.")]
        HTML_MAX = 0x000017ff, // 6143

        /// <summary>
        /// Internet Explorer 6 and later. Determines whether an HTML page can refresh in the security zone where the page is hosted.
        /// </summary>
        [Description("Internet Explorer 6 and later. Determines whether an HTML page can refresh in the security zone where the page is hosted.")]
        HTML_META_REFRESH = 0x00001608, // 5640

        /// <summary>
        /// Minimum value of the URL action HTML flags.
        /// </summary>
        [Description("Minimum value of the URL action HTML flags.")]
        HTML_MIN = 0x00001600, // 5632

        /// <summary>
        /// A secure HTTPS document contains unsecure elements, such as frames, HTTP image sources, and so forth.
        /// </summary>
        [Description("A secure HTTPS document contains unsecure elements, such as frames, HTTP image sources, and so forth.")]
        HTML_MIXED_CONTENT = 0x00001609, // 5641

        /// <summary>
        /// Internet Explorer 5 and later. Determines whether subframes are allowed to navigate across different domains.
        /// </summary>
        [Description("Internet Explorer 5 and later. Determines whether subframes are allowed to navigate across different domains.")]
        HTML_SUBFRAME_NAVIGATE = 0x00001607, // 5639

        /// <summary>
        /// Determines whether HTML forms on pages in the URL security zone, or submitted to servers in the zone,
        /// are allowed. Aggregate of the HTML_SUBMIT_FORMS_FROM and HTML_SUBMIT_FORMS_TO flags.
        /// </summary>
        [Description("Determines whether HTML forms on pages in the URL security zone, or submitted to servers in the zone, are allowed. Aggregate of the HTML_SUBMIT_FORMS_FROM and HTML_SUBMIT_FORMS_TO flags.")]
        HTML_SUBMIT_FORMS = 0x00001601, // 5633

        /// <summary>
        /// Determines whether form submissions from pages in the security zone are allowed.
        /// This flag is part of the HTML_SUBMIT_FORMS aggregate flag.
        /// </summary>
        [Description("Determines whether form submissions from pages in the security zone are allowed. This flag is part of the HTML_SUBMIT_FORMS aggregate flag.")]
        HTML_SUBMIT_FORMS_FROM = 0x00001602, // 5634

        /// <summary>
        /// Determines whether form submissions to a server in the security zone are allowed.
        /// This flag is part of the HTML_SUBMIT_FORMS aggregate flag.
        /// </summary>
        [Description("Determines whether form submissions to a server in the security zone are allowed. This flag is part of the HTML_SUBMIT_FORMS aggregate flag.")]
        HTML_SUBMIT_FORMS_TO = 0x00001603, // 5635

        /// <summary>
        /// Internet Explorer 5 and later. Determines whether user data persistence is enabled.
        /// </summary>
        [Description("Internet Explorer 5 and later. Determines whether user data persistence is enabled.")]
        HTML_USERDATA_SAVE = 0x00001606, // 5638

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_CURR_MAX = 0x00001d06, // 7430

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_MAX = 0x00001dff, // 7679

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_MIN = 0x00001d00, // 7424

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_ADDING_CHANNELS = 0x00001d00, // 7424

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_ADDING_SUBSCRIPTIONS = 0x00001d03, // 7427

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_CHANNEL_LOGGING = 0x00001d06, // 7430

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_EDITING_CHANNELS = 0x00001d01, // 7425

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_EDITING_SUBSCRIPTIONS = 0x00001d04, // 7428

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_REMOVING_CHANNELS = 0x00001d02, // 7426

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("Reserved.")]
        INFODELIVERY_NO_REMOVING_SUBSCRIPTIONS = 0x00001d05, // 7429

        /// <summary>
        /// Internet Explorer 8. Enables third-party URL tracking in the security zone, also known as InPrivate Browsing.
        /// </summary>
        [Description("Internet Explorer 8. Enables third-party URL tracking in the security zone, also known as InPrivate Browsing.")]
        INPRIVATE_BLOCKING = 0x00002700, // 9984

        /// <summary>
        /// Current maximum value of the URL action Java flags.
        /// </summary>
        [Description("Current maximum value of the URL action Java flags.")]
        JAVA_CURR_MAX = 0x00001c00, // 7168

        /// <summary>
        /// Maximum value for URL action Java flags.
        /// </summary>
        [Description("Maximum value for URL action Java flags.")]
        JAVA_MAX = 0x00001cff, // 7423

        /// <summary>
        /// Minimum value for URL action Java flags.
        /// </summary>
        [Description("Minimum value for URL action Java flags.")]
        JAVA_MIN = 0x00001c00, // 7168

        /// <summary>
        /// Determines the Java permissions for the zone.
        /// </summary>
        [Description("Determines the Java permissions for the zone.")]
        JAVA_PERMISSIONS = 0x00001c00, // 7168

        /// <summary>
        /// Windows XP SP2 and later. Determines whether to run Framework-reliant components
        /// that have been signed with Authenticode. This constant is not defined in Urlmon.h nor is it
        /// used directly by Internet Explorer; it is created by the CLR.
        /// </summary>
        [Description("Windows XP SP2 and later. Determines whether to run Framework-reliant components that have been signed with Authenticode. This constant is not defined in Urlmon.h nor is it used directly by Internet Explorer; it is created by the CLR.")]
        MANAGED_SIGNED = 0x00002001, // 8193

        /// <summary>
        /// Windows XP SP2 and later. Determines whether to run Framework-reliant components that have
        /// not been signed with Authenticode. This constant is not defined in Urlmon.h nor is it
        /// used directly by Internet Explorer; it is created by the CLR.
        /// </summary>
        [Description("Windows XP SP2 and later. Determines whether to run Framework-reliant components that have not been signed with Authenticode. This constant is not defined in Urlmon.h nor is it used directly by Internet Explorer; it is created by the CLR.")]
        MANAGED_UNSIGNED = 0x00002004, // 8196

        /// <summary>
        /// Internet Explorer 7. Determines whether to process Loose XAML files, which are markup-only files that are not compiled 
        /// into a browser application. See also WINDOWS_BROWSER_APPLICATIONS.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to process Loose XAML files, which are markup-only files that are not compiled into a browser application. See also WINDOWS_BROWSER_APPLICATIONS.")]
        LOOSE_XAML = 0x00002402, // 9218

        /// <summary>
        /// Internet Explorer 7. Determines whether Protected Mode is enabled in the security zone. Available on Windows Vista only.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether Protected Mode is enabled in the security zone. Available on Windows Vista only.")]
        LOWRIGHTS = 0x00002500, // 9472

        /// <summary>
        /// The minimum value of URLACTIONS.
        /// </summary>
        [Description("The minimum value of URLACTIONS.")]
        MIN = 0x00001000, // 4096

        /// <summary>
        /// Current maximum value for URL action network flags.
        /// </summary>
        [Description("Current maximum value for URL action network flags.")]
        NETWORK_CURR_MAX = 0x00001a10, // 6672

        /// <summary>
        /// Maximum value for URL action network flags.
        /// </summary>
        [Description("Maximum value for URL action network flags.")]
        NETWORK_MAX = 0x00001bff, // 7167

        /// <summary>
        /// Minimum value for URL action network flags.
        /// </summary>
        [Description("Minimum value for URL action network flags.")]
        NETWORK_MIN = 0x00001a00, // 6656

        /// <summary>
        /// Current maximum value for a URL action script flag.
        /// </summary>
        [Description("Current maximum value for a URL action script flag.")]
        SCRIPT_CURR_MAX = 0x00001408, // 5128

        /// <summary>
        /// Determines whether script code on HTML pages in the URL security zone is allowed to use Java applets if the properties, methods, 
        /// and events of the applet are exposed to scripts.
        /// </summary>
        [Description("Determines whether script code on HTML pages in the URL security zone is allowed to use Java applets if the properties, methods, and events of the applet are exposed to scripts.")]
        SCRIPT_JAVA_USE = 0x00001402, // 5122

        /// <summary>
        /// Maximum value for a URL action script flag.
        /// </summary>
        [Description("Maximum value for a URL action script flag.")]
        SCRIPT_MAX = 0x000015ff, // 5631

        /// <summary>
        /// Minimum value for a URL action script flag.
        /// </summary>
        [Description("Minimum value for a URL action script flag.")]
        SCRIPT_MIN = 0x00001400, // 5120

        /// <summary>
        /// Do not use ActiveX safety for objects created by scripts.
        /// </summary>
        [Description("Do not use ActiveX safety for objects created by scripts.")]
        SCRIPT_OVERRIDE_SAFETY = 0x00001401, // 5121

        /// <summary>
        /// Internet Explorer 5 and later. Determines whether scripts can do paste operations.
        /// </summary>
        [Description("Internet Explorer 5 and later. Determines whether scripts can do paste operations.")]
        SCRIPT_PASTE = 0x00001407, // 5127

        /// <summary>
        /// Determines whether script code on the pages in the URL security zone is run.
        /// </summary>
        [Description("Determines whether script code on the pages in the URL security zone is run.")]
        SCRIPT_RUN = 0x00001400, // 5120

        /// <summary>
        /// Determines whether scripting of safe ActiveX Controls is allowed.
        /// </summary>
        [Description("Determines whether scripting of safe ActiveX Controls is allowed.")]
        SCRIPT_SAFE_ACTIVEX = 0x00001405, // 5125

        /// <summary>
        /// Internet Explorer 8. Enables or disables cross-site scripting (XSS) filter. This security setting determines the default 
        /// behavior of the browser if the x-xss-protection HTTP response header is not present.
        /// </summary>
        [Description("Internet Explorer 8. Enables or disables cross-site scripting (XSS) filter. This security setting determines the default behavior of the browser if the x-xss-protection HTTP response header is not present.")]
        SCRIPT_XSSFILTER = 0x00001409, // 5129

        /// <summary>
        /// Current maximum value for a URL action Shell flag.
        /// </summary>
        [Description("Current maximum value for a URL action Shell flag.")]
        SHELL_CURR_MAX = 0x0000180c, // 6156

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. 
        /// Determines whether to allow drag-and-drop operations that originate from Internet Explorer.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to allow drag-and-drop operations that originate from Internet Explorer.")]
        SHELL_ENHANCED_DRAGDROP_SECURITY = 0x0000180b, // 6155

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching dangerous files 
        /// (file types known to be used by viruses and other malicious code) is permitted from the URL security zone.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching dangerous files (file types known to be used by viruses and other malicious code) is permitted from the URL security zone.")]
        SHELL_EXECUTE_HIGHRISK = 0x00001806, // 6150

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching typically safe files (data only) 
        /// is permitted from the URL security zone.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching typically safe files (data only) is permitted from the URL security zone.")]
        SHELL_EXECUTE_LOWRISK = 0x00001808, // 6152

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching ambiguous files 
        /// (file types that could be used by viruses or other malicious code) is permitted from the URL security zone.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether launching ambiguous files (file types that could be used by viruses or other malicious code) is permitted from the URL security zone.")]
        SHELL_EXECUTE_MODRISK = 0x00001807, // 6151

        /// <summary>
        /// Internet Explorer 7. Determines whether extensions to the shell are allowed to load. Blocked extensions are never loaded.
        /// Approved shell extensions are not affected by this action.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether extensions to the shell are allowed to load. Blocked extensions are never loaded. Approved shell extensions are not affected by this action.")]
        SHELL_EXTENSIONSECURITY = 0x0000180c, // 6156

        /// <summary>
        /// Determines whether file downloads are permitted from the URL security zone of the HTML page with the link that is causing the download.
        /// </summary>
        [Description("Determines whether file downloads are permitted from the URL security zone of the HTML page with the link that is causing the download.")]
        SHELL_FILE_DOWNLOAD = 0x00001803, // 6147

        /// <summary>
        /// Determines whether desktop items can be installed.
        /// </summary>
        [Description("Determines whether desktop items can be installed.")]
        SHELL_INSTALL_DTITEMS = 0x00001800, // 6144

        /// <summary>
        /// Maximum value for a URL action Shell flag.
        /// </summary>
        [Description("Maximum value for a URL action Shell flag.")]
        SHELL_MAX = 0x000019ff, // 6655

        /// <summary>
        /// Minimum value for a URL action Shell flag.
        /// </summary>
        [Description("Minimum value for a URL action Shell flag.")]
        SHELL_MIN = 0x00001800, // 6144

        /// <summary>
        /// Determines whether Move or Copy operations are allowed.
        /// </summary>
        [Description("Determines whether Move or Copy operations are allowed.")]
        SHELL_MOVE_OR_COPY = 0x00001802, // 6146

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether to apply pop-up window management to Internet Explorer.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether to apply pop-up window management to Internet Explorer.")]
        SHELL_POPUPMGR = 0x00001809, // 6153

        /// <summary>
        /// Windows 7. Determines whether a URL can be rendered as a preview for a federated search query in Windows Explorer.
        /// </summary>
        [Description("Windows 7. Determines whether a URL can be rendered as a preview for a federated search query in Windows Explorer.")]
        SHELL_PREVIEW = 0x0000180f, // 6159

        /// <summary>
        /// Windows 7. Determines whether a URL can be used as a federated search query source in Windows Explorer. 
        /// If denied, the remote server cannot be searched.
        /// </summary>
        [Description("Windows 7. Determines whether a URL can be used as a federated search query source in Windows Explorer. If denied, the remote server cannot be searched.")]
        SHELL_REMOTEQUERY = 0x0000180e, // 6158

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. Determines whether OLE objects are allowed to load in WordPad.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. Determines whether OLE objects are allowed to load in WordPad.")]
        SHELL_RTF_OBJECTS_LOAD = 0x0000180a, // 6154

        /// <summary>
        /// Internet Explorer 7 and later. Determines whether files can be moved or copied to and from the specified location.
        /// </summary>
        [Description("Internet Explorer 7 and later. Determines whether files can be moved or copied to and from the specified location.")]
        SHELL_SECURE_DRAGSOURCE = 0x0000180d, // 6157

        /// <summary>
        /// Internet Explorer 6 for Windows XP SP2 and later. See SHELL_EXECUTE_HIGHRISK.
        /// </summary>
        [Description("Internet Explorer 6 for Windows XP SP2 and later. See SHELL_EXECUTE_HIGHRISK.")]
        SHELL_SHELLEXECUTE = 0x00001806, // 6150

        /// <summary>
        /// Determines whether launching of applications and files is permitted from the URL security zone.
        /// </summary>
        [Description("Determines whether launching of applications and files is permitted from the URL security zone.")]
        SHELL_VERB = 0x00001804, // 6148

        /// <summary>
        /// Determines whether executable files and HTML pages can be launched from WebView. 
        /// There is no user interface that affects this URL action.
        /// </summary>
        [Description("Determines whether executable files and HTML pages can be launched from WebView. There is no user interface that affects this URL action.")]
        SHELL_WEBVIEW_VERB = 0x00001805, // 6149

        /// <summary>
        /// Internet Explorer 7. Determines whether to launch .NET Framework 3.0 browser applications, which are built on the 
        /// .NET Framework 3.0 platform.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to launch .NET Framework 3.0 browser applications, which are built on the .NET Framework 3.0 platform.")]
        WINDOWS_BROWSER_APPLICATIONS = 0x00002400, // 9216

        /// <summary>
        /// Internet Explorer 7. Determines whether .NET Framework 3.0 Runtime Components Setup is allowed.
        /// </summary>
        [Description("Internet Explorer 7. Determines whether .NET Framework 3.0 Runtime Components Setup is allowed.")]
        WINFX_SETUP = 0x00002600, // 9728

        /// <summary>
        /// Internet Explorer 7. Determines whether to allow XPS Documents, which are files that are designed to provide users 
        /// with a consistent document appearance regardless of where and how the document is viewed or printed. 
        /// </summary>
        [Description("Internet Explorer 7. Determines whether to allow XPS Documents, which are files that are designed to provide users with a consistent document appearance regardless of where and how the document is viewed or printed.")]
        XPS_DOCUMENTS = 0x00002401 // 9217
    }
}
