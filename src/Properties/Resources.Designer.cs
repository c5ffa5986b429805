namespace FTPContentDistributor.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    public class Resources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("FTPContentDistributor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string APPLICATION_TITLE {
            get {
                return ResourceManager.GetString("APPLICATION_TITLE", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_ADD {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_ADD", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_DELETE {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_DELETE", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_RELOAD {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_RELOAD", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_VIEW_LARGE {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_VIEW_LARGE", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_VIEW_MEDIUM {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_VIEW_MEDIUM", resourceCulture);
            }
        }
        public static string BALLOON_CONTENTS_VIEW_SMALL {
            get {
                return ResourceManager.GetString("BALLOON_CONTENTS_VIEW_SMALL", resourceCulture);
            }
        }
        public static string BALLOON_CUSTOM {
            get {
                return ResourceManager.GetString("BALLOON_CUSTOM", resourceCulture);
            }
        }
        public static string BALLOON_FINISH {
            get {
                return ResourceManager.GetString("BALLOON_FINISH", resourceCulture);
            }
        }
        public static string BALLOON_LIST_COPY {
            get {
                return ResourceManager.GetString("BALLOON_LIST_COPY", resourceCulture);
            }
        }
        public static string BALLOON_LIST_DELETE {
            get {
                return ResourceManager.GetString("BALLOON_LIST_DELETE", resourceCulture);
            }
        }
        public static string BALLOON_LIST_MAKE {
            get {
                return ResourceManager.GetString("BALLOON_LIST_MAKE", resourceCulture);
            }
        }
        public static string BALLOON_LISTFILE_EXPORT {
            get {
                return ResourceManager.GetString("BALLOON_LISTFILE_EXPORT", resourceCulture);
            }
        }
        public static string BALLOON_LISTFILE_IMPORT {
            get {
                return ResourceManager.GetString("BALLOON_LISTFILE_IMPORT", resourceCulture);
            }
        }
        public static string BALLOON_LISTNAME_CUSTOM {
            get {
                return ResourceManager.GetString("BALLOON_LISTNAME_CUSTOM", resourceCulture);
            }
        }
        public static string BALLOON_MONITOR_HORIZONTALLY {
            get {
                return ResourceManager.GetString("BALLOON_MONITOR_HORIZONTALLY", resourceCulture);
            }
        }
        public static string BALLOON_MONITOR_VERTICAL {
            get {
                return ResourceManager.GetString("BALLOON_MONITOR_VERTICAL", resourceCulture);
            }
        }
        public static string BALLOON_PANEL_DELETE {
            get {
                return ResourceManager.GetString("BALLOON_PANEL_DELETE", resourceCulture);
            }
        }
        public static string BALLOON_PANEL_EDIT {
            get {
                return ResourceManager.GetString("BALLOON_PANEL_EDIT", resourceCulture);
            }
        }
        public static string BALLOON_PANEL_LOG {
            get {
                return ResourceManager.GetString("BALLOON_PANEL_LOG", resourceCulture);
            }
        }
        public static string BALLOON_PANELDATA_EXPORT {
            get {
                return ResourceManager.GetString("BALLOON_PANELDATA_EXPORT", resourceCulture);
            }
        }
        public static string BALLOON_PANELDATA_IMPORT {
            get {
                return ResourceManager.GetString("BALLOON_PANELDATA_IMPORT", resourceCulture);
            }
        }
        public static string BALLOON_RESERVE_DELETE {
            get {
                return ResourceManager.GetString("BALLOON_RESERVE_DELETE", resourceCulture);
            }
        }
        public static string BALLOON_RESERVE_DELIVER {
            get {
                return ResourceManager.GetString("BALLOON_RESERVE_DELIVER", resourceCulture);
            }
        }
        public static string BALLOON_RESERVE_EDIT {
            get {
                return ResourceManager.GetString("BALLOON_RESERVE_EDIT", resourceCulture);
            }
        }
        public static string BALLOON_RESERVE_LOG {
            get {
                return ResourceManager.GetString("BALLOON_RESERVE_LOG", resourceCulture);
            }
        }
        public static string BUTTON_ADD {
            get {
                return ResourceManager.GetString("BUTTON_ADD", resourceCulture);
            }
        }
        public static string BUTTON_ADD_PANEL {
            get {
                return ResourceManager.GetString("BUTTON_ADD_PANEL", resourceCulture);
            }
        }
        public static string BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL", resourceCulture);
            }
        }
        public static string BUTTON_CANCEL_PANEL_SETTING {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL_PANEL_SETTING", resourceCulture);
            }
        }
        public static string BUTTON_CANCEL_USB_SELECT_WINDOW {
            get {
                return ResourceManager.GetString("BUTTON_CANCEL_USB_SELECT_WINDOW", resourceCulture);
            }
        }
        public static string BUTTON_CHECK_CONNECTION {
            get {
                return ResourceManager.GetString("BUTTON_CHECK_CONNECTION", resourceCulture);
            }
        }
        public static string BUTTON_DELETE {
            get {
                return ResourceManager.GetString("BUTTON_DELETE", resourceCulture);
            }
        }
        public static string BUTTON_DELETE_PANEL {
            get {
                return ResourceManager.GetString("BUTTON_DELETE_PANEL", resourceCulture);
            }
        }
        public static string BUTTON_DISTRIBUTE {
            get {
                return ResourceManager.GetString("BUTTON_DISTRIBUTE", resourceCulture);
            }
        }
        public static string BUTTON_EDIT_PANEL {
            get {
                return ResourceManager.GetString("BUTTON_EDIT_PANEL", resourceCulture);
            }
        }
        public static string BUTTON_NEW {
            get {
                return ResourceManager.GetString("BUTTON_NEW", resourceCulture);
            }
        }
        public static string BUTTON_OK {
            get {
                return ResourceManager.GetString("BUTTON_OK", resourceCulture);
            }
        }
        public static string BUTTON_OK_OPEN_FOLDER_CONFIRM_WINDOW {
            get {
                return ResourceManager.GetString("BUTTON_OK_OPEN_FOLDER_CONFIRM_WINDOW", resourceCulture);
            }
        }
        public static string BUTTON_OK_PANEL_SETTING {
            get {
                return ResourceManager.GetString("BUTTON_OK_PANEL_SETTING", resourceCulture);
            }
        }
        public static string BUTTON_OK_USB_SELECT_WINDOW {
            get {
                return ResourceManager.GetString("BUTTON_OK_USB_SELECT_WINDOW", resourceCulture);
            }
        }
        public static string BUTTON_OPEN {
            get {
                return ResourceManager.GetString("BUTTON_OPEN", resourceCulture);
            }
        }
        public static string BUTTON_OPEN_OPEN_FOLDER_CONFIRM_WINDOW {
            get {
                return ResourceManager.GetString("BUTTON_OPEN_OPEN_FOLDER_CONFIRM_WINDOW", resourceCulture);
            }
        }
        public static string BUTTON_PANEL_LOG {
            get {
                return ResourceManager.GetString("BUTTON_PANEL_LOG", resourceCulture);
            }
        }
        public static string BUTTON_RESERVE {
            get {
                return ResourceManager.GetString("BUTTON_RESERVE", resourceCulture);
            }
        }
        public static string BUTTON_RESERVE_MODE_END {
            get {
                return ResourceManager.GetString("BUTTON_RESERVE_MODE_END", resourceCulture);
            }
        }
        public static string BUTTON_RESERVE_MODE_START {
            get {
                return ResourceManager.GetString("BUTTON_RESERVE_MODE_START", resourceCulture);
            }
        }
        public static string BUTTON_SAVE {
            get {
                return ResourceManager.GetString("BUTTON_SAVE", resourceCulture);
            }
        }
        public static string BUTTON_USB_DISTRIBUTE {
            get {
                return ResourceManager.GetString("BUTTON_USB_DISTRIBUTE", resourceCulture);
            }
        }
        public static string CLOSE_MESSAGE {
            get {
                return ResourceManager.GetString("CLOSE_MESSAGE", resourceCulture);
            }
        }
        public static string CONNECTION_CHECK_TITLE {
            get {
                return ResourceManager.GetString("CONNECTION_CHECK_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_DELIVER_PROGRESS_MESSAGE {
            get {
                return ResourceManager.GetString("CONTENTS_DELIVER_PROGRESS_MESSAGE", resourceCulture);
            }
        }
        public static string CONTENTS_DELIVER_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_DELIVER_PROGRESS_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_EXPORT_MSG_ERROR {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_EXPORT_MSG_ERROR", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_EXPORT_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_EXPORT_PROGRESS_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_EXPORT_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_EXPORT_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_IMPORT_FOLDER_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_IMPORT_FOLDER_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_IMPORT_MSG_ERROR {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_IMPORT_MSG_ERROR", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_IMPORT_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_IMPORT_PROGRESS_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_LIST_IMPORT_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_LIST_IMPORT_TITLE", resourceCulture);
            }
        }
        public static string CONTENTS_REDELIVER_PROGRESS_MESSAGE {
            get {
                return ResourceManager.GetString("CONTENTS_REDELIVER_PROGRESS_MESSAGE", resourceCulture);
            }
        }
        public static string CONTENTS_REDELIVER_PROGRESS_TITLE {
            get {
                return ResourceManager.GetString("CONTENTS_REDELIVER_PROGRESS_TITLE", resourceCulture);
            }
        }
        public static string CONTENTSLIST_COUNT {
            get {
                return ResourceManager.GetString("CONTENTSLIST_COUNT", resourceCulture);
            }
        }
        public static string DEFAULT_CONTENTSLIST_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_CONTENTSLIST_NAME", resourceCulture);
            }
        }
        public static string DEFAULT_FTP_PASSWORD {
            get {
                return ResourceManager.GetString("DEFAULT_FTP_PASSWORD", resourceCulture);
            }
        }
        public static string DEFAULT_FTP_USER {
            get {
                return ResourceManager.GetString("DEFAULT_FTP_USER", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_JPEG {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_JPEG", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_WMV {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_CONTENTS_ILLEGAL_WMV", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FILE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FILE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_NOTHING_STORAGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_NOTHING_STORAGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_LOCK_STORAGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_LOCK_STORAGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_FULL_STORAGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_FULL_STORAGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_AUTH {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_AUTH", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_NOT_SUPPORT", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_FTP_STORAGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_FTP_STORAGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_ATPL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_ATPL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_FTP_ONOFF {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_FTP_ONOFF", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_INPUT {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_INPUT", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_MEDIA_TYPE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_MEDIA_TYPE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_MODEL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_MODEL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_GET_DATA_POWER {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_GET_DATA_POWER", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_INPUT_CHANGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_INPUT_CHANGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_MEDIA_PLAYER_RESET {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_MEDIA_PLAYER_RESET", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_NOT_CONTENTS {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_NOT_CONTENTS", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_NOT_PANEL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_NOT_PANEL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_PANEL_BUSY {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_PANEL_BUSY", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_PANEL_NOT_SUPPORT", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_POWER_STATUS_CHANGE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_POWER_STATUS_CHANGE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_SET_DATE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_SET_DATE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET_DIFF_PATH {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET_DIFF_PATH", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET_SETTING_OFF {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET_SETTING_OFF", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET_NOTHING {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET_NOTHING", resourceCulture);
            }
        }
        public static string MEDIA_PLAY_NOT_CLOCK_SETTING {
            get {
                return ResourceManager.GetString("MEDIA_PLAY_NOT_CLOCK_SETTING", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH", resourceCulture);
            }
        }
        public static string DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH_DUPLICATE {
            get {
                return ResourceManager.GetString("DELIVER_MSG_DETAIL_ERROR_TELNET_AUTH_DUPLICATE", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_CANCEL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_CANCEL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_CANCEL_CONNECT_CHECK {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_CANCEL_CONNECT_CHECK", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_CANCEL_DETAIL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_CANCEL_DETAIL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_ERROR {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_ERROR", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_ERROR_AUTH {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_ERROR_AUTH", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_ERROR_DELIVER {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_ERROR_DELIVER", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_ERROR_NETWORK {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_ERROR_NETWORK", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_ERROR_PANEL {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_ERROR_PANEL", resourceCulture);
            }
        }
        public static string DELIVER_MSG_RESULT_OK {
            get {
                return ResourceManager.GetString("DELIVER_MSG_RESULT_OK", resourceCulture);
            }
        }
        public static string DELIVER_PANEL_NAME {
            get {
                return ResourceManager.GetString("DELIVER_PANEL_NAME", resourceCulture);
            }
        }
        public static string DELIVER_PROGRESS {
            get {
                return ResourceManager.GetString("DELIVER_PROGRESS", resourceCulture);
            }
        }
        public static string DELIVER_PROGRESS_FILE_SENDING {
            get {
                return ResourceManager.GetString("DELIVER_PROGRESS_FILE_SENDING", resourceCulture);
            }
        }
        public static string DELIVER_PROGRESS_FINISHING {
            get {
                return ResourceManager.GetString("DELIVER_PROGRESS_FINISHING", resourceCulture);
            }
        }
        public static string DELIVER_PROGRESS_PREPAIRING {
            get {
                return ResourceManager.GetString("DELIVER_PROGRESS_PREPAIRING", resourceCulture);
            }
        }
        public static string DELIVER_PROGRESS_REFLECTING {
            get {
                return ResourceManager.GetString("DELIVER_PROGRESS_REFLECTING", resourceCulture);
            }
        }
        public static string DELIVER_RESULT_SETTING_TITLE {
            get {
                return ResourceManager.GetString("DELIVER_RESULT_SETTING_TITLE", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_BUTTON_CANCEL", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_BUTTON_LOG {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_BUTTON_LOG", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_BUTTON_OK {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_BUTTON_OK", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_BUTTON_REDELIVER {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_BUTTON_REDELIVER", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_PANEL_HEADER_ALL_CHECK {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_PANEL_HEADER_ALL_CHECK", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_PANEL_HEADER_CHECK {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_PANEL_HEADER_CHECK", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_PANEL_HEADER_RESULT {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_PANEL_HEADER_RESULT", resourceCulture);
            }
        }
        public static string DELIVER_SETTING_TITLE {
            get {
                return ResourceManager.GetString("DELIVER_SETTING_TITLE", resourceCulture);
            }
        }
        public static string DIALOG_CONTENT_DELETE {
            get {
                return ResourceManager.GetString("DIALOG_CONTENT_DELETE", resourceCulture);
            }
        }
        public static string DIALOG_CONTENTSLIST_DELETE {
            get {
                return ResourceManager.GetString("DIALOG_CONTENTSLIST_DELETE", resourceCulture);
            }
        }
        public static string DIALOG_CONTENTSLIST_NAME_INPUT {
            get {
                return ResourceManager.GetString("DIALOG_CONTENTSLIST_NAME_INPUT", resourceCulture);
            }
        }
        public static string DIALOG_CONTENTSLIST_RENAME {
            get {
                return ResourceManager.GetString("DIALOG_CONTENTSLIST_RENAME", resourceCulture);
            }
        }
        public static string DIALOG_MESSAGE_OPEN_IMPORT_FOLDER {
            get {
                return ResourceManager.GetString("DIALOG_MESSAGE_OPEN_IMPORT_FOLDER", resourceCulture);
            }
        }
        public static string DIALOG_SETTING_TITLE {
            get {
                return ResourceManager.GetString("DIALOG_SETTING_TITLE", resourceCulture);
            }
        }
        public static string DISTRIBUTE_REPEAT_FILENAME {
            get {
                return ResourceManager.GetString("DISTRIBUTE_REPEAT_FILENAME", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap dragarea {
            get {
                object obj = ResourceManager.GetObject("dragarea", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string ENTER_FTP_PORT_TNUMBER {
            get {
                return ResourceManager.GetString("ENTER_FTP_PORT_TNUMBER", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string EXPORT_MSG_ERROR {
            get {
                return ResourceManager.GetString("EXPORT_MSG_ERROR", resourceCulture);
            }
        }
        public static string EXPORT_MSG_ERROR_NON_PANEL {
            get {
                return ResourceManager.GetString("EXPORT_MSG_ERROR_NON_PANEL", resourceCulture);
            }
        }
        public static string EXPORT_TITLE {
            get {
                return ResourceManager.GetString("EXPORT_TITLE", resourceCulture);
            }
        }
        public static string FILE_DIALOG_CONTENTS_LIST_FILTER {
            get {
                return ResourceManager.GetString("FILE_DIALOG_CONTENTS_LIST_FILTER", resourceCulture);
            }
        }
        public static string FILE_DIALOG_FILTER {
            get {
                return ResourceManager.GetString("FILE_DIALOG_FILTER", resourceCulture);
            }
        }
        public static string FILE_DIALOG_FILTER_TOPAZ {
            get {
                return ResourceManager.GetString("FILE_DIALOG_FILTER_TOPAZ", resourceCulture);
            }
        }
        public static string FILE_DIALOG_JPEG_FILTER {
            get {
                return ResourceManager.GetString("FILE_DIALOG_JPEG_FILTER", resourceCulture);
            }
        }
        public static string FILE_DIALOG_PANEL_FILTER {
            get {
                return ResourceManager.GetString("FILE_DIALOG_PANEL_FILTER", resourceCulture);
            }
        }
        public static string FILE_DIALOG_WMV_FILTER {
            get {
                return ResourceManager.GetString("FILE_DIALOG_WMV_FILTER", resourceCulture);
            }
        }
        public static string FILE_DIALOG_WMV_FILTER_TOPAZ {
            get {
                return ResourceManager.GetString("FILE_DIALOG_WMV_FILTER_TOPAZ", resourceCulture);
            }
        }
        public static string FILE_DOESNOTEXIST_TARGETMODEL {
            get {
                return ResourceManager.GetString("FILE_DOESNOTEXIST_TARGETMODEL", resourceCulture);
            }
        }
        public static string FILE_ISREADONLY_STATUS {
            get {
                return ResourceManager.GetString("FILE_ISREADONLY_STATUS", resourceCulture);
            }
        }
        public static string FILE_NAMEALREADY_EXISTS {
            get {
                return ResourceManager.GetString("FILE_NAMEALREADY_EXISTS", resourceCulture);
            }
        }
        public static string FILENAME_DUPLICATECOPY_CHANGENAME {
            get {
                return ResourceManager.GetString("FILENAME_DUPLICATECOPY_CHANGENAME", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_ALL_SELECT {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_ALL_SELECT", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_CHECK_LOG {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_CHECK_LOG", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_CONTENTS_LIST {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_CONTENTS_LIST", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_DELETE {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_DELETE", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_DELIVER {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_DELIVER", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_EDIT {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_EDIT", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_FRI {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_FRI", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_LOG {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_LOG", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_MON {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_MON", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_NAME {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_NAME", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_PANEL_COUNT {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_PANEL_COUNT", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_SAT {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_SAT", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_SUN {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_SUN", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_THU {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_THU", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_TUE {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_TUE", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_VIEW {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_VIEW", resourceCulture);
            }
        }
        public static string HEADER_RESERVE_LIST_WED {
            get {
                return ResourceManager.GetString("HEADER_RESERVE_LIST_WED", resourceCulture);
            }
        }
        public static string IMPORT_MSG_ERROR {
            get {
                return ResourceManager.GetString("IMPORT_MSG_ERROR", resourceCulture);
            }
        }
        public static string IMPORT_MSG_ERROR_ILLEGAL_FILE {
            get {
                return ResourceManager.GetString("IMPORT_MSG_ERROR_ILLEGAL_FILE", resourceCulture);
            }
        }
        public static string IMPORT_TITLE {
            get {
                return ResourceManager.GetString("IMPORT_TITLE", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap jpg {
            get {
                object obj = ResourceManager.GetObject("jpg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap jpg_f {
            get {
                object obj = ResourceManager.GetObject("jpg_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap jpg_green {
            get {
                object obj = ResourceManager.GetObject("jpg_green", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap jpg_n {
            get {
                object obj = ResourceManager.GetObject("jpg_n", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string LABEL_ADD_RESERVE {
            get {
                return ResourceManager.GetString("LABEL_ADD_RESERVE", resourceCulture);
            }
        }
        public static string LABEL_CONTENTS_SIZE {
            get {
                return ResourceManager.GetString("LABEL_CONTENTS_SIZE", resourceCulture);
            }
        }
        public static string LABEL_CONTENTSLIST_RESERVED {
            get {
                return ResourceManager.GetString("LABEL_CONTENTSLIST_RESERVED", resourceCulture);
            }
        }
        public static string LABEL_RESERVE_LIST {
            get {
                return ResourceManager.GetString("LABEL_RESERVE_LIST", resourceCulture);
            }
        }
        public static string LABEL_RESERVE_MODE {
            get {
                return ResourceManager.GetString("LABEL_RESERVE_MODE", resourceCulture);
            }
        }
        public static string LIST_HEADER_ADDRESS {
            get {
                return ResourceManager.GetString("LIST_HEADER_ADDRESS", resourceCulture);
            }
        }
        public static string LIST_HEADER_CHECK_CONNECTION {
            get {
                return ResourceManager.GetString("LIST_HEADER_CHECK_CONNECTION", resourceCulture);
            }
        }
        public static string LIST_HEADER_LOCATION {
            get {
                return ResourceManager.GetString("LIST_HEADER_LOCATION", resourceCulture);
            }
        }
        public static string LIST_HEADER_PANEL_ALL_SELECT {
            get {
                return ResourceManager.GetString("LIST_HEADER_PANEL_ALL_SELECT", resourceCulture);
            }
        }
        public static string LIST_HEADER_PANEL_NAME {
            get {
                return ResourceManager.GetString("LIST_HEADER_PANEL_NAME", resourceCulture);
            }
        }
        public static string LISTOF_ALREADY_EXISTING_RESERVATION {
            get {
                return ResourceManager.GetString("LISTOF_ALREADY_EXISTING_RESERVATION", resourceCulture);
            }
        }
        public static string LOG_VIEWER_BUTTON_OK {
            get {
                return ResourceManager.GetString("LOG_VIEWER_BUTTON_OK", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_ADDRESS {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_ADDRESS", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_CONTENTS_LIST {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_CONTENTS_LIST", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_DATE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_DATE", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_PANEL {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_PANEL", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_PLACE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_PLACE", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_RESERVE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_RESERVE", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_RESULT {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_RESULT", resourceCulture);
            }
        }
        public static string LOG_VIEWER_HEADER_SUCCESS {
            get {
                return ResourceManager.GetString("LOG_VIEWER_HEADER_SUCCESS", resourceCulture);
            }
        }
        public static string LOG_VIEWER_NG {
            get {
                return ResourceManager.GetString("LOG_VIEWER_NG", resourceCulture);
            }
        }
        public static string LOG_VIEWER_OK {
            get {
                return ResourceManager.GetString("LOG_VIEWER_OK", resourceCulture);
            }
        }
        public static string LOG_VIEWER_WINDOW_TITLE_DELIVER {
            get {
                return ResourceManager.GetString("LOG_VIEWER_WINDOW_TITLE_DELIVER", resourceCulture);
            }
        }
        public static string LOG_VIEWER_WINDOW_TITLE_PANEL {
            get {
                return ResourceManager.GetString("LOG_VIEWER_WINDOW_TITLE_PANEL", resourceCulture);
            }
        }
        public static string LOG_VIEWER_WINDOW_TITLE_RESERVE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_WINDOW_TITLE_RESERVE", resourceCulture);
            }
        }
        public static string MACHINE_MODEL_DOES_NOT_MATCH {
            get {
                return ResourceManager.GetString("MACHINE_MODEL_DOES_NOT_MATCH", resourceCulture);
            }
        }
        public static string MEDIA_PLAY_NOTWORKING {
            get {
                return ResourceManager.GetString("MEDIA_PLAY_NOTWORKING", resourceCulture);
            }
        }
        public static string MEDIA_PLAY_STATE_CANNOT {
            get {
                return ResourceManager.GetString("MEDIA_PLAY_STATE_CANNOT", resourceCulture);
            }
        }
        public static string MESSAGE_CONFIRM_NORMAL_MODE_CHANGE {
            get {
                return ResourceManager.GetString("MESSAGE_CONFIRM_NORMAL_MODE_CHANGE", resourceCulture);
            }
        }
        public static string MESSAGE_CONFIRM_PANEL_DELETE {
            get {
                return ResourceManager.GetString("MESSAGE_CONFIRM_PANEL_DELETE", resourceCulture);
            }
        }
        public static string MESSAGE_CONFIRM_PANEL_IMPORT {
            get {
                return ResourceManager.GetString("MESSAGE_CONFIRM_PANEL_IMPORT", resourceCulture);
            }
        }
        public static string MESSAGE_CONFIRM_RESERVE_DELETE {
            get {
                return ResourceManager.GetString("MESSAGE_CONFIRM_RESERVE_DELETE", resourceCulture);
            }
        }
        public static string MESSAGE_CONFIRM_RESERVE_MODE_CHANGE {
            get {
                return ResourceManager.GetString("MESSAGE_CONFIRM_RESERVE_MODE_CHANGE", resourceCulture);
            }
        }
        public static string MESSAGE_CONTENTSLIST_DELETE_CONFIRM {
            get {
                return ResourceManager.GetString("MESSAGE_CONTENTSLIST_DELETE_CONFIRM", resourceCulture);
            }
        }
        public static string MESSAGE_CONTENTSLIST_DELETE_CONFIRM_RESERVED {
            get {
                return ResourceManager.GetString("MESSAGE_CONTENTSLIST_DELETE_CONFIRM_RESERVED", resourceCulture);
            }
        }
        public static string MESSAGE_CONTENTSLIST_NAME_INPUT {
            get {
                return ResourceManager.GetString("MESSAGE_CONTENTSLIST_NAME_INPUT", resourceCulture);
            }
        }
        public static string MESSAGE_CONTENTSLIST_RENAME {
            get {
                return ResourceManager.GetString("MESSAGE_CONTENTSLIST_RENAME", resourceCulture);
            }
        }
        public static string MESSAGE_COUNTDOWN_REBOOT {
            get {
                return ResourceManager.GetString("MESSAGE_COUNTDOWN_REBOOT", resourceCulture);
            }
        }
        public static string MESSAGE_COUNTDOWN_SHUTDOWN {
            get {
                return ResourceManager.GetString("MESSAGE_COUNTDOWN_SHUTDOWN", resourceCulture);
            }
        }
        public static string MESSAGE_DRAG_AND_DROP_HERE {
            get {
                return ResourceManager.GetString("MESSAGE_DRAG_AND_DROP_HERE", resourceCulture);
            }
        }
        public static string MESSAGE_DRAG_AND_DROP_HERE_TOPAZ {
            get {
                return ResourceManager.GetString("MESSAGE_DRAG_AND_DROP_HERE_TOPAZ", resourceCulture);
            }
        }
        public static string MESSAGE_DUPLICATE_LAUNCH {
            get {
                return ResourceManager.GetString("MESSAGE_DUPLICATE_LAUNCH", resourceCulture);
            }
        }
        public static string MESSAGE_DUPLICATE_LAUNCH_TITLE {
            get {
                return ResourceManager.GetString("MESSAGE_DUPLICATE_LAUNCH_TITLE", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_CONTENTS_MAX_OVER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_CONTENTS_MAX_OVER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_CONTENTSLIST_MAX_OVER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_CONTENTSLIST_MAX_OVER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_DB {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_DB", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_DISKFULL {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_DISKFULL", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILE_ADD_OTHER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILE_ADD_OTHER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILESIZE_MAX_OVER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILESIZE_MAX_OVER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILETYPE_MISSMATCH_JPG {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILETYPE_MISSMATCH_JPG", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILETYPE_MISSMATCH_MIXED {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILETYPE_MISSMATCH_MIXED", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT_TOPAZ {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILETYPE_MISSMATCH_SELECT_TOPAZ", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_FILETYPE_MISSMATCH_WMV {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_FILETYPE_MISSMATCH_WMV", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_IMPORT_PANEL_MISSMATCH {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_IMPORT_PANEL_MISSMATCH", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_LISTNAME_MAX_OVER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_LISTNAME_MAX_OVER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_PANEL_MAX {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_PANEL_MAX", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_USB_DELIVER {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_USB_DELIVER", resourceCulture);
            }
        }
        public static string MESSAGE_ERROR_USB_NOT_EXIST {
            get {
                return ResourceManager.GetString("MESSAGE_ERROR_USB_NOT_EXIST", resourceCulture);
            }
        }
        public static string MESSAGE_GUIDANCE_REDISPLAY {
            get {
                return ResourceManager.GetString("MESSAGE_GUIDANCE_REDISPLAY", resourceCulture);
            }
        }
        public static string MESSAGE_PANEL_SETTING_IP_ADDRESS_DUPLICATE {
            get {
                return ResourceManager.GetString("MESSAGE_PANEL_SETTING_IP_ADDRESS_DUPLICATE", resourceCulture);
            }
        }
        public static string MESSAGE_PANEL_SETTING_NO_IP_ADDRESS {
            get {
                return ResourceManager.GetString("MESSAGE_PANEL_SETTING_NO_IP_ADDRESS", resourceCulture);
            }
        }
        public static string MESSAGE_PANEL_SETTING_NO_PANEL_NAME {
            get {
                return ResourceManager.GetString("MESSAGE_PANEL_SETTING_NO_PANEL_NAME", resourceCulture);
            }
        }
        public static string MESSAGE_PROGRESS_CONNECTION_CHECK_PANEL {
            get {
                return ResourceManager.GetString("MESSAGE_PROGRESS_CONNECTION_CHECK_PANEL", resourceCulture);
            }
        }
        public static string MESSAGE_PROGRESS_USB_DELIVER {
            get {
                return ResourceManager.GetString("MESSAGE_PROGRESS_USB_DELIVER", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_ADJUST_PANEL_DATE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_ADJUST_PANEL_DATE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_APP_MANAGE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_APP_MANAGE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_APP_PANEL_MANAGE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_APP_PANEL_MANAGE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_AUTOPLAY {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_AUTOPLAY", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_CHANGE_MODEL {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_CHANGE_MODEL", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_PC_MANAGE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_PC_MANAGE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_PLAY_TYPE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_PLAY_TYPE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL_DATE_HOUR {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL_DATE_HOUR", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL_DATE_MINUTES {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL_DATE_MINUTES", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL_ENABLE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL_ENABLE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL_REBOOT {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL_REBOOT", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_CONTROL_SHUTDOWN {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_CONTROL_SHUTDOWN", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_POWER_ON {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_POWER_ON", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_RESERVE_MODE {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_RESERVE_MODE", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE1 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE1", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE2 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE2", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE3 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE3", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE4 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE4", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE5 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE5", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE6 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE6", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_SCHEDULE7 {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_SCHEDULE7", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_START_UP {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_START_UP", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_STARTUP_WHEN_LOGON {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_STARTUP_WHEN_LOGON", resourceCulture);
            }
        }
        public static string MESSAGE_SETTING_VERSION_INFO {
            get {
                return ResourceManager.GetString("MESSAGE_SETTING_VERSION_INFO", resourceCulture);
            }
        }
        public static string MESSAGE_UNEXPECTED_ERROR {
            get {
                return ResourceManager.GetString("MESSAGE_UNEXPECTED_ERROR", resourceCulture);
            }
        }
        public static string MESSAGE_USB_DELIVER_CANCEL {
            get {
                return ResourceManager.GetString("MESSAGE_USB_DELIVER_CANCEL", resourceCulture);
            }
        }
        public static string MESSAGE_USB_DELIVER_COMPLETE {
            get {
                return ResourceManager.GetString("MESSAGE_USB_DELIVER_COMPLETE", resourceCulture);
            }
        }
        public static string MESSAGE_WINDOW_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("MESSAGE_WINDOW_BUTTON_CANCEL", resourceCulture);
            }
        }
        public static string MESSAGE_WINDOW_BUTTON_OK {
            get {
                return ResourceManager.GetString("MESSAGE_WINDOW_BUTTON_OK", resourceCulture);
            }
        }
        public static string MODIFY_THE_FILENAME {
            get {
                return ResourceManager.GetString("MODIFY_THE_FILENAME", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap mp4 {
            get {
                object obj = ResourceManager.GetObject("mp4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string PANEL_CHECK_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("PANEL_CHECK_CONNECTION_ERROR", resourceCulture);
            }
        }
        public static string PANEL_CHECK_CONNECTION_OK {
            get {
                return ResourceManager.GetString("PANEL_CHECK_CONNECTION_OK", resourceCulture);
            }
        }
        public static string PANEL_COUNT {
            get {
                return ResourceManager.GetString("PANEL_COUNT", resourceCulture);
            }
        }
        public static string PANEL_SETTING_ADDRESS {
            get {
                return ResourceManager.GetString("PANEL_SETTING_ADDRESS", resourceCulture);
            }
        }
        public static string PANEL_SETTING_DETAILS {
            get {
                return ResourceManager.GetString("PANEL_SETTING_DETAILS", resourceCulture);
            }
        }
        public static string PANEL_SETTING_FTP {
            get {
                return ResourceManager.GetString("PANEL_SETTING_FTP", resourceCulture);
            }
        }
        public static string PANEL_SETTING_FTP_PASSWORD {
            get {
                return ResourceManager.GetString("PANEL_SETTING_FTP_PASSWORD", resourceCulture);
            }
        }
        public static string PANEL_SETTING_FTP_PORT {
            get {
                return ResourceManager.GetString("PANEL_SETTING_FTP_PORT", resourceCulture);
            }
        }
        public static string PANEL_SETTING_FTP_USER {
            get {
                return ResourceManager.GetString("PANEL_SETTING_FTP_USER", resourceCulture);
            }
        }
        public static string PANEL_SETTING_GROUP_HEADER {
            get {
                return ResourceManager.GetString("PANEL_SETTING_GROUP_HEADER", resourceCulture);
            }
        }
        public static string PANEL_SETTING_IP_ADDRESS {
            get {
                return ResourceManager.GetString("PANEL_SETTING_IP_ADDRESS", resourceCulture);
            }
        }
        public static string PANEL_SETTING_PANEL_NAME {
            get {
                return ResourceManager.GetString("PANEL_SETTING_PANEL_NAME", resourceCulture);
            }
        }
        public static string PANEL_SETTING_PLACE {
            get {
                return ResourceManager.GetString("PANEL_SETTING_PLACE", resourceCulture);
            }
        }
        public static string PANEL_SETTING_TELNET {
            get {
                return ResourceManager.GetString("PANEL_SETTING_TELNET", resourceCulture);
            }
        }
        public static string PANEL_SETTING_TELNET_PASSWORD {
            get {
                return ResourceManager.GetString("PANEL_SETTING_TELNET_PASSWORD", resourceCulture);
            }
        }
        public static string PANEL_SETTING_TELNET_USER {
            get {
                return ResourceManager.GetString("PANEL_SETTING_TELNET_USER", resourceCulture);
            }
        }
        public static string PANEL_SETTING_TITLE_ADD {
            get {
                return ResourceManager.GetString("PANEL_SETTING_TITLE_ADD", resourceCulture);
            }
        }
        public static string PANEL_SETTING_TITLE_EDIT {
            get {
                return ResourceManager.GetString("PANEL_SETTING_TITLE_EDIT", resourceCulture);
            }
        }
        public static string PROGRESS_FINISH_CONNECTION_CHECK_PANEL {
            get {
                return ResourceManager.GetString("PROGRESS_FINISH_CONNECTION_CHECK_PANEL", resourceCulture);
            }
        }
        public static string PROGRESS_FINISH_DELIVER_PANEL {
            get {
                return ResourceManager.GetString("PROGRESS_FINISH_DELIVER_PANEL", resourceCulture);
            }
        }
        public static string RESERVE_NAME_1 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_1", resourceCulture);
            }
        }
        public static string RESERVE_NAME_2 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_2", resourceCulture);
            }
        }
        public static string RESERVE_NAME_3 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_3", resourceCulture);
            }
        }
        public static string RESERVE_NAME_4 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_4", resourceCulture);
            }
        }
        public static string RESERVE_NAME_5 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_5", resourceCulture);
            }
        }
        public static string RESERVE_NAME_6 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_6", resourceCulture);
            }
        }
        public static string RESERVE_NAME_7 {
            get {
                return ResourceManager.GetString("RESERVE_NAME_7", resourceCulture);
            }
        }
        public static string RESERVE_NO_PANEL {
            get {
                return ResourceManager.GetString("RESERVE_NO_PANEL", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_BUTTON_CANCEL {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_BUTTON_CANCEL", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_BUTTON_OK {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_BUTTON_OK", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_CONTENTS_LIST {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_CONTENTS_LIST", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_DAY_OF_WEEK {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_DAY_OF_WEEK", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_FRI {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_FRI", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_GROUP_HEADER {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_GROUP_HEADER", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_HOUR {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_HOUR", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_MINUTES {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_MINUTES", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_MON {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_MON", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_PANEL {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_PANEL", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_PANEL_NAME {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_PANEL_NAME", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_RESERVE_NAME {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_RESERVE_NAME", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_SAT {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_SAT", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_SUN {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_SUN", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_THU {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_THU", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_TIME {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_TIME", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_TITLE_ADD {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_TITLE_ADD", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_TITLE_EDIT {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_TITLE_EDIT", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_TUE {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_TUE", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_VALIDATE_ERROR_CONTENTS_LIST {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_VALIDATE_ERROR_CONTENTS_LIST", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_VALIDATE_ERROR_DAY_OF_WEEK {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_VALIDATE_ERROR_DAY_OF_WEEK", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_VALIDATE_ERROR_PANEL {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_VALIDATE_ERROR_PANEL", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_VALIDATE_ERROR_RESERVE {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_VALIDATE_ERROR_RESERVE", resourceCulture);
            }
        }
        public static string RESERVE_SETTING_WED {
            get {
                return ResourceManager.GetString("RESERVE_SETTING_WED", resourceCulture);
            }
        }
        public static string SETTING_CHANGE_MODEL {
            get {
                return ResourceManager.GetString("SETTING_CHANGE_MODEL", resourceCulture);
            }
        }
        public static string TAB_CONTENTS {
            get {
                return ResourceManager.GetString("TAB_CONTENTS", resourceCulture);
            }
        }
        public static string TAB_PANEL_MANAGEMENT {
            get {
                return ResourceManager.GetString("TAB_PANEL_MANAGEMENT", resourceCulture);
            }
        }
        public static string TAB_RESERVE_DISTRIBUTE {
            get {
                return ResourceManager.GetString("TAB_RESERVE_DISTRIBUTE", resourceCulture);
            }
        }
        public static string TITLE_ERROR_PANEL {
            get {
                return ResourceManager.GetString("TITLE_ERROR_PANEL", resourceCulture);
            }
        }
        public static string TITLE_USB_SELECT_WINDOW {
            get {
                return ResourceManager.GetString("TITLE_USB_SELECT_WINDOW", resourceCulture);
            }
        }
        public static string TITLE_USB_SELECT_WINDOWNAME {
            get {
                return ResourceManager.GetString("TITLE_USB_SELECT_WINDOWNAME", resourceCulture);
            }
        }
        public static string STRING_PUNCTUATION {
            get {
                return ResourceManager.GetString("STRING_PUNCTUATION", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap unknown_f {
            get {
                object obj = ResourceManager.GetObject("unknown_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap unknown_n {
            get {
                object obj = ResourceManager.GetObject("unknown_n", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap waiting_anime {
            get {
                object obj = ResourceManager.GetObject("waiting_anime", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap wmv {
            get {
                object obj = ResourceManager.GetObject("wmv", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap wmv_f {
            get {
                object obj = ResourceManager.GetObject("wmv_f", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap wmv_n {
            get {
                object obj = ResourceManager.GetObject("wmv_n", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap wmv_yellow {
            get {
                object obj = ResourceManager.GetObject("wmv_yellow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap jpg_Image {
            get {
                object obj = ResourceManager.GetObject("jpg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap mp4_Video {
            get {
                object obj = ResourceManager.GetObject("mp4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap wmv_Video {
            get {
                object obj = ResourceManager.GetObject("wmv", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
