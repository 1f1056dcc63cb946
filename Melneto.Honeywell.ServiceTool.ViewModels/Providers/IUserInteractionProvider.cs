/*
 * Central contract for every user-facing interaction the view models need: messages,
 * confirmations, text and picker inputs, radio and context-menu choices, and Combox value dialogs.
 * Several methods return live dialog handles (IDialog and its update variants) that the caller
 * keeps and later updates or closes itself. The rest await the user's answer as a result object,
 * bool or index. Email and PDF display each come as file-path, URI-string or byte-array variants.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
  public interface IUserInteractionProvider
  {
    Task<IDialog> LoadingDialogAsync();
    Task MessageAsync(string message);
    Task MessageAsync(string message, string okButtonText);
    /// <summary>
    /// Title is optional and defaults to null; the bool carries the user's choice between the two
    /// buttons.
    /// </summary>
    Task<bool> ConfirmAsync(string message, string okButtonText, string cancelButtonText, string title = null);
    Task<TextInputDialogResult> DialogInputAsync(InputDialogInitializer initializer);
    /// <summary>
    /// Returns a plain int index into choices, whereas the radio dialog below returns a nullable
    /// int.
    /// </summary>
    Task<int> ContextMenuSelectChoiceAsync(object sender, IList<string> choices, string cancelButtonText);
    /// <summary>
    /// selectedItemIndex optionally preselects an item; the result is nullable, unlike the
    /// context-menu choice above.
    /// </summary>
    Task<int?> RadioButtonsDialogAsync(IList<RadioItem> items, string okButtonText, string cancelButtonText, string title = null, int? selectedItemIndex = null);
    Task<PickerInputDialogResult> ComboxValuePickerInputAsync(ComboxValue comboxValue, IList<string> items, int? selectedItemIndex, string title = null);
    Task<InputDialogResult> ComboxValueDialogInputAsync(ComboxValue comboxValue, string title = null);
    Task<IUpdateLoadingDialog> FirmwareFileCheckDialogAsync();
    Task<IUpdateDialog> ButtonPressDialogAsync();
    Task<IUpdateTextLoadingDialog> UpdateProgressDialogAsync();
    /// <summary>
    /// The caller supplies the button caption and the callback run when that button is clicked.
    /// </summary>
    Task<IUpdateLoadingDialog> LoadingWithCancelDialogAsync(string buttonTitle, System.Action onButtonClick);
    Task<DatabasePasswordInputResult> DatabasePasswordInput();
    Task ShowEmailEditor(string emailAddress, string attachmentFilePath = null, string attachmentMime = null);
    Task ShowEmailEditorFromUri(string emailAddress, string attachmentUriString = null, string attachmentMime = null);
    Task ShowPDF(string filePath);
    Task ShowPDFFromUri(string uriString);
    Task ShowPDF(byte[] fileData);
  }
}
