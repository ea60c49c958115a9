namespace SpaceClaimAddIn.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свој проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SpaceClaimAddIn.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An unknown error occurred.
        /// </summary>
        internal static string Addin_Error_Common {
            get {
                return ResourceManager.GetString("Addin_Error_Common", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There can be an error occurred because no filter is selected. Please try again..
        /// </summary>
        internal static string Addin_Error_NoActiveWindow {
            get {
                return ResourceManager.GetString("Addin_Error_NoActiveWindow", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на First you need to connect to the SharePoint..
        /// </summary>
        internal static string Addin_Error_NoConnection {
            get {
                return ResourceManager.GetString("Addin_Error_NoConnection", resourceCulture);
            }
        }

        internal static string Addin_Error_NoDocument {
            get {
                return ResourceManager.GetString("Addin_Error_NoDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SharePoint plugin for SpaceClaim.
        /// </summary>
        internal static string Addin_MsgBoxTitle {
            get {
                return ResourceManager.GetString("Addin_MsgBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This assembly is used within this component already so it wont be added in the file tree..
        /// </summary>
        internal static string AlreadyMentionedInTheTree {
            get {
                return ResourceManager.GetString("AlreadyMentionedInTheTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap AssemblyImg {
            get {
                object obj = ResourceManager.GetObject("AssemblyImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Apply.
        /// </summary>
        internal static string Button_Apply {
            get {
                return ResourceManager.GetString("Button_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Browse.
        /// </summary>
        internal static string Button_Browse {
            get {
                return ResourceManager.GetString("Button_Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancel.
        /// </summary>
        internal static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Close.
        /// </summary>
        internal static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        internal static string Button_OK {
            get {
                return ResourceManager.GetString("Button_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check In Files.
        /// </summary>
        internal static string CheckIn_CheckInFiles {
            get {
                return ResourceManager.GetString("CheckIn_CheckInFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check In Operation.
        /// </summary>
        internal static string CheckIn_CheckInOperation {
            get {
                return ResourceManager.GetString("CheckIn_CheckInOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is checked out by another user..
        /// </summary>
        internal static string CheckIn_CheckOutByAnother {
            get {
                return ResourceManager.GetString("CheckIn_CheckOutByAnother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree...
        /// </summary>
        internal static string CheckIn_CreatingRefTree {
            get {
                return ResourceManager.GetString("CheckIn_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на this assembly is in opened document file tree. This is a new file so it will
        ///be added..
        /// </summary>
        internal static string CheckIn_FileWillBeAdded {
            get {
                return ResourceManager.GetString("CheckIn_FileWillBeAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No local copy.
        /// </summary>
        internal static string CheckIn_NoLocalCopy {
            get {
                return ResourceManager.GetString("CheckIn_NoLocalCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на is not checked out now..
        /// </summary>
        internal static string CheckIn_NotCheckedOut {
            get {
                return ResourceManager.GetString("CheckIn_NotCheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Removing Files From Server...
        /// </summary>
        internal static string CheckIn_RemovingFiles {
            get {
                return ResourceManager.GetString("CheckIn_RemovingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CheckInImg {
            get {
                object obj = ResourceManager.GetObject("CheckInImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Checking Out Files....
        /// </summary>
        internal static string CheckOut_CheckingOutFiles {
            get {
                return ResourceManager.GetString("CheckOut_CheckingOutFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is checked out by another user..
        /// </summary>
        internal static string CheckOut_CheckOutByAnother {
            get {
                return ResourceManager.GetString("CheckOut_CheckOutByAnother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is checked out by you..
        /// </summary>
        internal static string CheckOut_CheckOutByYou {
            get {
                return ResourceManager.GetString("CheckOut_CheckOutByYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check Out Operation.
        /// </summary>
        internal static string CheckOut_CheckOutOperation {
            get {
                return ResourceManager.GetString("CheckOut_CheckOutOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree....
        /// </summary>
        internal static string CheckOut_CreatingRefTree {
            get {
                return ResourceManager.GetString("CheckOut_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is not present on the server. Uploading this file is not allowed..
        /// </summary>
        internal static string CheckOut_DocumentNotInVault {
            get {
                return ResourceManager.GetString("CheckOut_DocumentNotInVault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на is missing..
        /// </summary>
        internal static string CheckOut_FileNotFound {
            get {
                return ResourceManager.GetString("CheckOut_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not present in server folder.
        /// </summary>
        internal static string CheckOut_NotInVault {
            get {
                return ResourceManager.GetString("CheckOut_NotInVault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CheckOutByOtherImg {
            get {
                object obj = ResourceManager.GetObject("CheckOutByOtherImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CheckOutImg {
            get {
                object obj = ResourceManager.GetObject("CheckOutImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CheckOutStatusImg {
            get {
                object obj = ResourceManager.GetObject("CheckOutStatusImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AssemblyFileName.
        /// </summary>
        internal static string DependencyFieldName {
            get {
                return ResourceManager.GetString("DependencyFieldName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is checked out by another user..
        /// </summary>
        internal static string DiscardCheckOut_CheckOutByAnother {
            get {
                return ResourceManager.GetString("DiscardCheckOut_CheckOutByAnother", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree...
        /// </summary>
        internal static string DiscardCheckOut_CreatingRefTree {
            get {
                return ResourceManager.GetString("DiscardCheckOut_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Undo Check Out Operation.
        /// </summary>
        internal static string DiscardCheckOut_DiscardCheckOutOperation {
            get {
                return ResourceManager.GetString("DiscardCheckOut_DiscardCheckOutOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Undoing Check Out of Files...
        /// </summary>
        internal static string DiscardCheckOut_DiscardingCheckOut {
            get {
                return ResourceManager.GetString("DiscardCheckOut_DiscardingCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is not present on the server. Uploading this file is not allowed..
        /// </summary>
        internal static string DiscardCheckOut_DocumentNotInVault {
            get {
                return ResourceManager.GetString("DiscardCheckOut_DocumentNotInVault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The following error(s) has occurred while transferring the file(s)..
        /// </summary>
        internal static string DiscardCheckOut_ErrorHapenned {
            get {
                return ResourceManager.GetString("DiscardCheckOut_ErrorHapenned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to delete local copy of the file..
        /// </summary>
        internal static string DiscardCheckOut_FailedToDeleteFile {
            get {
                return ResourceManager.GetString("DiscardCheckOut_FailedToDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is not checked out.
        /// </summary>
        internal static string DiscardCheckOut_NotCheckedOut {
            get {
                return ResourceManager.GetString("DiscardCheckOut_NotCheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DiscardCheckOutImg {
            get {
                object obj = ResourceManager.GetObject("DiscardCheckOutImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This file is already latest version..
        /// </summary>
        internal static string GetLatestVersion_AlreadyLatest {
            get {
                return ResourceManager.GetString("GetLatestVersion_AlreadyLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree....
        /// </summary>
        internal static string GetLatestVersion_CreatingRefTree {
            get {
                return ResourceManager.GetString("GetLatestVersion_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Get Latest Version Operation.
        /// </summary>
        internal static string GetLatestVersion_GetLatesVerOperation {
            get {
                return ResourceManager.GetString("GetLatestVersion_GetLatesVerOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Getting Latest Version of Files...
        /// </summary>
        internal static string GetLatestVersion_GettingLastVer {
            get {
                return ResourceManager.GetString("GetLatestVersion_GettingLastVer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The following files have been modified and only latest version has been retreived:.
        /// </summary>
        internal static string GetLatestVersion_ModifiedFile {
            get {
                return ResourceManager.GetString("GetLatestVersion_ModifiedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reopening downloaded documents....
        /// </summary>
        internal static string GetLatestVersion_ReopeningDocuments {
            get {
                return ResourceManager.GetString("GetLatestVersion_ReopeningDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap GetLatestVersionImg {
            get {
                object obj = ResourceManager.GetObject("GetLatestVersionImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File not found..
        /// </summary>
        internal static string Help_FileNotFound {
            get {
                return ResourceManager.GetString("Help_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap HelpImg {
            get {
                object obj = ResourceManager.GetObject("HelpImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap KeyGreenImg {
            get {
                object obj = ResourceManager.GetObject("KeyGreenImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap KeyImg {
            get {
                object obj = ResourceManager.GetObject("KeyImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LatestVerStatusImg {
            get {
                object obj = ResourceManager.GetObject("LatestVerStatusImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LoadImg {
            get {
                object obj = ResourceManager.GetObject("LoadImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connection.
        /// </summary>
        internal static string LoginForm_Caption {
            get {
                return ResourceManager.GetString("LoginForm_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connection with the SharePoint failed..
        /// </summary>
        internal static string LoginForm_ConnectionFailed {
            get {
                return ResourceManager.GetString("LoginForm_ConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Password.
        /// </summary>
        internal static string LoginForm_Password {
            get {
                return ResourceManager.GetString("LoginForm_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server location.
        /// </summary>
        internal static string LoginForm_ServerLocation {
            get {
                return ResourceManager.GetString("LoginForm_ServerLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sign in.
        /// </summary>
        internal static string LoginForm_SignIn {
            get {
                return ResourceManager.GetString("LoginForm_SignIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User name.
        /// </summary>
        internal static string LoginForm_UserName {
            get {
                return ResourceManager.GetString("LoginForm_UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ObsoleteVerStatusImg {
            get {
                object obj = ResourceManager.GetObject("ObsoleteVerStatusImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OfflineImg {
            get {
                object obj = ResourceManager.GetObject("OfflineImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OfflineModeStatusImg {
            get {
                object obj = ResourceManager.GetObject("OfflineModeStatusImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OkImg {
            get {
                object obj = ResourceManager.GetObject("OkImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OnlineImg {
            get {
                object obj = ResourceManager.GetObject("OnlineImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t open file &apos;.
        /// </summary>
        internal static string OpenDocument_Error_CantOpenFile {
            get {
                return ResourceManager.GetString("OpenDocument_Error_CantOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t save file &apos;.
        /// </summary>
        internal static string OpenDocument_Error_CantSaveFile {
            get {
                return ResourceManager.GetString("OpenDocument_Error_CantSaveFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File not found. SharePoint workspace will be updated to remain consistent..
        /// </summary>
        internal static string OpenDocument_Error_FileNotFound {
            get {
                return ResourceManager.GetString("OpenDocument_Error_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There are not enough permissions to access file, SharePoint workspace will be updated to remain consistent..
        /// </summary>
        internal static string OpenDocument_Error_NotEnoughPermissions {
            get {
                return ResourceManager.GetString("OpenDocument_Error_NotEnoughPermissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SpaceClaim.
        /// </summary>
        internal static string OpenDocument_SpaceClaim {
            get {
                return ResourceManager.GetString("OpenDocument_SpaceClaim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is checked out by another user..
        /// </summary>
        internal static string OpenFromSP_CheckedOutByOther {
            get {
                return ResourceManager.GetString("OpenFromSP_CheckedOutByOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree....
        /// </summary>
        internal static string OpenFromSP_CreatingRefTree {
            get {
                return ResourceManager.GetString("OpenFromSP_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document is not present on the server. Uploading this file is not allowed..
        /// </summary>
        internal static string OpenFromSP_FileNotInVault {
            get {
                return ResourceManager.GetString("OpenFromSP_FileNotInVault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на local copy of the file is latest version..
        /// </summary>
        internal static string OpenFromSP_LatestVersion {
            get {
                return ResourceManager.GetString("OpenFromSP_LatestVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Loading Files From Server...
        /// </summary>
        internal static string OpenFromSP_LoadingFiles {
            get {
                return ResourceManager.GetString("OpenFromSP_LoadingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local Copy is Newer.
        /// </summary>
        internal static string OpenFromSP_LocalIsNewer {
            get {
                return ResourceManager.GetString("OpenFromSP_LocalIsNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No local copy.
        /// </summary>
        internal static string OpenFromSP_NoLocalCopy {
            get {
                return ResourceManager.GetString("OpenFromSP_NoLocalCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Opening File....
        /// </summary>
        internal static string OpenFromSP_OpenFile {
            get {
                return ResourceManager.GetString("OpenFromSP_OpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open From SharePoint Operation.
        /// </summary>
        internal static string OpenFromSP_OpenFromSPOperation {
            get {
                return ResourceManager.GetString("OpenFromSP_OpenFromSPOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server Copy is Newer.
        /// </summary>
        internal static string OpenFromSP_ServerIsNewer {
            get {
                return ResourceManager.GetString("OpenFromSP_ServerIsNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap OpenFromSPImg {
            get {
                object obj = ResourceManager.GetObject("OpenFromSPImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap PartImg {
            get {
                object obj = ResourceManager.GetObject("PartImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SharePointPlugin.
        /// </summary>
        internal static string Product_Name {
            get {
                return ResourceManager.GetString("Product_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CheckIn.
        /// </summary>
        internal static string ReferencesDlg_CheckInColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_CheckInColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CheckOut.
        /// </summary>
        internal static string ReferencesDlg_CheckOutColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_CheckOutColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Comment:.
        /// </summary>
        internal static string ReferencesDlg_CommentLabel {
            get {
                return ResourceManager.GetString("ReferencesDlg_CommentLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DiscardCheckOut.
        /// </summary>
        internal static string ReferencesDlg_DiscardColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_DiscardColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Download.
        /// </summary>
        internal static string ReferencesDlg_DownloadColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_DownloadColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Name.
        /// </summary>
        internal static string ReferencesDlg_FileNameColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_FileNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GetLatestVersion.
        /// </summary>
        internal static string ReferencesDlg_GetLatestVersionColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_GetLatestVersionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local Directory.
        /// </summary>
        internal static string ReferencesDlg_LocalFilePathColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_LocalFilePathColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ServerFolder.
        /// </summary>
        internal static string ReferencesDlg_NewLocationColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_NewLocationColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Note: there are {0} warnings. Review them..
        /// </summary>
        internal static string ReferencesDlg_NoteThereAreNWarnings {
            get {
                return ResourceManager.GetString("ReferencesDlg_NoteThereAreNWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overwrite.
        /// </summary>
        internal static string ReferencesDlg_OverwriteColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_OverwriteColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Remove Local Copy.
        /// </summary>
        internal static string ReferencesDlg_RemoveLocalCopyColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_RemoveLocalCopyColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Retain Checkout.
        /// </summary>
        internal static string ReferencesDlg_RetainCheckoutColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_RetainCheckoutColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save.
        /// </summary>
        internal static string ReferencesDlg_SaveColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_SaveColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Status.
        /// </summary>
        internal static string ReferencesDlg_StatusColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_StatusColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog CheckIn.
        /// </summary>
        internal static string ReferencesDlg_Title_CheckIn {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_CheckIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog CheckOut.
        /// </summary>
        internal static string ReferencesDlg_Title_CheckOut {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_CheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog GetLatestVersion.
        /// </summary>
        internal static string ReferencesDlg_Title_GetLatestVersion {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_GetLatestVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog OpenFrom.
        /// </summary>
        internal static string ReferencesDlg_Title_OpenFrom {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_OpenFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog SaveTo.
        /// </summary>
        internal static string ReferencesDlg_Title_SaveTo {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_SaveTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog UndoCheckOut.
        /// </summary>
        internal static string ReferencesDlg_Title_UndoCheckOut {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_UndoCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Reference Dialog Upload.
        /// </summary>
        internal static string ReferencesDlg_Title_Upload {
            get {
                return ResourceManager.GetString("ReferencesDlg_Title_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upload.
        /// </summary>
        internal static string ReferencesDlg_UploadColumnHeader {
            get {
                return ResourceManager.GetString("ReferencesDlg_UploadColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ShPointMainRibbon.
        /// </summary>
        internal static string Ribbon {
            get {
                return ResourceManager.GetString("Ribbon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check In.
        /// </summary>
        internal static string Ribbon_CheckIn {
            get {
                return ResourceManager.GetString("Ribbon_CheckIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check documents into the server.
        /// </summary>
        internal static string Ribbon_CheckInHint {
            get {
                return ResourceManager.GetString("Ribbon_CheckInHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check Out.
        /// </summary>
        internal static string Ribbon_CheckOut {
            get {
                return ResourceManager.GetString("Ribbon_CheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check out documents locally.
        /// </summary>
        internal static string Ribbon_CheckOutHint {
            get {
                return ResourceManager.GetString("Ribbon_CheckOutHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Undo Check Out.
        /// </summary>
        internal static string Ribbon_DiscardCheckOut {
            get {
                return ResourceManager.GetString("Ribbon_DiscardCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Discard check out documents.
        /// </summary>
        internal static string Ribbon_DiscardCheckOutHint {
            get {
                return ResourceManager.GetString("Ribbon_DiscardCheckOutHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Operations.
        /// </summary>
        internal static string Ribbon_FileOperations {
            get {
                return ResourceManager.GetString("Ribbon_FileOperations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Get Latest.
        /// </summary>
        internal static string Ribbon_GetLatest {
            get {
                return ResourceManager.GetString("Ribbon_GetLatest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Get latest documents version.
        /// </summary>
        internal static string Ribbon_GetLatestHint {
            get {
                return ResourceManager.GetString("Ribbon_GetLatestHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Go offline.
        /// </summary>
        internal static string Ribbon_GoOffline {
            get {
                return ResourceManager.GetString("Ribbon_GoOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Go Online.
        /// </summary>
        internal static string Ribbon_GoOnline {
            get {
                return ResourceManager.GetString("Ribbon_GoOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connect to SharePoint server.
        /// </summary>
        internal static string Ribbon_GoOnlineHint {
            get {
                return ResourceManager.GetString("Ribbon_GoOnlineHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Help.
        /// </summary>
        internal static string Ribbon_Help {
            get {
                return ResourceManager.GetString("Ribbon_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на View help.
        /// </summary>
        internal static string Ribbon_HelpHint {
            get {
                return ResourceManager.GetString("Ribbon_HelpHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open From SharePoint.
        /// </summary>
        internal static string Ribbon_OpenFromSP {
            get {
                return ResourceManager.GetString("Ribbon_OpenFromSP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open document from SharePoint server.
        /// </summary>
        internal static string Ribbon_OpenFromSPHint {
            get {
                return ResourceManager.GetString("Ribbon_OpenFromSPHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save To SharePoint.
        /// </summary>
        internal static string Ribbon_SaveToSP {
            get {
                return ResourceManager.GetString("Ribbon_SaveToSP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save document to SharePoint server.
        /// </summary>
        internal static string Ribbon_SaveToSPHint {
            get {
                return ResourceManager.GetString("Ribbon_SaveToSPHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Settings.
        /// </summary>
        internal static string Ribbon_Settings {
            get {
                return ResourceManager.GetString("Ribbon_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Define addin settings.
        /// </summary>
        internal static string Ribbon_SettingsHint {
            get {
                return ResourceManager.GetString("Ribbon_SettingsHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upload.
        /// </summary>
        internal static string Ribbon_Upload {
            get {
                return ResourceManager.GetString("Ribbon_Upload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upload document to server.
        /// </summary>
        internal static string Ribbon_UploadHint {
            get {
                return ResourceManager.GetString("Ribbon_UploadHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на View Version History.
        /// </summary>
        internal static string Ribbon_ViewVersionHistory {
            get {
                return ResourceManager.GetString("Ribbon_ViewVersionHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на View version history of the particular file.
        /// </summary>
        internal static string Ribbon_ViewVersionHistoryHint {
            get {
                return ResourceManager.GetString("Ribbon_ViewVersionHistoryHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Workspace.
        /// </summary>
        internal static string Ribbon_Workspace {
            get {
                return ResourceManager.GetString("Ribbon_Workspace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open document from server with references.
        /// </summary>
        internal static string Ribbon_WorkspaceHint {
            get {
                return ResourceManager.GetString("Ribbon_WorkspaceHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The following files are already existing:  \n.
        /// </summary>
        internal static string SaveToSp_AllreadyExist {
            get {
                return ResourceManager.GetString("SaveToSp_AllreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree....
        /// </summary>
        internal static string SaveToSp_CreatingRefTree {
            get {
                return ResourceManager.GetString("SaveToSp_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The file is already opened in SpaceClaim..Do you really want to save and reload it?.
        /// </summary>
        internal static string SaveToSp_FileOpenedInSC {
            get {
                return ResourceManager.GetString("SaveToSp_FileOpenedInSC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The starting folder {0} does not match with the file location {1}. This means that upon save operation certain files will be saved at a different location than suggested starting position. Are you sure you want to proceed?.
        /// </summary>
        internal static string SaveToSp_MoveInDiffPlace {
            get {
                return ResourceManager.GetString("SaveToSp_MoveInDiffPlace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        internal static string SaveToSp_OK {
            get {
                return ResourceManager.GetString("SaveToSp_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save To SharePoint Operation.
        /// </summary>
        internal static string SaveToSp_SaveToSpOperation {
            get {
                return ResourceManager.GetString("SaveToSp_SaveToSpOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Redirecting Opened Documents, Saving Files, Registering on the Server...
        ///.
        /// </summary>
        internal static string SaveToSp_SavingFiles {
            get {
                return ResourceManager.GetString("SaveToSp_SavingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SaveToSPImg {
            get {
                object obj = ResourceManager.GetObject("SaveToSPImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon scApplicationIco {
            get {
                object obj = ResourceManager.GetObject("scApplicationIco", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon scDocumentIco {
            get {
                object obj = ResourceManager.GetObject("scDocumentIco", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon scProcessingIco {
            get {
                object obj = ResourceManager.GetObject("scProcessingIco", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ServerAddImg {
            get {
                object obj = ResourceManager.GetObject("ServerAddImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ServerRemoveImg {
            get {
                object obj = ResourceManager.GetObject("ServerRemoveImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Always connect at startup.
        /// </summary>
        internal static string SettingsForm_AlwaysConnect {
            get {
                return ResourceManager.GetString("SettingsForm_AlwaysConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Always select all references in tree.
        /// </summary>
        internal static string SettingsForm_AlwaysSelectAllRefs {
            get {
                return ResourceManager.GetString("SettingsForm_AlwaysSelectAllRefs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Automatically select all references.
        /// </summary>
        internal static string SettingsForm_AutoSelectAllRefs {
            get {
                return ResourceManager.GetString("SettingsForm_AutoSelectAllRefs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Settings.
        /// </summary>
        internal static string SettingsForm_Caption {
            get {
                return ResourceManager.GetString("SettingsForm_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connected to the server..
        /// </summary>
        internal static string SettingsForm_ConnectedToServer {
            get {
                return ResourceManager.GetString("SettingsForm_ConnectedToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Always connect to the server before the load, save or workspace operations starts..
        /// </summary>
        internal static string SettingsForm_ConnectToSPWhenever {
            get {
                return ResourceManager.GetString("SettingsForm_ConnectToSPWhenever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CreateFolder.
        /// </summary>
        internal static string SettingsForm_CreateFolder {
            get {
                return ResourceManager.GetString("SettingsForm_CreateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Temporary offline mode folder:.
        /// </summary>
        internal static string SettingsForm_DraftFolder {
            get {
                return ResourceManager.GetString("SettingsForm_DraftFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Temporary offline folder and one of the SharePoint Vault in list below intersect: files will be stored in a temporary folder and will be not synchronizable..
        /// </summary>
        internal static string SettingsForm_ErrorIntersectingFolders {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorIntersectingFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Specified path is invalid. Path should include drive letter..
        /// </summary>
        internal static string SettingsForm_ErrorInvalidPath {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorInvalidPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Drive root should be used in SharePoint Vault path..
        /// </summary>
        internal static string SettingsForm_ErrorRelativePath {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorRelativePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You do not have permission to access the specified folder:.
        /// </summary>
        internal static string SettingsForm_ErrorSecurity {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Specified folder already used in another SharePoint Vault..
        /// </summary>
        internal static string SettingsForm_ErrorServerAlreadyExists {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorServerAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Specified SharePoint Server is invalid. Please use the format as &apos;http://yourserver&apos; - without trailing &apos;/&apos; characters..
        /// </summary>
        internal static string SettingsForm_ErrorServerLocation {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorServerLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        internal static string SettingsForm_ErrorTitle {
            get {
                return ResourceManager.GetString("SettingsForm_ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to connect to the server..
        /// </summary>
        internal static string SettingsForm_FailedToConnected {
            get {
                return ResourceManager.GetString("SettingsForm_FailedToConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Specified server address, username or password are invalid..
        /// </summary>
        internal static string SettingsForm_InvalidCredentials {
            get {
                return ResourceManager.GetString("SettingsForm_InvalidCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Password.
        /// </summary>
        internal static string SettingsForm_Password {
            get {
                return ResourceManager.GetString("SettingsForm_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add.
        /// </summary>
        internal static string SettingsForm_ServerAdd {
            get {
                return ResourceManager.GetString("SettingsForm_ServerAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Remove.
        /// </summary>
        internal static string SettingsForm_ServerRemove {
            get {
                return ResourceManager.GetString("SettingsForm_ServerRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You have made a change in the configuration. Some of the changes are applied after application restart..
        /// </summary>
        internal static string SettingsForm_SettingsChangedWarning {
            get {
                return ResourceManager.GetString("SettingsForm_SettingsChangedWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Specify SharePoint at:.
        /// </summary>
        internal static string SettingsForm_SpecifySharePoint {
            get {
                return ResourceManager.GetString("SettingsForm_SpecifySharePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Test Connection.
        /// </summary>
        internal static string SettingsForm_TestConnection {
            get {
                return ResourceManager.GetString("SettingsForm_TestConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Custom authentication.
        /// </summary>
        internal static string SettingsForm_UseCustomAuth {
            get {
                return ResourceManager.GetString("SettingsForm_UseCustomAuth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User name.
        /// </summary>
        internal static string SettingsForm_UserName {
            get {
                return ResourceManager.GetString("SettingsForm_UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Integrated Windows authentication.
        /// </summary>
        internal static string SettingsForm_UseWindowsAuth {
            get {
                return ResourceManager.GetString("SettingsForm_UseWindowsAuth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning.
        /// </summary>
        internal static string SettingsForm_WarningTitle {
            get {
                return ResourceManager.GetString("SettingsForm_WarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SettingsImg {
            get {
                object obj = ResourceManager.GetObject("SettingsImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SharePoint Operation.
        /// </summary>
        internal static string SharePointOperation {
            get {
                return ResourceManager.GetString("SharePointOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t check in the file:.
        /// </summary>
        internal static string SharePointVault_CanntCheckInFile {
            get {
                return ResourceManager.GetString("SharePointVault_CanntCheckInFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t check out the file:.
        /// </summary>
        internal static string SharePointVault_CanntCheckOutFile {
            get {
                return ResourceManager.GetString("SharePointVault_CanntCheckOutFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t upload file:.
        /// </summary>
        internal static string SharePointVault_CanntUploadFile {
            get {
                return ResourceManager.GetString("SharePointVault_CanntUploadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Make sure SharePoint connection credentials are correct and the file is present on the server and not checked out by another user..
        /// </summary>
        internal static string SwitchMode {
            get {
                return ResourceManager.GetString("SwitchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select all.
        /// </summary>
        internal static string SynchConflictsDlg_Button_SelectAll {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_Button_SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronize.
        /// </summary>
        internal static string SynchConflictsDlg_Button_Synchronize {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_Button_Synchronize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Set this file for deletion.
        /// </summary>
        internal static string SynchConflictsDlg_ContextMenu_SetAsRemove {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_ContextMenu_SetAsRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Set this file for upload.
        /// </summary>
        internal static string SynchConflictsDlg_ContextMenu_SetAsUpload {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_ContextMenu_SetAsUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resolve Conflicts.
        /// </summary>
        internal static string SynchConflictsDlg_DialogTitle {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_DialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Action.
        /// </summary>
        internal static string SynchConflictsDlg_FilesListColumnTitle_Action {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_FilesListColumnTitle_Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Conflict Type.
        /// </summary>
        internal static string SynchConflictsDlg_FilesListColumnTitle_ConflictType {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_FilesListColumnTitle_ConflictType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Path.
        /// </summary>
        internal static string SynchConflictsDlg_FilesListColumnTitle_FilePath {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_FilesListColumnTitle_FilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronize operation failed. To find out why synchronization failed check out conflicts and try once again..
        /// </summary>
        internal static string SynchConflictsDlg_Message {
            get {
                return ResourceManager.GetString("SynchConflictsDlg_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filename.
        /// </summary>
        internal static string SynchResultDlg_ColumnHeader_Filename {
            get {
                return ResourceManager.GetString("SynchResultDlg_ColumnHeader_Filename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Process result.
        /// </summary>
        internal static string SynchResultDlg_ColumnHeader_Result {
            get {
                return ResourceManager.GetString("SynchResultDlg_ColumnHeader_Result", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overall synchronization result:.
        /// </summary>
        internal static string SynchResultDlg_Label_OverallSynchResult {
            get {
                return ResourceManager.GetString("SynchResultDlg_Label_OverallSynchResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processed items:.
        /// </summary>
        internal static string SynchResultDlg_Label_ProcessedItems {
            get {
                return ResourceManager.GetString("SynchResultDlg_Label_ProcessedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There are {0} warnings. Please review them..
        /// </summary>
        internal static string SynchResultDlg_Label_YouHaveNWarnings {
            get {
                return ResourceManager.GetString("SynchResultDlg_Label_YouHaveNWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancelled.
        /// </summary>
        internal static string SynchResultDlg_OwerallSynchResult_Cancelled {
            get {
                return ResourceManager.GetString("SynchResultDlg_OwerallSynchResult_Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Complete Success.
        /// </summary>
        internal static string SynchResultDlg_OwerallSynchResult_CompleteSuccess {
            get {
                return ResourceManager.GetString("SynchResultDlg_OwerallSynchResult_CompleteSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed.
        /// </summary>
        internal static string SynchResultDlg_OwerallSynchResult_Failed {
            get {
                return ResourceManager.GetString("SynchResultDlg_OwerallSynchResult_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Partial Success.
        /// </summary>
        internal static string SynchResultDlg_OwerallSynchResult_PartialSuccess {
            get {
                return ResourceManager.GetString("SynchResultDlg_OwerallSynchResult_PartialSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deleted.
        /// </summary>
        internal static string SynchResultDlg_SynchItemResult_Deleted {
            get {
                return ResourceManager.GetString("SynchResultDlg_SynchItemResult_Deleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Downloaded.
        /// </summary>
        internal static string SynchResultDlg_SynchItemResult_Downloaded {
            get {
                return ResourceManager.GetString("SynchResultDlg_SynchItemResult_Downloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Skipped.
        /// </summary>
        internal static string SynchResultDlg_SynchItemResult_Skipped {
            get {
                return ResourceManager.GetString("SynchResultDlg_SynchItemResult_Skipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Uploaded.
        /// </summary>
        internal static string SynchResultDlg_SynchItemResult_Uploaded {
            get {
                return ResourceManager.GetString("SynchResultDlg_SynchItemResult_Uploaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronization Result.
        /// </summary>
        internal static string SynchResultDlg_Title {
            get {
                return ResourceManager.GetString("SynchResultDlg_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overwrite the local copy with server file.
        /// </summary>
        internal static string Synchronize_Actions_OverwriteLocalCopy {
            get {
                return ResourceManager.GetString("Synchronize_Actions_OverwriteLocalCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Remove from local.
        /// </summary>
        internal static string Synchronize_Actions_RemoveFromLocal {
            get {
                return ResourceManager.GetString("Synchronize_Actions_RemoveFromLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upload local copy to the server (check in).
        /// </summary>
        internal static string Synchronize_Actions_UpdateWithLocalVersion {
            get {
                return ResourceManager.GetString("Synchronize_Actions_UpdateWithLocalVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Remove from server.
        /// </summary>
        internal static string Synchronize_Actions_UploadToServer {
            get {
                return ResourceManager.GetString("Synchronize_Actions_UploadToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File is absent on the server .
        /// </summary>
        internal static string Synchronize_ConflictType_FileIsAbsentOnServer {
            get {
                return ResourceManager.GetString("Synchronize_ConflictType_FileIsAbsentOnServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local file is newer.
        /// </summary>
        internal static string Synchronize_ConflictType_LocalFileIsNewerVersion {
            get {
                return ResourceManager.GetString("Synchronize_ConflictType_LocalFileIsNewerVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to delete a local copy of the file..
        /// </summary>
        internal static string Synchronize_Errors_FailedToDeleteFile {
            get {
                return ResourceManager.GetString("Synchronize_Errors_FailedToDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to download file from the server.
        /// </summary>
        internal static string Synchronize_Errors_FailedToDownloadFile {
            get {
                return ResourceManager.GetString("Synchronize_Errors_FailedToDownloadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to upload file to the server.
        /// </summary>
        internal static string Synchronize_Errors_FailedToUploadFile {
            get {
                return ResourceManager.GetString("Synchronize_Errors_FailedToUploadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There is no file to synchronize. Please open file downloaded using this plugin and retry..
        /// </summary>
        internal static string Synchronize_Msg_NothingToSynchronize {
            get {
                return ResourceManager.GetString("Synchronize_Msg_NothingToSynchronize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronization was aborted by user..
        /// </summary>
        internal static string Synchronize_Msg_SynchronizationCancelledBeforeStart {
            get {
                return ResourceManager.GetString("Synchronize_Msg_SynchronizationCancelledBeforeStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Wait.
        /// </summary>
        internal static string Synchronize_WaitDialog_Caption {
            get {
                return ResourceManager.GetString("Synchronize_WaitDialog_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Retrieving synchronize items info….
        /// </summary>
        internal static string Synchronize_WaitDialog_Text {
            get {
                return ResourceManager.GetString("Synchronize_WaitDialog_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document library file that is absent in the server directory will not be created locally.
        /// </summary>
        internal static string Synchronize_Warnings_CantCreateDocLibLocally {
            get {
                return ResourceManager.GetString("Synchronize_Warnings_CantCreateDocLibLocally", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deleting Local Files….
        /// </summary>
        internal static string SynchronizingDlg_DeletingFiles {
            get {
                return ResourceManager.GetString("SynchronizingDlg_DeletingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Downloading Files From Server….
        /// </summary>
        internal static string SynchronizingDlg_DownloadingFiles {
            get {
                return ResourceManager.GetString("SynchronizingDlg_DownloadingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current status:.
        /// </summary>
        internal static string SynchronizingDlg_Label_CurrentState {
            get {
                return ResourceManager.GetString("SynchronizingDlg_Label_CurrentState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overall status:.
        /// </summary>
        internal static string SynchronizingDlg_Label_Overall {
            get {
                return ResourceManager.GetString("SynchronizingDlg_Label_Overall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronize.
        /// </summary>
        internal static string SynchronizingDlg_Title {
            get {
                return ResourceManager.GetString("SynchronizingDlg_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Updating Files On Server….
        /// </summary>
        internal static string SynchronizingDlg_UploadingFiles {
            get {
                return ResourceManager.GetString("SynchronizingDlg_UploadingFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local file is newer. 
        ///Please use synchronization operation to upload local file to server..
        /// </summary>
        internal static string TreeData_LocalIsNewer {
            get {
                return ResourceManager.GetString("TreeData_LocalIsNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server file is newer.
        ///Please use synchronization operation to upload local file to server..
        /// </summary>
        internal static string TreeData_ServerIsNewer {
            get {
                return ResourceManager.GetString("TreeData_ServerIsNewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Creating Reference Tree....
        /// </summary>
        internal static string Upload_CreatingRefTree {
            get {
                return ResourceManager.GetString("Upload_CreatingRefTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Uploading to Server....
        /// </summary>
        internal static string Upload_UploadFiles {
            get {
                return ResourceManager.GetString("Upload_UploadFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Upload Operation.
        /// </summary>
        internal static string Upload_UploadOperation {
            get {
                return ResourceManager.GetString("Upload_UploadOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap UploadImg {
            get {
                object obj = ResourceManager.GetObject("UploadImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap UserImg {
            get {
                object obj = ResourceManager.GetObject("UserImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Comments.
        /// </summary>
        internal static string VersionHistoryDlg_CommentsColumnHeader {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_CommentsColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Modified.
        /// </summary>
        internal static string VersionHistoryDlg_DateColumnHeader {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_DateColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Created By.
        /// </summary>
        internal static string VersionHistoryDlg_ModifiedByColumnHeader {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_ModifiedByColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t find the file or no document is present under the path specified..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_CantFindOrDocumentIsNotPresent {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_CantFindOrDocumentIsNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to get document versions..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_FailedToGetDocumentVersions {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_FailedToGetDocumentVersions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Get this version.
        /// </summary>
        internal static string VersionHistoryDlg_Msg_GetVersion {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_GetVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You have none files opened from SharePoint.
        ///Version history will be shown for the selected file..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_NoOpenedFilesFound {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_NoOpenedFilesFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not Connected to the SharePoint.
        /// </summary>
        internal static string VersionHistoryDlg_Msg_NotConnected {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to get version history. File must be placed in any root folder of SharePoint Vault..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_NotInDraftFolder {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_NotInDraftFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to get version history. The file with no associated server location..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_NotInValult {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_NotInValult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Failed to get version..
        /// </summary>
        internal static string VersionHistoryDlg_Msg_UnableToGetVersion {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Msg_UnableToGetVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Version History.
        /// </summary>
        internal static string VersionHistoryDlg_Title {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Version History of the file:.
        /// </summary>
        internal static string VersionHistoryDlg_VersionHistoryOnFile {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_VersionHistoryOnFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Version.
        /// </summary>
        internal static string VersionHistoryDlg_VersionNoColumnHeader {
            get {
                return ResourceManager.GetString("VersionHistoryDlg_VersionNoColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ViewVersionHistoryImg {
            get {
                object obj = ResourceManager.GetObject("ViewVersionHistoryImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancelling….
        /// </summary>
        internal static string WaitDialog_Button_Cancelling {
            get {
                return ResourceManager.GetString("WaitDialog_Button_Cancelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WarningSmallImg {
            get {
                object obj = ResourceManager.GetObject("WarningSmallImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon winFileIco {
            get {
                object obj = ResourceManager.GetObject("winFileIco", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon winFolderIco {
            get {
                object obj = ResourceManager.GetObject("winFolderIco", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Folder with same name already exist under SharePoint Vault..
        /// </summary>
        internal static string WorkSpaceForm_AlreadyExists {
            get {
                return ResourceManager.GetString("WorkSpaceForm_AlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create Folder.
        /// </summary>
        internal static string WorkSpaceForm_CreateFolder {
            get {
                return ResourceManager.GetString("WorkSpaceForm_CreateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Name.
        /// </summary>
        internal static string WorkSpaceForm_FileName_lbl {
            get {
                return ResourceManager.GetString("WorkSpaceForm_FileName_lbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Only .scdoc files are supported by this plug-in..
        /// </summary>
        internal static string WorkSpaceForm_FileTypeWarning {
            get {
                return ResourceManager.GetString("WorkSpaceForm_FileTypeWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open.
        /// </summary>
        internal static string WorkSpaceForm_Load_btn {
            get {
                return ResourceManager.GetString("WorkSpaceForm_Load_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Folder.
        /// </summary>
        internal static string WorkSpaceForm_NewFolderName {
            get {
                return ResourceManager.GetString("WorkSpaceForm_NewFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rename.
        /// </summary>
        internal static string WorkSpaceForm_RenameFolder {
            get {
                return ResourceManager.GetString("WorkSpaceForm_RenameFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save.
        /// </summary>
        internal static string WorkSpaceForm_Save_btn {
            get {
                return ResourceManager.GetString("WorkSpaceForm_Save_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server.
        /// </summary>
        internal static string WorkSpaceForm_ServerName_lbl {
            get {
                return ResourceManager.GetString("WorkSpaceForm_ServerName_lbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File location is not within any SharePoint Vault..
        /// </summary>
        internal static string WorkSpaceForm_ServerNotFound {
            get {
                return ResourceManager.GetString("WorkSpaceForm_ServerNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sync All.
        /// </summary>
        internal static string WorkSpaceForm_SyncAll_btn {
            get {
                return ResourceManager.GetString("WorkSpaceForm_SyncAll_btn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronize Current Folder.
        /// </summary>
        internal static string WorkSpaceForm_SynchronizeCurrentFolder {
            get {
                return ResourceManager.GetString("WorkSpaceForm_SynchronizeCurrentFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open Selected File.
        /// </summary>
        internal static string WorkSpaceForm_Title_Open {
            get {
                return ResourceManager.GetString("WorkSpaceForm_Title_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save Current Document To.
        /// </summary>
        internal static string WorkSpaceForm_Title_Save {
            get {
                return ResourceManager.GetString("WorkSpaceForm_Title_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WorkspaceImg {
            get {
                object obj = ResourceManager.GetObject("WorkspaceImg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current document:.
        /// </summary>
        internal static string WorkspacePanel_CurrentDocument {
            get {
                return ResourceManager.GetString("WorkspacePanel_CurrentDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Disconnected from SharePoint.
        /// </summary>
        internal static string WorkspacePanel_Hint {
            get {
                return ResourceManager.GetString("WorkspacePanel_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Disconnected from SharePoint.
        /// </summary>
        internal static string WorkspacePanel_Name {
            get {
                return ResourceManager.GetString("WorkspacePanel_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server:.
        /// </summary>
        internal static string WorkspacePanel_NoServer {
            get {
                return ResourceManager.GetString("WorkspacePanel_NoServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User:.
        /// </summary>
        internal static string WorkspacePanel_NoUser {
            get {
                return ResourceManager.GetString("WorkspacePanel_NoUser", resourceCulture);
            }
        }
    }
}
