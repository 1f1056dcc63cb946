/*
 * Shows the boiler brands that have at least one boiler type and sends the user's choice back to
 * the caller. InitFromBundle fills ItemsSource from domain storage. SelectCommand forwards a
 * tapped item to SelectedItem, which publishes the choice as a NavigationBackMessage and then
 * closes this view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

public class BoilerBrandNameListViewModel : DomainViewModelBase
{
    private List<BoilerBrandNameModel> _itemsSource;
    public List<BoilerBrandNameModel> ItemsSource { get => _itemsSource; set { if (Equals(_itemsSource, value)) return; _itemsSource = value; RaisePropertyChanged(() => ItemsSource); } }

    private readonly IMvxMessenger _messenger;

    public BoilerBrandNameListViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger)
        : base(domainStorage)
    {
        _messenger = messenger;
    }

    public async Task SelectedItem(BoilerBrandNameModel item)
    {
        // The message is published before Close, so subscribers get the selection while this view
        // model is still open.
        var navBackMsg = new NavigationBackMessage<BoilerBrandNameModel>(this, item);
        _messenger.Publish(navBackMsg);

        await _navigationService.Close(this);
    }

    protected override void InitFromBundle(IMvxBundle parameters)
    {
        // Brands with no boiler types are skipped. For example, brands A (two types) and B (none)
        // give a list with only A.
        ItemsSource = new List<BoilerBrandNameModel>();
        foreach (var brand in DomainStorage.Boilers.GetBrands().Where(x => x.BoilerTypes.Any()))
        {
            ItemsSource.Add(new BoilerBrandNameModel(brand.Id, brand.Name));
        }
        base.InitFromBundle(parameters);
    }

    private IMvxAsyncCommand<BoilerBrandNameModel> _selectCommand;
    /// <summary>
    /// The command is built on first access and reused after that.
    /// </summary>
    public IMvxAsyncCommand<BoilerBrandNameModel> SelectCommand => _selectCommand ?? (_selectCommand = new MvxAsyncCommand<BoilerBrandNameModel>(async (item) => await SelectedItem(item)));
}
