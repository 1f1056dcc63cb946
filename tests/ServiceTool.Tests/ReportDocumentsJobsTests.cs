using System.Text;
using Android.App;
using Android.Content;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.OperationCells;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace ServiceTool.Tests;

/// <summary>Comments and photos, documents, finishing a report with its PDF and manuals, from the program's start.</summary>
[Collection(nameof(ComboxDeviceFixture))]
public class ReportDocumentsJobsTests
{
    // a 3x2 PNG picture: the PDF's only image of that size (the page header's logo is 202x24)
    private static readonly byte[] Picture = Convert.FromHexString(
        "89504E470D0A1A0A0000000D49484452000000030000000208020000001216F14D0000001049444154789C63F8CFC000410C70160041D205FB87F0B9480000000049454E44AE426082");

    [Fact]
    public async Task ACommentAndAPictureSavedOnAChecklistActionComeBackWhenTheOperationIsOpenedAgain()
    {
        using var combox = new ComboxDeviceFixture();
        var report = await NewReport(combox);
        var action = (await AddOperation("Controller check")).Cells.OfType<ActionTextCellModel>().First();
        var comment = await AppHost.AddComment(action);

        // Done with neither a comment nor a photo shows a notice and keeps the screen, and nothing
        // is stored for the action.
        var empty = comment.DoneCommand.ExecuteAsync();
        await AppHost.Tap("OK"); // "Add a comment or photo first."
        await empty;
        Assert.Same(comment, await AppHost.WaitForScreen<CommentAndPhotoViewModel>());
        Assert.Null(Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ServiceReports.GetActionLogWithComment(action.ActionLogModel.Id).Comment);

        // Saving, then finishing the operation and reopening it from the report, must bring back
        // both the text and the picture.
        await Enter(comment, "Flue clean");
        await (await AppHost.WaitForScreen<NavigationSectionViewModel>()).FinishCommand.ExecuteAsync();
        await report.SelectCommand.ExecuteAsync(report.Cells.OfType<OperationBaseCellModel>().Single(c => c.Title == "Controller check"));
        var again = await AppHost.AddComment((await Shown<SectionViewModel>()).Cells.OfType<ActionTextCellModel>().First());

        Assert.Equal("Flue clean", again.Comment);
        var picture = Assert.Single(again.Images);
        // The picture is read back from the users' files blob store under the image's name and
        // must match the bytes written to the gallery.
        Assert.Equal(Picture, await Mvx.IoCProvider.Resolve<IBlobStoreService>().ReadAllBytes(BlobStorageMode.UsersFiles, picture.Name));
    }

    [Fact]
    public async Task FinishingTheReportWritesItsPdfWithTheOwnerTheChecklistAndThePictureWhichTheReportsListHandsToTheViewer()
    {
        using var combox = new ComboxDeviceFixture();
        var report = await NewReport(combox);
        await report.EditCommand.ExecuteAsync();
        var owner = await AppHost.WaitForScreen<BoilerOwnerInfoEditViewModel>();
        await owner.InitializeTask;
        // Only the owner's name is set, and Save writes it before the operation is added.
        owner.Cells.OfType<TextCellModel>().Single(c => c.Title == "Name").Value = "Jan Novak";
        await owner.SaveCommand.ExecuteAsync();
        await Enter(await AppHost.AddComment((await AddOperation("Controller check")).Cells.OfType<ActionTextCellModel>().First()), "Flue clean");
        await (await AppHost.WaitForScreen<NavigationSectionViewModel>()).FinishCommand.ExecuteAsync();

        var pdf = await Finish(report);

        var (text, pictures) = Read(pdf);
        // Strings in PDF content streams are written between parentheses, so the texts are
        // searched together with them.
        Assert.Contains("(Jan Novak)", text);
        Assert.Contains("(Check the flue)", text);
        Assert.Contains("(Flue clean)", text);
        Assert.Equal(1, pictures);
        var reports = await Shown<ReportsViewModel>();
        // Selecting the report in the list hands its PDF to another app, and Viewed reads the file
        // path from that last intent.
        await reports.ItemSelectedCommand.ExecuteAsync(reports.Cells.OfType<ReportCellModel>().Single());
        Assert.Equal(pdf, Viewed());

        // a PDF that is gone is written again from the report's rows
        File.Delete(pdf);
        await reports.ItemSelectedCommand.ExecuteAsync(reports.Cells.OfType<ReportCellModel>().Single());
        Assert.Equal(pdf, Viewed());
        // The rewritten file still carries the picture.
        Assert.Equal(1, Read(pdf).Pictures);
    }

