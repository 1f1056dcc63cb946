using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.Localization {
    /// <summary>
    ///   Lokalise edilmiş dize kaynaklarını aramak için kullanılan, yazılanmış bir kaynak sınıfı.
    /// </summary>
    // Bu sınıf ResGen veya Visual Studio gibi bir araç kullanılarak StronglyTypedResourceBuilder
    // sınıfı tarafından bir ResX dosyasından otomatik olarak oluşturuldu.
    // Üye eklemek veya kaldırmak için .ResX dosyanızı düzenleyin ve ardından /str seçeneğiyle
    // ResGen'i yeniden çalıştırın veya VS projenizi yeniden oluşturun.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AppResources_tr {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_tr() {
        }
        
        /// <summary>
        ///   Bu sınıfın önbelleğe almış olduğu ResourceManager örneğini döndürür.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melneto.Honeywell.ServiceTool.Localization.AppResources_tr", typeof(AppResources_tr).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Tüm kaynak aramaları için geçerli kullanıcı kültürünü geçersiz kılar
        ///   Geçerli iş parçacağı CurrentUICulture özelliği.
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
        
        internal static string BoilerOwnerInfoViewModel_Address {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Address", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerAddress {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerAddress", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerCity {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerCity", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerType {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerType", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerBrand {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerBrand", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_City {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.City", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_CountryCode {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.CountryCode", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Email {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Email", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_FirstSection {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.FirstSection", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Name {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Name", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Nickname {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Nickname", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_OwnerType {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.OwnerType", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_PhoneNumber {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.PhoneNumber", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_PostCode {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.PostCode", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_SecondSection {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.SecondSection", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Title {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Title", resourceCulture);
            }
        }
        
        internal static string CountryCodeListViewModel_Title {
            get {
                return ResourceManager.GetString("CountryCodeListViewModel.Title", resourceCulture);
            }
        }
        
        internal static string DetailCellModel_AddToBoilerList {
            get {
                return ResourceManager.GetString("DetailCellModel.AddToBoilerList", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerAddress {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerAddress", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_AddToBoilerList {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.AddToBoilerList", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerNickname {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerNickname", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerBrand {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerBrand", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerCity {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerCity", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_FirstSection {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.FirstSection", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_SecondSection {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.SecondSection", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_Title {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.Title", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerType {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerType", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Type {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Type", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerNickname {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerNickname", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_LegalEntity {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.LegalEntity", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_PhysicalPerson {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.PhysicalPerson", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Subtitle {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Subtitle", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_FirstSection {
            get {
                return ResourceManager.GetString("ReportsViewModel.FirstSection", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_SecondSection {
            get {
                return ResourceManager.GetString("ReportsViewModel.SecondSection", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_Title {
            get {
                return ResourceManager.GetString("ReportsViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_Title {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_EmptyListSubtitle {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.EmptyListSubtitle", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_EmptyListTitle {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.EmptyListTitle", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_ListOfOperation {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.ListOfOperation", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_Title {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_DataLogging {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.DataLogging", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_FirmwareUpdate {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.FirmwareUpdate", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_GasConversion {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.GasConversion", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_Graphs {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.Graphs", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_Maintenance {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.Maintenance", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_ManualRepair {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.ManualRepair", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_OTCsetup {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.OTCsetup", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_PhotoAndComment {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.PhotoAndComment", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_RuntimeError {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.RuntimeError", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_ChooseOperations {
            get {
                return ResourceManager.GetString("ReportsViewModel.ChooseOperations", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_JustCreatedTitle {
            get {
                return ResourceManager.GetString("ReportsViewModel.JustCreatedTitle", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_DataLogging {
            get {
                return ResourceManager.GetString("ReportsViewModel.DataLogging", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_FirmwareUpdate {
            get {
                return ResourceManager.GetString("ReportsViewModel.FirmwareUpdate", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_GasConversion {
            get {
                return ResourceManager.GetString("ReportsViewModel.GasConversion", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_Graphs {
            get {
                return ResourceManager.GetString("ReportsViewModel.Graphs", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_Maintenance {
            get {
                return ResourceManager.GetString("ReportsViewModel.Maintenance", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_ManualRepair {
            get {
                return ResourceManager.GetString("ReportsViewModel.ManualRepair", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_OperationsCount {
            get {
                return ResourceManager.GetString("ReportsViewModel.OperationsCount", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_OTCsetup {
            get {
                return ResourceManager.GetString("ReportsViewModel.OTCsetup", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_PhotoAndComment {
            get {
                return ResourceManager.GetString("ReportsViewModel.PhotoAndComment", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_RuntimeError {
            get {
                return ResourceManager.GetString("ReportsViewModel.RuntimeError", resourceCulture);
            }
        }
        
        internal static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        internal static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerSerialNumber {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerSerialNumber", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_AddCorporateInfo {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.AddCorporateInfo", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_BusinessId {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.BusinessId", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Country {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Country", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_RemoveCorporateInfo {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.RemoveCorporateInfo", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_VatNumber {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.VatNumber", resourceCulture);
            }
        }
        
        internal static string CountryCodeListViewModel_CountryTitle {
            get {
                return ResourceManager.GetString("CountryCodeListViewModel.CountryTitle", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxViewModel_Subtitle {
            get {
                return ResourceManager.GetString("ConnectToComboxViewModel.Subtitle", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxViewModel_Title {
            get {
                return ResourceManager.GetString("ConnectToComboxViewModel.Title", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_Login {
            get {
                return ResourceManager.GetString("LoginViewModel.Login", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_PasswordHint {
            get {
                return ResourceManager.GetString("LoginViewModel.PasswordHint", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_ResetPassword {
            get {
                return ResourceManager.GetString("LoginViewModel.ResetPassword", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_InvalidPassword {
            get {
                return ResourceManager.GetString("LoginViewModel.InvalidPassword", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_Continue {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_PasswordHint {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.PasswordHint", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_RepeatErrorMessage {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.RepeatErrorMessage", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_RepeatPasswordHint {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.RepeatPasswordHint", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_ShortPassword {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.ShortPassword", resourceCulture);
            }
        }
        
        internal static string SetPasswordViewModel_Title {
            get {
                return ResourceManager.GetString("SetPasswordViewModel.Title", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_LoadingText {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.LoadingText", resourceCulture);
            }
        }
        
        internal static string ServiceReportDialogViewModel_ParametersSetup {
            get {
                return ResourceManager.GetString("ServiceReportDialogViewModel.ParametersSetup", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_ParametersSetup {
            get {
                return ResourceManager.GetString("ReportsViewModel.ParametersSetup", resourceCulture);
            }
        }
        
        internal static string ReflashComboxReconnectViewModel_Subtitle {
            get {
                return ResourceManager.GetString("ReflashComboxReconnectViewModel.Subtitle", resourceCulture);
            }
        }
        
        internal static string ReflashComboxReconnectViewModel_Title {
            get {
                return ResourceManager.GetString("ReflashComboxReconnectViewModel.Title", resourceCulture);
            }
        }
        
        internal static string InitialSetupTryAgainViewModel_SomethingWentWrong {
            get {
                return ResourceManager.GetString("InitialSetupTryAgainViewModel.SomethingWentWrong", resourceCulture);
            }
        }
        
        internal static string InitialSetupTryAgainViewModel_TryOneAgainButtonText {
            get {
                return ResourceManager.GetString("InitialSetupTryAgainViewModel.TryOneAgainButtonText", resourceCulture);
            }
        }
        
        internal static string SeeManual {
            get {
                return ResourceManager.GetString("SeeManual", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_ResetDialogCancelButton {
            get {
                return ResourceManager.GetString("LoginViewModel.ResetDialogCancelButton", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_ResetDialogDeleteButton {
            get {
                return ResourceManager.GetString("LoginViewModel.ResetDialogDeleteButton", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_ResetDialogDesc {
            get {
                return ResourceManager.GetString("LoginViewModel.ResetDialogDesc", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_ResetDialogTitle {
            get {
                return ResourceManager.GetString("LoginViewModel.ResetDialogTitle", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxViewModel_TryingToConnect {
            get {
                return ResourceManager.GetString("ConnectToComboxViewModel.TryingToConnect", resourceCulture);
            }
        }
        
        internal static string ReflashComboxReconnectViewModel_TryingToConnect {
            get {
                return ResourceManager.GetString("ReflashComboxReconnectViewModel.TryingToConnect", resourceCulture);
            }
        }
        
        internal static string MainViewModel_MenuHome {
            get {
                return ResourceManager.GetString("MainViewModel.MenuHome", resourceCulture);
            }
        }
        
        internal static string MainViewModel_MenuManuals {
            get {
                return ResourceManager.GetString("MainViewModel.MenuManuals", resourceCulture);
            }
        }
        
        internal static string MainViewModel_MenuReports {
            get {
                return ResourceManager.GetString("MainViewModel.MenuReports", resourceCulture);
            }
        }
        
        internal static string MainViewModel_MenuSettings {
            get {
                return ResourceManager.GetString("MainViewModel.MenuSettings", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_CommentAndPhoto {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.CommentAndPhoto", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_CommentHint {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.CommentHint", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_DiscardComment {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.DiscardComment", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_DiscardCommentBtnCancel {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.DiscardCommentBtnCancel", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_DiscardCommentBtnDiscard {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.DiscardCommentBtnDiscard", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Title {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ConnectToBoilerInfoViewModel_Title {
            get {
                return ResourceManager.GetString("ConnectToBoilerInfoViewModel.Title", resourceCulture);
            }
        }
        
        internal static string Connected {
            get {
                return ResourceManager.GetString("Connected", resourceCulture);
            }
        }
        
        internal static string ComboxConnectionFailed {
            get {
                return ResourceManager.GetString("ComboxConnectionFailed", resourceCulture);
            }
        }
        
        internal static string EndDeviceConnectionFailed {
            get {
                return ResourceManager.GetString("EndDeviceConnectionFailed", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_Undo {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.Undo", resourceCulture);
            }
        }
        
        internal static string AddComment {
            get {
                return ResourceManager.GetString("AddComment", resourceCulture);
            }
        }
        
        internal static string MarkAsNotResolved {
            get {
                return ResourceManager.GetString("MarkAsNotResolved", resourceCulture);
            }
        }
        
        internal static string MarkAsResolved {
            get {
                return ResourceManager.GetString("MarkAsResolved", resourceCulture);
            }
        }
        
        internal static string CurrentValue {
            get {
                return ResourceManager.GetString("CurrentValue", resourceCulture);
            }
        }
        
        internal static string CommissioningValue {
            get {
                return ResourceManager.GetString("CommissioningValue", resourceCulture);
            }
        }
        
        internal static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        internal static string LastServiceValue {
            get {
                return ResourceManager.GetString("LastServiceValue", resourceCulture);
            }
        }
        
        internal static string OperationNotResolved {
            get {
                return ResourceManager.GetString("OperationNotResolved", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        internal static string LoadingDataFromComboxFailed {
            get {
                return ResourceManager.GetString("LoadingDataFromComboxFailed", resourceCulture);
            }
        }
        
        internal static string ComboxConnected {
            get {
                return ResourceManager.GetString("ComboxConnected", resourceCulture);
            }
        }
        
        internal static string ComboxDisconnected {
            get {
                return ResourceManager.GetString("ComboxDisconnected", resourceCulture);
            }
        }
        
        internal static string HowToConnect {
            get {
                return ResourceManager.GetString("HowToConnect", resourceCulture);
            }
        }
        
        internal static string DeleteBoiler {
            get {
                return ResourceManager.GetString("DeleteBoiler", resourceCulture);
            }
        }
        
        internal static string EditBoilerInfo {
            get {
                return ResourceManager.GetString("EditBoilerInfo", resourceCulture);
            }
        }
        
        internal static string DeletingBoilerDialogMessage {
            get {
                return ResourceManager.GetString("DeletingBoilerDialogMessage", resourceCulture);
            }
        }
        
        internal static string DeletingBoilerDialogTitle {
            get {
                return ResourceManager.GetString("DeletingBoilerDialogTitle", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_AddCorporateInfo {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.AddCorporateInfo", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Address {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Address", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerSerialNumber {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerSerialNumber", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BusinessId {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BusinessId", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_City {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.City", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Country {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Country", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_CountryCode {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.CountryCode", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Email {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Email", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_LegalEntity {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.LegalEntity", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Name {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Name", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Nickname {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Nickname", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_OwnerType {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.OwnerType", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_PhoneNumber {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.PhoneNumber", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_PhysicalPerson {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.PhysicalPerson", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_PostCode {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.PostCode", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_RemoveCorporateInfo {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.RemoveCorporateInfo", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_Type {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.Type", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_VatNumber {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.VatNumber", resourceCulture);
            }
        }
        
        internal static string NoComboxConnectionCheckCable {
            get {
                return ResourceManager.GetString("NoComboxConnectionCheckCable", resourceCulture);
            }
        }
        
        internal static string NoEndDeviceConnectionCheckCable {
            get {
                return ResourceManager.GetString("NoEndDeviceConnectionCheckCable", resourceCulture);
            }
        }
        
        internal static string ActualError {
            get {
                return ResourceManager.GetString("ActualError", resourceCulture);
            }
        }
        
        internal static string ActualErrors {
            get {
                return ResourceManager.GetString("ActualErrors", resourceCulture);
            }
        }
        
        internal static string EmptyErrorHistory {
            get {
                return ResourceManager.GetString("EmptyErrorHistory", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_EnterErrorCode {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.EnterErrorCode", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_EnterErrorCodeManually {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.EnterErrorCodeManually", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ManualCodeValidationFail {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ManualCodeValidationFail", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ResetError {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ResetError", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_Language {
            get {
                return ResourceManager.GetString("SettingsViewModel.Language", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_Title {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_ErrorTitle {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.ErrorTitle", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_ErrorSubtitle {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.ErrorSubtitle", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_OpenManual {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.OpenManual", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_Close {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.Close", resourceCulture);
            }
        }
        
        internal static string ComboxReflashErrorViewModel_ReflashAgain {
            get {
                return ResourceManager.GetString("ComboxReflashErrorViewModel.ReflashAgain", resourceCulture);
            }
        }
        
        internal static string ErrorHistoryTitle {
            get {
                return ResourceManager.GetString("ErrorHistoryTitle", resourceCulture);
            }
        }
        
        internal static string NoErrors {
            get {
                return ResourceManager.GetString("NoErrors", resourceCulture);
            }
        }
        
        internal static string OpenManual {
            get {
                return ResourceManager.GetString("OpenManual", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_Title {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.Title", resourceCulture);
            }
        }
        
        internal static string Unit_Bar {
            get {
                return ResourceManager.GetString("Unit_Bar", resourceCulture);
            }
        }
        
        internal static string Unit_Celsius {
            get {
                return ResourceManager.GetString("Unit_Celsius", resourceCulture);
            }
        }
        
        internal static string Unit_Hz {
            get {
                return ResourceManager.GetString("Unit_Hz", resourceCulture);
            }
        }
        
        internal static string Unit_Kw {
            get {
                return ResourceManager.GetString("Unit_Kw", resourceCulture);
            }
        }
        
        internal static string Unit_LitersPerMinute {
            get {
                return ResourceManager.GetString("Unit_LitersPerMinute", resourceCulture);
            }
        }
        
        internal static string Unit_MicroAmper {
            get {
                return ResourceManager.GetString("Unit_MicroAmper", resourceCulture);
            }
        }
        
        internal static string Unit_MilliSecond {
            get {
                return ResourceManager.GetString("Unit_MilliSecond", resourceCulture);
            }
        }
        
        internal static string Unit_Minute {
            get {
                return ResourceManager.GetString("Unit_Minute", resourceCulture);
            }
        }
        
        internal static string Unit_Percent {
            get {
                return ResourceManager.GetString("Unit_Percent", resourceCulture);
            }
        }
        
        internal static string Unit_Rpm {
            get {
                return ResourceManager.GetString("Unit_Rpm", resourceCulture);
            }
        }
        
        internal static string Unit_Second {
            get {
                return ResourceManager.GetString("Unit_Second", resourceCulture);
            }
        }
        
        internal static string Unit_CelsiusPerMinute {
            get {
                return ResourceManager.GetString("Unit_CelsiusPerMinute", resourceCulture);
            }
        }
        
        internal static string Unit_Volt {
            get {
                return ResourceManager.GetString("Unit_Volt", resourceCulture);
            }
        }
        
        internal static string ErrorDetail {
            get {
                return ResourceManager.GetString("ErrorDetail", resourceCulture);
            }
        }
        
        internal static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        internal static string ParameterNotAvailable {
            get {
                return ResourceManager.GetString("ParameterNotAvailable", resourceCulture);
            }
        }
        
        internal static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateAvailableParam {
            get {
                return ResourceManager.GetString("FirmwareUpdateAvailableParam", resourceCulture);
            }
        }
        
        internal static string ComboxFirmwareUpdateFailed {
            get {
                return ResourceManager.GetString("ComboxFirmwareUpdateFailed", resourceCulture);
            }
        }
        
        internal static string ComboxFirmwareUpdateConfirmMessage {
            get {
                return ResourceManager.GetString("ComboxFirmwareUpdateConfirmMessage", resourceCulture);
            }
        }
        
        internal static string ComboxFirmwareUpdateSuccess {
            get {
                return ResourceManager.GetString("ComboxFirmwareUpdateSuccess", resourceCulture);
            }
        }
        
        internal static string WaitForComboxButtonPressMessage {
            get {
                return ResourceManager.GetString("WaitForComboxButtonPressMessage", resourceCulture);
            }
        }
        
        internal static string WaitForComboxButtonPressTitle {
            get {
                return ResourceManager.GetString("WaitForComboxButtonPressTitle", resourceCulture);
            }
        }
        
        internal static string ComboxFlashingUnsupported {
            get {
                return ResourceManager.GetString("ComboxFlashingUnsupported", resourceCulture);
            }
        }
        
        internal static string ComboxFlashingUnhandledStatus {
            get {
                return ResourceManager.GetString("ComboxFlashingUnhandledStatus", resourceCulture);
            }
        }
        
        internal static string Install {
            get {
                return ResourceManager.GetString("Install", resourceCulture);
            }
        }
        
        internal static string CheckingNewFirmware {
            get {
                return ResourceManager.GetString("CheckingNewFirmware", resourceCulture);
            }
        }
        
        internal static string CannotEstablishComboxConnection {
            get {
                return ResourceManager.GetString("CannotEstablishComboxConnection", resourceCulture);
            }
        }
        
        internal static string ComboxNotReady {
            get {
                return ResourceManager.GetString("ComboxNotReady", resourceCulture);
            }
        }
        
        internal static string FailedToUploadFile {
            get {
                return ResourceManager.GetString("FailedToUploadFile", resourceCulture);
            }
        }
        
        internal static string InvalidFirmwareFile {
            get {
                return ResourceManager.GetString("InvalidFirmwareFile", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateCancelledDeviceIsBussy {
            get {
                return ResourceManager.GetString("FirmwareUpdateCancelledDeviceIsBussy", resourceCulture);
            }
        }
        
        internal static string FirmwareFileIsMissing {
            get {
                return ResourceManager.GetString("FirmwareFileIsMissing", resourceCulture);
            }
        }
        
        internal static string ComboxButtonIsBroken {
            get {
                return ResourceManager.GetString("ComboxButtonIsBroken", resourceCulture);
            }
        }
        
        internal static string TimeoutExceeded {
            get {
                return ResourceManager.GetString("TimeoutExceeded", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailed {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailed", resourceCulture);
            }
        }
        
        internal static string CheckingCable {
            get {
                return ResourceManager.GetString("CheckingCable", resourceCulture);
            }
        }
        
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        internal static string ManualsViewModel_Title {
            get {
                return ResourceManager.GetString("ManualsViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ComboxParameterSetError {
            get {
                return ResourceManager.GetString("ComboxParameterSetError", resourceCulture);
            }
        }
        
        internal static string ComboxParameterSetEmpty {
            get {
                return ResourceManager.GetString("ComboxParameterSetEmpty", resourceCulture);
            }
        }
        
        internal static string EulaViewModel_Title {
            get {
                return ResourceManager.GetString("EulaViewModel.Title", resourceCulture);
            }
        }
        
        internal static string EulaViewModel_EulaText {
            get {
                return ResourceManager.GetString("EulaViewModel.EulaText", resourceCulture);
            }
        }
        
        internal static string EulaViewModel_AgreeTerms {
            get {
                return ResourceManager.GetString("EulaViewModel.AgreeTerms", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_AppVersion {
            get {
                return ResourceManager.GetString("SettingsViewModel.AppVersion", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_BuildDate {
            get {
                return ResourceManager.GetString("SettingsViewModel.BuildDate", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_ComboxFwVersion {
            get {
                return ResourceManager.GetString("SettingsViewModel.ComboxFwVersion", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_EmailSupport {
            get {
                return ResourceManager.GetString("SettingsViewModel.EmailSupport", resourceCulture);
            }
        }
        
        internal static string ConnectToBoilerInfoViewModel_Continue {
            get {
                return ResourceManager.GetString("ConnectToBoilerInfoViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string InstallFirmwareViewModel_InstallFirmware {
            get {
                return ResourceManager.GetString("InstallFirmwareViewModel.InstallFirmware", resourceCulture);
            }
        }
        
        internal static string InstallFirmwareViewModel_Message {
            get {
                return ResourceManager.GetString("InstallFirmwareViewModel.Message", resourceCulture);
            }
        }
        
        internal static string InstallFirmwareViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("InstallFirmwareViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string ConnectToBoilerInfoViewModel_Message {
            get {
                return ResourceManager.GetString("ConnectToBoilerInfoViewModel.Message", resourceCulture);
            }
        }
        
        internal static string ConnectToBoilerInfoViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("ConnectToBoilerInfoViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string ProgrammingCableInstallViewModel_InstallFirmware {
            get {
                return ResourceManager.GetString("ProgrammingCableInstallViewModel.InstallFirmware", resourceCulture);
            }
        }
        
        internal static string ProgrammingCableInstallViewModel_Message {
            get {
                return ResourceManager.GetString("ProgrammingCableInstallViewModel.Message", resourceCulture);
            }
        }
        
        internal static string ProgrammingCableInstallViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("ProgrammingCableInstallViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string ProgrammingCableInstallViewModel_Title {
            get {
                return ResourceManager.GetString("ProgrammingCableInstallViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ReflashInstallInProgressViewModel_Message {
            get {
                return ResourceManager.GetString("ReflashInstallInProgressViewModel.Message", resourceCulture);
            }
        }
        
        internal static string ReflashInstallInProgressViewModel_Title {
            get {
                return ResourceManager.GetString("ReflashInstallInProgressViewModel.Title", resourceCulture);
            }
        }
        
        internal static string FlashingProgress {
            get {
                return ResourceManager.GetString("FlashingProgress", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailedViewModel_Close {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailedViewModel.Close", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailedViewModel_Message {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailedViewModel.Message", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailedViewModel_Title {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailedViewModel.Title", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailedViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailedViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateFailedViewModel_ReflashAgain {
            get {
                return ResourceManager.GetString("FirmwareUpdateFailedViewModel.ReflashAgain", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_Title {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.Title", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_CurrentFirmware {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.CurrentFirmware", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_LatestFirwmare {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.LatestFirwmare", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_ReleaseNotes {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.ReleaseNotes", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_InstallUpdate {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.InstallUpdate", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateSuccessfullViewModel_Finish {
            get {
                return ResourceManager.GetString("FirmwareUpdateSuccessfullViewModel.Finish", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateSuccessfullViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("FirmwareUpdateSuccessfullViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string InstallFirmwareViewModel_Title {
            get {
                return ResourceManager.GetString("InstallFirmwareViewModel.Title", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateSuccessfullViewModel_Title {
            get {
                return ResourceManager.GetString("FirmwareUpdateSuccessfullViewModel.Title", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_ImportExistingDatabase {
            get {
                return ResourceManager.GetString("SettingsViewModel.ImportExistingDatabase", resourceCulture);
            }
        }
        
        internal static string ManualsViewModel_NoManualsMessage {
            get {
                return ResourceManager.GetString("ManualsViewModel.NoManualsMessage", resourceCulture);
            }
        }
        
        internal static string ManualsViewModel_NoManualsTitle {
            get {
                return ResourceManager.GetString("ManualsViewModel.NoManualsTitle", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_NoReportsMessage {
            get {
                return ResourceManager.GetString("ReportsViewModel.NoReportsMessage", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_NoReportsTitle {
            get {
                return ResourceManager.GetString("ReportsViewModel.NoReportsTitle", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_Title {
            get {
                return ResourceManager.GetString("SettingsViewModel.Title", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_DeleteAllLocalData {
            get {
                return ResourceManager.GetString("SettingsViewModel.DeleteAllLocalData", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_DeleteLocalDataDialogMessage {
            get {
                return ResourceManager.GetString("SettingsViewModel.DeleteLocalDataDialogMessage", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_SignOut {
            get {
                return ResourceManager.GetString("SettingsViewModel.SignOut", resourceCulture);
            }
        }
        
        internal static string ResetAll {
            get {
                return ResourceManager.GetString("ResetAll", resourceCulture);
            }
        }
        
        internal static string SeeTheManual {
            get {
                return ResourceManager.GetString("SeeTheManual", resourceCulture);
            }
        }
        
        internal static string ParametersResetTitle {
            get {
                return ResourceManager.GetString("ParametersResetTitle", resourceCulture);
            }
        }
        
        internal static string ParametersResetCommissioning {
            get {
                return ResourceManager.GetString("ParametersResetCommissioning", resourceCulture);
            }
        }
        
        internal static string ParametersResetLastService {
            get {
                return ResourceManager.GetString("ParametersResetLastService", resourceCulture);
            }
        }
        
        internal static string ParametersResetDefault {
            get {
                return ResourceManager.GetString("ParametersResetDefault", resourceCulture);
            }
        }
        
        internal static string ParametersResetError {
            get {
                return ResourceManager.GetString("ParametersResetError", resourceCulture);
            }
        }
        
        internal static string ParametersReadError {
            get {
                return ResourceManager.GetString("ParametersReadError", resourceCulture);
            }
        }
        
        internal static string MBRConnectInfoViewModel_Title {
            get {
                return ResourceManager.GetString("MBRConnectInfoViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRConnectInfoViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRConnectInfoViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRConnectInfoViewModel_Message {
            get {
                return ResourceManager.GetString("MBRConnectInfoViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRConnectInfoViewModel_Continue {
            get {
                return ResourceManager.GetString("MBRConnectInfoViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string MBRParameterSetupSaveViewModel_Title {
            get {
                return ResourceManager.GetString("MBRParameterSetupSaveViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRParameterSetupSaveViewModel_Save {
            get {
                return ResourceManager.GetString("MBRParameterSetupSaveViewModel.Save", resourceCulture);
            }
        }
        
        internal static string MBRParametersSavedViewModel_Title {
            get {
                return ResourceManager.GetString("MBRParametersSavedViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRParametersSavedViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRParametersSavedViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRParametersSavedViewModel_Message {
            get {
                return ResourceManager.GetString("MBRParametersSavedViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRParametersSavedViewModel_Manual {
            get {
                return ResourceManager.GetString("MBRParametersSavedViewModel.Manual", resourceCulture);
            }
        }
        
        internal static string MBRParametersSavedViewModel_Continue {
            get {
                return ResourceManager.GetString("MBRParametersSavedViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string MBRParameterSetupLoadViewModel_Title {
            get {
                return ResourceManager.GetString("MBRParameterSetupLoadViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRParameterSetupLoadViewModel_Paste {
            get {
                return ResourceManager.GetString("MBRParameterSetupLoadViewModel.Paste", resourceCulture);
            }
        }
        
        internal static string MBRParameterSetupLoadViewModel_Finish {
            get {
                return ResourceManager.GetString("MBRParameterSetupLoadViewModel.Finish", resourceCulture);
            }
        }
        
        internal static string MBROperationCompletedViewModel_Title {
            get {
                return ResourceManager.GetString("MBROperationCompletedViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBROperationCompletedViewModel_Message {
            get {
                return ResourceManager.GetString("MBROperationCompletedViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBROperationCompletedViewModel_Finish {
            get {
                return ResourceManager.GetString("MBROperationCompletedViewModel.Finish", resourceCulture);
            }
        }
        
        internal static string MBRConnectToBoilerInfoViewModel_Title {
            get {
                return ResourceManager.GetString("MBRConnectToBoilerInfoViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRConnectToBoilerInfoViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRConnectToBoilerInfoViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRConnectToBoilerInfoViewModel_Message {
            get {
                return ResourceManager.GetString("MBRConnectToBoilerInfoViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRConnectToBoilerInfoViewModel_Continue {
            get {
                return ResourceManager.GetString("MBRConnectToBoilerInfoViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_Title {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_Skip {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.Skip", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_CurrentFirmware {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.CurrentFirmware", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_LatestFirwmare {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.LatestFirwmare", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_ReleaseNotes {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.ReleaseNotes", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_InstallUpdate {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.InstallUpdate", resourceCulture);
            }
        }
        
        internal static string MBRInstallFirmwareViewModel_Title {
            get {
                return ResourceManager.GetString("MBRInstallFirmwareViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRInstallFirmwareViewModel_InstallFirmware {
            get {
                return ResourceManager.GetString("MBRInstallFirmwareViewModel.InstallFirmware", resourceCulture);
            }
        }
        
        internal static string MBRInstallFirmwareViewModel_Message {
            get {
                return ResourceManager.GetString("MBRInstallFirmwareViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRInstallFirmwareViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRInstallFirmwareViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRProgrammingCableInstallViewModel_InstallFirmware {
            get {
                return ResourceManager.GetString("MBRProgrammingCableInstallViewModel.InstallFirmware", resourceCulture);
            }
        }
        
        internal static string MBRProgrammingCableInstallViewModel_Message {
            get {
                return ResourceManager.GetString("MBRProgrammingCableInstallViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRProgrammingCableInstallViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRProgrammingCableInstallViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRProgrammingCableInstallViewModel_Title {
            get {
                return ResourceManager.GetString("MBRProgrammingCableInstallViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateSuccessfullViewModel_Finish {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateSuccessfullViewModel.Finish", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateSuccessfullViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateSuccessfullViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateSuccessfullViewModel_Title {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateSuccessfullViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateFailedViewModel_Message {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateFailedViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateFailedViewModel_Title {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateFailedViewModel.Title", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateFailedViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateFailedViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string MBRFirmwareUpdateFailedViewModel_ReflashAgain {
            get {
                return ResourceManager.GetString("MBRFirmwareUpdateFailedViewModel.ReflashAgain", resourceCulture);
            }
        }
        
        internal static string MBRReflashInstallInProgressViewModel_Message {
            get {
                return ResourceManager.GetString("MBRReflashInstallInProgressViewModel.Message", resourceCulture);
            }
        }
        
        internal static string MBRReflashInstallInProgressViewModel_Title {
            get {
                return ResourceManager.GetString("MBRReflashInstallInProgressViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxGeneralViewModel_Subtitle {
            get {
                return ResourceManager.GetString("ConnectToComboxGeneralViewModel.Subtitle", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxGeneralViewModel_Title {
            get {
                return ResourceManager.GetString("ConnectToComboxGeneralViewModel.Title", resourceCulture);
            }
        }
        
        internal static string ConnectToComboxGeneralViewModel_TryingToConnect {
            get {
                return ResourceManager.GetString("ConnectToComboxGeneralViewModel.TryingToConnect", resourceCulture);
            }
        }
        
        internal static string SkippableConnectionViewModel_SkipCommandTextFormat {
            get {
                return ResourceManager.GetString("SkippableConnectionViewModel.SkipCommandTextFormat", resourceCulture);
            }
        }
        
        internal static string Maintenance {
            get {
                return ResourceManager.GetString("Maintenance", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_Title {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.Title", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_Title {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.Title", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_LoggingOn {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.LoggingOn", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_LoggingOff {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.LoggingOff", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_MemoryTitle {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.MemoryTitle", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_UsedMemory {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.UsedMemory", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_KeepLogging {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.KeepLogging", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_ExportLogTitle {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.ExportLogTitle", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_ExportCurrentLog {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.ExportCurrentLog", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_LastLogSize {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.LastLogSize", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_LastLogDate {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.LastLogDate", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_ParametersTitle {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.ParametersTitle", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_EditParameters {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.EditParameters", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_AddParameters {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.AddParameters", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_AddParametersInfo {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.AddParametersInfo", resourceCulture);
            }
        }
        
        internal static string DataLoggingParametersListViewModel_Title {
            get {
                return ResourceManager.GetString("DataLoggingParametersListViewModel.Title", resourceCulture);
            }
        }
        
        internal static string DataLoggingParametersListViewModel_Cancel {
            get {
                return ResourceManager.GetString("DataLoggingParametersListViewModel.Cancel", resourceCulture);
            }
        }
        
        internal static string DataLoggingParametersListViewModel_Done {
            get {
                return ResourceManager.GetString("DataLoggingParametersListViewModel.Done", resourceCulture);
            }
        }
        
        internal static string ComboxReflashCablesCheck {
            get {
                return ResourceManager.GetString("ComboxReflashCablesCheck", resourceCulture);
            }
        }
        
        internal static string GotIt {
            get {
                return ResourceManager.GetString("GotIt", resourceCulture);
            }
        }
        
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_StartingSetup {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.StartingSetup", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_SetupSuccessful {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.SetupSuccessful", resourceCulture);
            }
        }
        
        internal static string EmailValidationMessage {
            get {
                return ResourceManager.GetString("EmailValidationMessage", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_DeleteHistoryConfirm {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.DeleteHistoryConfirm", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_DeleteHistory {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.DeleteHistory", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ResetErrorConfirmation {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ResetErrorConfirmation", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_Title {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.Title", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_AppExit {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.AppExit", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_NoDatabasesTitle {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.NoDatabasesTitle", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_NoDatabasesDescription {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.NoDatabasesDescription", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_ConfirmDatabase {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.ConfirmDatabase", resourceCulture);
            }
        }
        
        internal static string ConnectToEndDeviceGeneralViewModel_Message {
            get {
                return ResourceManager.GetString("ConnectToEndDeviceGeneralViewModel.Message", resourceCulture);
            }
        }
        
        internal static string ConnectToEndDeviceGeneralViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("ConnectToEndDeviceGeneralViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_AddedComment {
            get {
                return ResourceManager.GetString("ActionTextCellModel.AddedComment", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_Added {
            get {
                return ResourceManager.GetString("ActionTextCellModel.Added", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_AndPhoto {
            get {
                return ResourceManager.GetString("ActionTextCellModel.AndPhoto", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_AndPhotos {
            get {
                return ResourceManager.GetString("ActionTextCellModel.AndPhotos", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_Photos {
            get {
                return ResourceManager.GetString("ActionTextCellModel.Photos", resourceCulture);
            }
        }
        
        internal static string ActionTextCellModel_Photo {
            get {
                return ResourceManager.GetString("ActionTextCellModel.Photo", resourceCulture);
            }
        }
        
        internal static string DatabasePasswordViewModel_PasswordHint {
            get {
                return ResourceManager.GetString("DatabasePasswordViewModel.PasswordHint", resourceCulture);
            }
        }
        
        internal static string DatabasePasswordViewModel_Continue {
            get {
                return ResourceManager.GetString("DatabasePasswordViewModel.Continue", resourceCulture);
            }
        }
        
        internal static string DatabasePasswordViewModel_ContinueWithoutPassword {
            get {
                return ResourceManager.GetString("DatabasePasswordViewModel.ContinueWithoutPassword", resourceCulture);
            }
        }
        
        internal static string DatabasePasswordViewModel_EnterDatabasePassword {
            get {
                return ResourceManager.GetString("DatabasePasswordViewModel.EnterDatabasePassword", resourceCulture);
            }
        }
        
        internal static string DatabasePasswordViewModel_InvalidPassword {
            get {
                return ResourceManager.GetString("DatabasePasswordViewModel.InvalidPassword", resourceCulture);
            }
        }
        
        internal static string ComboxReflashEndedWithError {
            get {
                return ResourceManager.GetString("ComboxReflashEndedWithError", resourceCulture);
            }
        }
        
        internal static string LanguageListViewModel_Title {
            get {
                return ResourceManager.GetString("LanguageListViewModel.Title", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoViewModel_Done {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoViewModel.Done", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_CurrentLogExport {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.CurrentLogExport", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_DatabaseSwitchFailed {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.DatabaseSwitchFailed", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_ParsingData {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.ParsingData", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_DecryptingDatabase {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.DecryptingDatabase", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_GettingPassword {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.GettingPassword", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_FillingDatabase {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.FillingDatabase", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_DatabaseFaulty {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.DatabaseFaulty", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_LogPreviewTitle {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.LogPreviewTitle", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_ExportLog {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.ExportLog", resourceCulture);
            }
        }
        
        internal static string ManualsViewModel_SearchPlaceholder {
            get {
                return ResourceManager.GetString("ManualsViewModel.SearchPlaceholder", resourceCulture);
            }
        }
        
        internal static string ReportsViewModel_DeleteRowButton {
            get {
                return ResourceManager.GetString("ReportsViewModel.DeleteRowButton", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_FinishButton {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.FinishButton", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_DeleteRowButton {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.DeleteRowButton", resourceCulture);
            }
        }
        
        internal static string SkippableConnectionViewModel_MessageTitle {
            get {
                return ResourceManager.GetString("SkippableConnectionViewModel.MessageTitle", resourceCulture);
            }
        }
        
        internal static string SkippableConnectionViewModel_Message {
            get {
                return ResourceManager.GetString("SkippableConnectionViewModel.Message", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateTitle {
            get {
                return ResourceManager.GetString("FirmwareUpdateTitle", resourceCulture);
            }
        }
        
        internal static string NavigationSectionViewModel_FinishButton {
            get {
                return ResourceManager.GetString("NavigationSectionViewModel.FinishButton", resourceCulture);
            }
        }
        
        internal static string PreviousLogsOverwrittenMessage {
            get {
                return ResourceManager.GetString("PreviousLogsOverwrittenMessage", resourceCulture);
            }
        }
        
        internal static string Overwrite {
            get {
                return ResourceManager.GetString("Overwrite", resourceCulture);
            }
        }
        
        internal static string MBRInstallFirmwareViewModel_PreviousPage {
            get {
                return ResourceManager.GetString("MBRInstallFirmwareViewModel.PreviousPage", resourceCulture);
            }
        }
        
        internal static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_ChoosePicture {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.ChoosePicture", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_ChooseVideo {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.ChooseVideo", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_TakePicture {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.TakePicture", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_Done {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.Done", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_AttachFile {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.AttachFile", resourceCulture);
            }
        }
        
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ActionsTitle {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ActionsTitle", resourceCulture);
            }
        }
        
        internal static string LoadingParametersProgress {
            get {
                return ResourceManager.GetString("LoadingParametersProgress", resourceCulture);
            }
        }
        
        internal static string LoadingParametersTitle {
            get {
                return ResourceManager.GetString("LoadingParametersTitle", resourceCulture);
            }
        }
        
        internal static string MaintenanceParametersSectionViewModel_CompareParametersTitle {
            get {
                return ResourceManager.GetString("MaintenanceParametersSectionViewModel.CompareParametersTitle", resourceCulture);
            }
        }
        
        internal static string HoursParam {
            get {
                return ResourceManager.GetString("HoursParam", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_FirmwareVersionParam {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.FirmwareVersionParam", resourceCulture);
            }
        }
        
        internal static string EndDeviceVersionsViewModel_FirmwareVersionWithCRCParam {
            get {
                return ResourceManager.GetString("EndDeviceVersionsViewModel.FirmwareVersionWithCRCParam", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_FirmwareVersionParam {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.FirmwareVersionParam", resourceCulture);
            }
        }
        
        internal static string MBREndDeviceVersionsViewModel_FirmwareVersionWithCRCParam {
            get {
                return ResourceManager.GetString("MBREndDeviceVersionsViewModel.FirmwareVersionWithCRCParam", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_Edit {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.Edit", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_CurrentLogDate {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.CurrentLogDate", resourceCulture);
            }
        }
        
        internal static string SavingParametersTitle {
            get {
                return ResourceManager.GetString("SavingParametersTitle", resourceCulture);
            }
        }
        
        internal static string SavingParametersProgress {
            get {
                return ResourceManager.GetString("SavingParametersProgress", resourceCulture);
            }
        }
        
        internal static string FinishConfirm {
            get {
                return ResourceManager.GetString("FinishConfirm", resourceCulture);
            }
        }
        
        internal static string SaveDataBeforeFinishReport {
            get {
                return ResourceManager.GetString("SaveDataBeforeFinishReport", resourceCulture);
            }
        }
        
        internal static string FinishReport {
            get {
                return ResourceManager.GetString("FinishReport", resourceCulture);
            }
        }
        
        internal static string SupportMail {
            get {
                return ResourceManager.GetString("SupportMail", resourceCulture);
            }
        }
        
        internal static string ComboxReflashInProgressDialogTitle {
            get {
                return ResourceManager.GetString("ComboxReflashInProgressDialogTitle", resourceCulture);
            }
        }
        
        internal static string ComboxReflashInProgressDialogSubTitle {
            get {
                return ResourceManager.GetString("ComboxReflashInProgressDialogSubTitle", resourceCulture);
            }
        }
        
        internal static string ComboxReflashInProgressDialogSubText {
            get {
                return ResourceManager.GetString("ComboxReflashInProgressDialogSubText", resourceCulture);
            }
        }
        
        internal static string NoMailAppErrorMessage {
            get {
                return ResourceManager.GetString("NoMailAppErrorMessage", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_SendByMail {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.SendByMail", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_SendByMailCompressed {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.SendByMailCompressed", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_SaveToItunesFolder {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.SaveToItunesFolder", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_SaveToFileFolder {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.SaveToFileFolder", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_FileToLarge {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.FileToLarge", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_CannotCreateDataLoggingFile {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.CannotCreateDataLoggingFile", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_ExportToItunesSuccessfulMessage {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.ExportToItunesSuccessfulMessage", resourceCulture);
            }
        }
        
        internal static string DataLoggingLogDetailViewModel_ExportToFileSuccessfulMessage {
            get {
                return ResourceManager.GetString("DataLoggingLogDetailViewModel.ExportToFileSuccessfulMessage", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_UnableToDownloadDataLog {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.UnableToDownloadDataLog", resourceCulture);
            }
        }
        
        internal static string FirmwareUpdateNotSupported {
            get {
                return ResourceManager.GetString("FirmwareUpdateNotSupported", resourceCulture);
            }
        }
        
        internal static string FirmwareFailedCheckProgrammingCable {
            get {
                return ResourceManager.GetString("FirmwareFailedCheckProgrammingCable", resourceCulture);
            }
        }
        
        internal static string ResettingParametersTitle {
            get {
                return ResourceManager.GetString("ResettingParametersTitle", resourceCulture);
            }
        }
        
        internal static string ResettingParametersProgress {
            get {
                return ResourceManager.GetString("ResettingParametersProgress", resourceCulture);
            }
        }
        
        internal static string PastingParametersTitle {
            get {
                return ResourceManager.GetString("PastingParametersTitle", resourceCulture);
            }
        }
        
        internal static string PastingParametersProgress {
            get {
                return ResourceManager.GetString("PastingParametersProgress", resourceCulture);
            }
        }
        
        internal static string WritingParametersErrorMessage {
            get {
                return ResourceManager.GetString("WritingParametersErrorMessage", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_GetttingLoggingStatus {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.GetttingLoggingStatus", resourceCulture);
            }
        }
        
        internal static string DataLoggingFileDateFormat {
            get {
                return ResourceManager.GetString("DataLoggingFileDateFormat", resourceCulture);
            }
        }
        
        internal static string DataLoggingFileDateTitle {
            get {
                return ResourceManager.GetString("DataLoggingFileDateTitle", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_ExportUserSettings {
            get {
                return ResourceManager.GetString("SettingsViewModel.ExportUserSettings", resourceCulture);
            }
        }
        
        internal static string SettingsViewModel_ImportUserSettings {
            get {
                return ResourceManager.GetString("SettingsViewModel.ImportUserSettings", resourceCulture);
            }
        }
        
        internal static string UserDataExportViewModel_Title {
            get {
                return ResourceManager.GetString("UserDataExportViewModel.Title", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_Title {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.Title", resourceCulture);
            }
        }
        
        internal static string UserDataExportViewModel_ExportDone {
            get {
                return ResourceManager.GetString("UserDataExportViewModel.ExportDone", resourceCulture);
            }
        }
        
        internal static string UserDataExportViewModel_Exporting {
            get {
                return ResourceManager.GetString("UserDataExportViewModel.Exporting", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_ConfirmDatabase {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.ConfirmDatabase", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_FileNotValid {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.FileNotValid", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_InvalidLoggingIdContinue {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.InvalidLoggingIdContinue", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_InvalidLoggingIdMessage {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.InvalidLoggingIdMessage", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_DatabaseIsNotCompatible {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.DatabaseIsNotCompatible", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_FolderIsEmptyMessage {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.FolderIsEmptyMessage", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_FolderIsEmptyTitle {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.FolderIsEmptyTitle", resourceCulture);
            }
        }
        
        internal static string SelectBoilerViewModel_BoilerNote {
            get {
                return ResourceManager.GetString("SelectBoilerViewModel.BoilerNote", resourceCulture);
            }
        }
        
        internal static string SavedValue {
            get {
                return ResourceManager.GetString("SavedValue", resourceCulture);
            }
        }
        
        internal static string PDFReportService_BoilerInfo {
            get {
                return ResourceManager.GetString("PDFReportService.BoilerInfo", resourceCulture);
            }
        }
        
        internal static string PDFReportService_OwnersInfo {
            get {
                return ResourceManager.GetString("PDFReportService.OwnersInfo", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Brand {
            get {
                return ResourceManager.GetString("PDFReportService.Brand", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Type {
            get {
                return ResourceManager.GetString("PDFReportService.Type", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Nickname {
            get {
                return ResourceManager.GetString("PDFReportService.Nickname", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Note {
            get {
                return ResourceManager.GetString("PDFReportService.Note", resourceCulture);
            }
        }
        
        internal static string PDFReportService_SerialNumber {
            get {
                return ResourceManager.GetString("PDFReportService.SerialNumber", resourceCulture);
            }
        }
        
        internal static string PDFReportService_City {
            get {
                return ResourceManager.GetString("PDFReportService.City", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Address {
            get {
                return ResourceManager.GetString("PDFReportService.Address", resourceCulture);
            }
        }
        
        internal static string PDFReportService_FullName {
            get {
                return ResourceManager.GetString("PDFReportService.FullName", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Country {
            get {
                return ResourceManager.GetString("PDFReportService.Country", resourceCulture);
            }
        }
        
        internal static string PDFReportService_PostalCode {
            get {
                return ResourceManager.GetString("PDFReportService.PostalCode", resourceCulture);
            }
        }
        
        internal static string PDFReportService_CountryCode {
            get {
                return ResourceManager.GetString("PDFReportService.CountryCode", resourceCulture);
            }
        }
        
        internal static string PDFReportService_PhoneNumber {
            get {
                return ResourceManager.GetString("PDFReportService.PhoneNumber", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Email {
            get {
                return ResourceManager.GetString("PDFReportService.Email", resourceCulture);
            }
        }
        
        internal static string PDFReportService_BusinessID {
            get {
                return ResourceManager.GetString("PDFReportService.BusinessID", resourceCulture);
            }
        }
        
        internal static string PDFReportService_VATNumber {
            get {
                return ResourceManager.GetString("PDFReportService.VATNumber", resourceCulture);
            }
        }
        
        internal static string PDFReportService_SolvedTasks {
            get {
                return ResourceManager.GetString("PDFReportService.SolvedTasks", resourceCulture);
            }
        }
        
        internal static string PDFReportService_NotResolvedTasks {
            get {
                return ResourceManager.GetString("PDFReportService.NotResolvedTasks", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Done {
            get {
                return ResourceManager.GetString("PDFReportService.Done", resourceCulture);
            }
        }
        
        internal static string PDFReportService_NotResolved {
            get {
                return ResourceManager.GetString("PDFReportService.NotResolved", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Unfinished {
            get {
                return ResourceManager.GetString("PDFReportService.Unfinished", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_FileTooLarge {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.FileTooLarge", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_CannotCreateReport {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.CannotCreateReport", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_SendByMail {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.SendByMail", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_SendByMailCompressed {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.SendByMailCompressed", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_SaveToFileFolder {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.SaveToFileFolder", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_SaveToItunesFolder {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.SaveToItunesFolder", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_ExportToFileSuccessfulMessage {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.ExportToFileSuccessfulMessage", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_ExportToItunesSuccessfulMessage {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.ExportToItunesSuccessfulMessage", resourceCulture);
            }
        }
        
        internal static string Send_via {
            get {
                return ResourceManager.GetString("Send via", resourceCulture);
            }
        }
        
        internal static string NoPDFAppErrorMessage {
            get {
                return ResourceManager.GetString("NoPDFAppErrorMessage", resourceCulture);
            }
        }
        
        internal static string Open_with {
            get {
                return ResourceManager.GetString("Open with", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_SendPDFQuestion {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.SendPDFQuestion", resourceCulture);
            }
        }
        
        internal static string PDFReportService_SectionVisited {
            get {
                return ResourceManager.GetString("PDFReportService.SectionVisited", resourceCulture);
            }
        }
        
        internal static string PDFReportService_ParametersReadOut {
            get {
                return ResourceManager.GetString("PDFReportService.ParametersReadOut", resourceCulture);
            }
        }
        
        internal static string ComboxLoginViewModel_Message {
            get {
                return ResourceManager.GetString("ComboxLoginViewModel.Message", resourceCulture);
            }
        }
        
        internal static string ComboxLoginViewModel_Login {
            get {
                return ResourceManager.GetString("ComboxLoginViewModel.Login", resourceCulture);
            }
        }
        
        internal static string ComboxLoginViewModel_PasswordHint {
            get {
                return ResourceManager.GetString("ComboxLoginViewModel.PasswordHint", resourceCulture);
            }
        }
        
        internal static string ComboxLoginViewModel_InvalidPassword {
            get {
                return ResourceManager.GetString("ComboxLoginViewModel.InvalidPassword", resourceCulture);
            }
        }
        
        internal static string PDFReportService_SectionVisitedAndFinished {
            get {
                return ResourceManager.GetString("PDFReportService.SectionVisitedAndFinished", resourceCulture);
            }
        }
        
        internal static string PDFReportService_DataLoggingFinished {
            get {
                return ResourceManager.GetString("PDFReportService.DataLoggingFinished", resourceCulture);
            }
        }
        
        internal static string PDFReportService_DataLoggingSaved {
            get {
                return ResourceManager.GetString("PDFReportService.DataLoggingSaved", resourceCulture);
            }
        }
        
        internal static string PDFReportService_FirmwareUpdateFinished {
            get {
                return ResourceManager.GetString("PDFReportService.FirmwareUpdateFinished", resourceCulture);
            }
        }
        
        internal static string PDFReportService_FirmwareUpdateVersions {
            get {
                return ResourceManager.GetString("PDFReportService.FirmwareUpdateVersions", resourceCulture);
            }
        }
        
        internal static string SavingHistoryTitle {
            get {
                return ResourceManager.GetString("SavingHistoryTitle", resourceCulture);
            }
        }
        
        internal static string ParametersReadOut_ActualErrors {
            get {
                return ResourceManager.GetString("ParametersReadOut.ActualErrors", resourceCulture);
            }
        }
        
        internal static string ParametersReadOut_ErrorHistory {
            get {
                return ResourceManager.GetString("ParametersReadOut.ErrorHistory", resourceCulture);
            }
        }
        
        internal static string PDFReportService_ActualErrors {
            get {
                return ResourceManager.GetString("PDFReportService.ActualErrors", resourceCulture);
            }
        }
        
        internal static string PDFReportService_ErrorHistory {
            get {
                return ResourceManager.GetString("PDFReportService.ErrorHistory", resourceCulture);
            }
        }
        
        internal static string BoilerOwnerInfoEditViewModel_BoilerNote {
            get {
                return ResourceManager.GetString("BoilerOwnerInfoEditViewModel.BoilerNote", resourceCulture);
            }
        }
        
        internal static string ServiceReportViewModel_RenderingPDF {
            get {
                return ResourceManager.GetString("ServiceReportViewModel.RenderingPDF", resourceCulture);
            }
        }
        
        internal static string PDFReportService_ApplianceHistory {
            get {
                return ResourceManager.GetString("PDFReportService.ApplianceHistory", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Report {
            get {
                return ResourceManager.GetString("PDFReportService.Report", resourceCulture);
            }
        }
        
        internal static string SavingBoilerHistoryTitle {
            get {
                return ResourceManager.GetString("SavingBoilerHistoryTitle", resourceCulture);
            }
        }
        
        internal static string SavingBoilerHistoryProgress {
            get {
                return ResourceManager.GetString("SavingBoilerHistoryProgress", resourceCulture);
            }
        }
        
        internal static string PDFReportService_BoilerHistoryReadOut {
            get {
                return ResourceManager.GetString("PDFReportService.BoilerHistoryReadOut", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_DownloadingLog {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.DownloadingLog", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_DownloadingLogSubtitle {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.DownloadingLogSubtitle", resourceCulture);
            }
        }
        
        internal static string DataLoggingMainViewModel_ParsingLog {
            get {
                return ResourceManager.GetString("DataLoggingMainViewModel.ParsingLog", resourceCulture);
            }
        }
        
        internal static string PDFReportService_DateFormat {
            get {
                return ResourceManager.GetString("PDFReportService.DateFormat", resourceCulture);
            }
        }
        
        internal static string DatabaseProfilesViewModel_SignatureNotValid {
            get {
                return ResourceManager.GetString("DatabaseProfilesViewModel.SignatureNotValid", resourceCulture);
            }
        }
        
        internal static string PDFReportService_Documents {
            get {
                return ResourceManager.GetString("PDFReportService.Documents", resourceCulture);
            }
        }
        
        internal static string PDFReportService_NoDocumentsAdded {
            get {
                return ResourceManager.GetString("PDFReportService.NoDocumentsAdded", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ResetErrorSent {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ResetErrorSent", resourceCulture);
            }
        }
        
        internal static string RuntimeSectionViewModel_ResetErrorSentFailed {
            get {
                return ResourceManager.GetString("RuntimeSectionViewModel.ResetErrorSentFailed", resourceCulture);
            }
        }
        
        internal static string DocumentsViewModel_NoDocumentsMessage {
            get {
                return ResourceManager.GetString("DocumentsViewModel.NoDocumentsMessage", resourceCulture);
            }
        }
        
        internal static string DocumentsViewModel_NoDocumentsTitle {
            get {
                return ResourceManager.GetString("DocumentsViewModel.NoDocumentsTitle", resourceCulture);
            }
        }
        
        internal static string OTCSetup_Title {
            get {
                return ResourceManager.GetString("OTCSetup.Title", resourceCulture);
            }
        }
        
        internal static string OTCSetup_Chart {
            get {
                return ResourceManager.GetString("OTCSetup.Chart", resourceCulture);
            }
        }
        
        internal static string OTCSetup_Setpoint {
            get {
                return ResourceManager.GetString("OTCSetup.Setpoint", resourceCulture);
            }
        }
        
        internal static string OTCSetup_Temperature {
            get {
                return ResourceManager.GetString("OTCSetup.Temperature", resourceCulture);
            }
        }
        
        internal static string CombustionCheckViewModel_Title {
            get {
                return ResourceManager.GetString("CombustionCheckViewModel.Title", resourceCulture);
            }
        }
        
        internal static string CombustionCheckViewModel_Subtitle {
            get {
                return ResourceManager.GetString("CombustionCheckViewModel.Subtitle", resourceCulture);
            }
        }
        
        internal static string ManualsViewModel_ListOfManuals {
            get {
                return ResourceManager.GetString("ManualsViewModel.ListOfManuals", resourceCulture);
            }
        }
        
        internal static string CommentAndPhotoViewModel_CannotSaveEmpty {
            get {
                return ResourceManager.GetString("CommentAndPhotoViewModel.CannotSaveEmpty", resourceCulture);
            }
        }
        
        internal static string SavingHistoryProgress {
            get {
                return ResourceManager.GetString("SavingHistoryProgress", resourceCulture);
            }
        }
        
        internal static string UserDataExportViewModel_ExportFailed {
            get {
                return ResourceManager.GetString("UserDataExportViewModel.ExportFailed", resourceCulture);
            }
        }
        
        internal static string UserDataImportViewModel_ImportFailed {
            get {
                return ResourceManager.GetString("UserDataImportViewModel.ImportFailed", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_RestoringUserData {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.RestoringUserData", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_UpdateSucessfull {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.UpdateSucessfull", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_DatabaseIsNotCompatible {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.DatabaseIsNotCompatible", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_FileNotValid {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.FileNotValid", resourceCulture);
            }
        }
        
        internal static string InitialSetupViewModel_ImportFailed {
            get {
                return ResourceManager.GetString("InitialSetupViewModel.ImportFailed", resourceCulture);
            }
        }
        
        internal static string LoginViewModel_DbWillUpdate {
            get {
                return ResourceManager.GetString("LoginViewModel.DbWillUpdate", resourceCulture);
            }
        }
        
        internal static string Unit_Hour {
            get {
                return ResourceManager.GetString("Unit_Hour", resourceCulture);
            }
        }
        
        internal static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        internal static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string Pause {
            get {
                return ResourceManager.GetString("Pause", resourceCulture);
            }
        }
        
        internal static string OpenManualShort {
            get {
                return ResourceManager.GetString("OpenManualShort", resourceCulture);
            }
        }
    }
}