    [Fact]
    public async Task ADocumentWithAPictureAddedAndEditedInTheDocumentsOperationShowsItsNewTitleAndGoesIntoTheFinishedReportsPdf()
    {
        using var combox = new ComboxDeviceFixture();
        var report = await NewReport(combox);
        var documents = await AddDocument("Invoice");
        // The document's title is taken from the text entered.
        Assert.Equal("Invoice", Assert.Single(documents.Cells.OfType<DocumentCellModel>()).Title);
        await documents.Cells.OfType<DocumentCellModel>().Single().SelectCommand.ExecuteAsync();
        var edited = await AppHost.WaitForScreen<CommentAndPhotoViewModel>();
        await edited.InitializeTask;
        // Changing the comment of an existing document is what retitles it in the Documents list.
        edited.Comment = "Invoice 7";
        await edited.DoneCommand.ExecuteAsync();
        Assert.Equal("Invoice 7", Assert.Single(documents.Cells.OfType<DocumentCellModel>()).Title);
        await (await AppHost.WaitForScreen<NavigationSectionViewModel>()).FinishCommand.ExecuteAsync();

        // The finished report's PDF must contain the edited title and the document's picture.
        var (text, pictures) = Read(await Finish(report));

        Assert.Contains("(Invoice 7)", text);
        Assert.Equal(1, pictures);
    }

    [Fact]
    public async Task AUserDataExportAfterTheLocalDataWasDeletedHoldsNoneOfTheOldPictures()
    {
        using var combox = new ComboxDeviceFixture();
        await NewReport(combox);
        await AddDocument("Invoice");
        await (await AppHost.WaitForScreen<NavigationSectionViewModel>()).FinishCommand.ExecuteAsync();
        await AppHost.WaitForScreen<ServiceReportViewModel>();
        // Back leaves the report screen before the first export.
        AndroidHost.PressBack();
        // Before the deletion, the export holds the document's picture under photos/.
        Assert.Contains(await ExportedFiles(), f => f.StartsWith("photos/"));

        // Deleting local data asks for confirmation, which is answered with OK; the app then goes
        // through its first start again from the EULA.
        var delete = (await SettingsJobsTests.OpenSettings()).DeleteLocalDataCommand.ExecuteAsync();
        await AppHost.Tap("OK");
        await delete;
        await AppHost.FirstStartFromEula();

        // No entry under photos/ may survive the deletion.
        Assert.DoesNotContain(await ExportedFiles(), f => f.StartsWith("photos/"));
    }

    [Fact]
    public async Task TheManualOpenedFromTheManualsMenuReachesTheViewerAsTheManualsPdfAndAMissingOneClosesItsLoadingDialog()
    {
        using var combox = new ComboxDeviceFixture();
        await AppHost.FirstStart(combox);
        var main = await AppHost.WaitForScreen<MainViewModel>();

        await main.MenuItemClickCommand.ExecuteAsync(main.MenuItems[2]); // Manuals (the menu items are one list for the process: their titles are of the language last chosen)
        var manuals = await Shown<ManualsViewModel>();
        await manuals.ItemSelectedCommand.ExecuteAsync(manuals.Cells.OfType<ManualCellModel>().Single(m => m.Title == "Installation manual"));

        // The viewer's file must hold the same bytes as the installation manual in the test data.
        Assert.Equal(File.ReadAllBytes("Data/installation_manual.pdf"), File.ReadAllBytes(Viewed()));

        var board = manuals.Cells.OfType<ManualCellModel>().Single(m => m.Title == "Board replacement manual");
        // The board replacement manual's file is removed from the product database folder before
        // it is opened.
        File.Delete(Mvx.IoCProvider.Resolve<IFileSystemService>().GetPath(SystemFolderType.ProductDatabaseFiles, board.Path)); // its file gone
        // Opening it throws FileNotFoundException out of the command, and the loading dialog it
        // opened must still be closed.
        await Assert.ThrowsAsync<FileNotFoundException>(() => manuals.ItemSelectedCommand.ExecuteAsync(board));
        Assert.DoesNotContain(AndroidHost.Windows, w => w is ProgressDialog);
    }

    /// <summary>From the program's start: a new boiler's maintenance report, shown.</summary>
    private static async Task<ServiceReportViewModel> NewReport(ComboxDeviceFixture combox)
    {
        // Creating the new boiler ends in an operation's section, and Back leaves it for the
        // report screen.
        await AppHost.FirstStart(combox);
        await AppHost.NewBoiler(1);
        await AppHost.WaitForScreen<NavigationSectionViewModel>();
        AndroidHost.PressBack();
        return await AppHost.WaitForScreen<ServiceReportViewModel>();
    }

    /// <summary>The operation of this name added to the report through its "add operation" dialog: its first section.</summary>
    private static async Task<SectionViewModel> AddOperation(string name)
    {
        await AppHost.OpenOperation(name);
        return await Shown<SectionViewModel>();
    }

    /// <summary>The Documents operation added to the report, a document with this text and a picture added to it.</summary>
    private static async Task<DocumentsViewModel> AddDocument(string text)
    {
        // The cast fails unless the Documents operation's first section is its documents list.
        var documents = (DocumentsViewModel)await AddOperation("Documents");
        await documents.AddDocumentCommand.ExecuteAsync();
        var document = await AppHost.WaitForScreen<CommentAndPhotoViewModel>();
        await document.InitializeTask;
        await Enter(document, text);
        return documents;
    }

    /// <summary>Types the comment, picks the picture from the gallery and taps Done.</summary>
    private static async Task Enter(CommentAndPhotoViewModel comment, string text)
    {
        // Each call writes the picture into a fresh temporary folder, so repeated calls never
        // overwrite an earlier file.
        var file = Path.Combine(Directory.CreateTempSubdirectory("gallery").FullName, "picture.png");
        await File.WriteAllBytesAsync(file, Picture);
        comment.Comment = text;
        // The choose command waits on the gallery request: it is started, the request is answered
        // with the file, and then it is awaited.
        var choose = comment.ChoosePhotoCommand.ExecuteAsync();
        await AppHost.Answer(Intent.ActionGetContent, file);
        await choose;
        await comment.DoneCommand.ExecuteAsync();
    }

    /// <summary>Done, "Finish report", the reports' folder picked, no mail: the PDF written there.</summary>
    private static async Task<string> Finish(ServiceReportViewModel report)
    {
        var folder = Directory.CreateTempSubdirectory("reports").FullName;
        // Done opens a chain of dialogs answered in order: finish the report, OK, the folder
        // picker answered with the new folder, and No to sending it by mail.
        var done = report.DoneCommand.ExecuteAsync(null);
        await AppHost.Tap("Finish report");
        await AppHost.Tap("OK");
        await AppHost.Answer(Intent.ActionOpenDocumentTree, folder);
        await AppHost.Tap("No");
        await done;
        // The fresh folder must hold exactly the one PDF.
        return Assert.Single(Directory.GetFiles(folder));
    }

    /// <summary>The text the PDF's pages show (their content streams) and the number of its pictures of the 3x2 size.</summary>
    private static (string Text, int Pictures) Read(string pdf)
    {
        using var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        // Every page's content streams are taken unfiltered and decoded as Latin1, one character
        // per byte, so the texts appear as they stand in the stream.
        var text = string.Concat(document.Pages.Cast<PdfPage>().SelectMany(p => Enumerable.Range(0, p.Contents.Elements.Count).Select(i => p.Contents.Elements.GetDictionary(i).Stream.UnfilteredValue)).Select(Encoding.Latin1.GetString));
        // Images are found among all of the file's objects, not only those on pages, by /Subtype
        // /Image and /Width 3.
        return (text, document.Internals.GetAllObjects().OfType<PdfDictionary>().Count(d => d.Elements.GetName("/Subtype") == "/Image" && d.Elements.GetInteger("/Width") == 3));
    }

    /// <summary>Settings' user data export to a new file: the files it holds.</summary>
    private static async Task<List<string>> ExportedFiles()
    {
        // The export goes to a new file in a fresh folder, and its entries are then listed from
        // the zip.
        var file = Path.Combine(Directory.CreateTempSubdirectory("servicetool-userdata").FullName, "userData.zip");
        await SettingsJobsTests.ExportUserData(file);
        using var zip = System.IO.Compression.ZipFile.OpenRead(file);
        // Backslashes become slashes, so the photos/ prefix check holds whichever separator the
        // zip used.
        return zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
    }

    /// <summary>The file that the last PDF handed to the viewer (the other app) holds.</summary>
    private static string Viewed() => ((Intent)AndroidHost.OtherAppIntents.Last().Extras.Get(Intent.ExtraIntent)).Data.Path;

    /// <summary>The view model of this type on screen (the top activity's, a fragment's or the section shown), 10 s at most.</summary>
    private static async Task<T> Shown<T>()
    {
        // Up to 100 checks, 100 ms apart, for about 10 s.
        for (var waited = 0; waited < 100; waited++)
        {
            // Takes the first view model of type T among those Screen reports; the property
            // pattern accepts it only when it isn't null.
            if (Screen.ViewModels().OfType<T>().FirstOrDefault() is { } shown)
            {
                return shown;
            }

            await Task.Delay(100);
        }

        throw new TimeoutException($"{typeof(T).Name} was not shown");
    }
}
