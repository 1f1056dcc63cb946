/*
 * Drives a combustion check from a slider: percentage changes are written to a device parameter
 * through the Combox client. The parameter and the slider bounds come from JSON in the section's
 * data. Value clamps each change to 0–100, updates ValueDescription and starts a send. Resuming
 * resets the slider to MinValue and sends it. Pausing writes the end value (0), unregisters
 * recipes and cancels the cancellation source that was current when the pause began. Every send
 * uses the token of the current cancellation source, which OnResume replaces.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Melneto.Honeywell.ServiceTool.Logger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
	public class CombustionCheckViewModel : SectionViewModel, IOnlineOperation, INotifyPropertyChanged
	{
		private const int testModeValue = 255;
		private const int endCombustionCheckValue = 0;
		/// <summary>
		/// Kept in a field because an MvvmCross messenger subscription stays alive only while its
		/// token is referenced.
		/// </summary>
		private readonly MvxSubscriptionToken _loadToken;
		private int _value;
		private string _valueDescription;
		private int _minValue;
		private int _maxValue;
		private string _viewTitle;
		private string _viewSubtitle;
		/// <summary>
		/// Replaced on each resume. It is cancelled by OnPause and StopComboxCommunication, and
		/// sends made after that use the cancelled token until the next resume.
		/// </summary>
		private CancellationTokenSource _cancellationTokenSource;
		private readonly IComboxClient _comboxClient;
		/// <summary>
		/// Stays null when the section has no data; every send then returns without contacting the
		/// device.
		/// </summary>
		private readonly Parameter _parameter;

		public int Value
		{
			get => _value;
			set
			{
				// The equality check runs before clamping. Setting 150 while the value is already
				// 100 therefore gets past it and sends 100 again.
				if (_value == value) return;
				// The clamp is a fixed 0–100 and does not use MinValue or MaxValue.
				if (value < 0)
				{
					value = 0;
				}
				else if (value > 100)
				{
					value = 100;
				}
				SetProperty(ref _value, value);
				ValueDescription = $"{value}%";

                // Fire-and-forget: the setter does not wait for the device write, so rapid slider
                // moves can have several writes in flight.
                SendValue(value);
			}
		}

		public string ValueDescription
		{
			get => _valueDescription;
			set
			{
				if (string.Equals(_valueDescription, value, System.StringComparison.Ordinal))
					return;
				_valueDescription = value;
				RaisePropertyChanged();
			}
		}

		public int MinValue
		{
			get => _minValue;
			set
			{
				if (_minValue == value) return;
				_minValue = value;
				RaisePropertyChanged();
			}
		}

		public int MaxValue
		{
			get => _maxValue;
			set
			{
				if (_maxValue == value) return;
				_maxValue = value;
				RaisePropertyChanged();
			}
		}

		public string ViewTitle
		{
			get => _viewTitle;
			set
			{
				if (string.Equals(_viewTitle, value, System.StringComparison.Ordinal))
					return;
				_viewTitle = value;
				RaisePropertyChanged();
			}
		}

		public string ViewSubtitle
		{
			get => _viewSubtitle;
			set
			{
				if (string.Equals(_viewSubtitle, value, System.StringComparison.Ordinal))
					return;
				_viewSubtitle = value;
				RaisePropertyChanged();
			}
		}

		public bool UnregisterRecipes => false;
        
        public CombustionCheckViewModel(Section section, SectionLog sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
        {
            _comboxClient = MvvmCross.Mvx.IoCProvider.Resolve<IComboxClient>();
            _cancellationTokenSource = new CancellationTokenSource();
            if (!string.IsNullOrEmpty(section.Data))
            {
                // The JSON must match CombuxtionCheckData's property names. Min and Max become the
                // slider bounds.
                var combustionCheckData = JsonConvert.DeserializeObject<CombuxtionCheckData>(section.Data);
                _parameter = DomainStorage.ServiceReports.GetParameter(combustionCheckData.SetCombustionParameterId);
                // Goes through the Value setter, so a non-zero Min is already sent to the device
                // while constructing. A Min of 0 equals the initial _value, so the setter returns
                // early.
                Value = MinValue = combustionCheckData.Min;
                // Needed for the Min = 0 case, where the setter returned before setting the
                // description.
                ValueDescription = $"{Value}%";
                MaxValue = combustionCheckData.Max;
                ViewTitle = GetDatabaseLocalizedText(combustionCheckData.HeaderTitleLocalizedStringKey);
                ViewSubtitle = GetDatabaseLocalizedText(combustionCheckData.HeaderDetailLocalizedStringKey);
            }
            _loadToken = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<NavigationBackMessage<Comment>>(OnMessageReceived);
        }

        protected override async void OnResume()
        {
            // Created before anything else can send, so the resume send uses a live token.
            _cancellationTokenSource = new CancellationTokenSource();
            base.OnResume();
            // Sets the backing field directly, bypassing the setter's early return and its
            // unawaited send. The following line then sends MinValue and awaits it.
            SetProperty(ref _value, MinValue, nameof(Value));
            ValueDescription = $"{MinValue}%";

            await SendValueAsync(MinValue);
        }

        protected override async void OnPause()
        {
            // Captured first because OnResume may replace the field during the awaits below. Only
            // the source belonging to this pause gets cancelled.
            var cancellationTokenSource = _cancellationTokenSource;
            // The end value is written before the cancel, so its own token is still uncancelled.
            await StopCombustionCheck();
            await _comboxClient.UnregisterRecipes();
            base.OnPause();
            cancellationTokenSource.Cancel();
        }

        public void StopComboxCommunication()
        {
            _cancellationTokenSource.Cancel();
        }

        private async Task StopCombustionCheck()
        {
            if (_parameter == null)
                return;

            // Writes 0 directly, without the 0xFF high byte that SendValueAsync adds.
            var result = await _comboxClient.SetValueByRecipe(_parameter.ComRecipe.ToComboxRecipe(), endCombustionCheckValue, _cancellationTokenSource.Token);
            Logger.Logger.Log_Action(this, $"CombustionCheckViewModel: Set value: {endCombustionCheckValue} sent: {result}");
        }

        /// <summary>
        /// Async void wrapper so the property setter can start a send without awaiting it.
        /// </summary>
        private async void SendValue(int value)
        {
            await SendValueAsync(value);
        }

        private async Task SendValueAsync(int value)
        {
            if (_parameter == null)
                return;

            // Puts 0xFF in the high byte and the percentage as two hex digits in the low byte. For
            // example, 50 becomes "FF32", which is 0xFF32 = 65330, and 100 becomes "FF64" = 65380.
            var valueHex = int.Parse("FF" + value.ToString("x2"), System.Globalization.NumberStyles.HexNumber);
            var result = await _comboxClient.SetValueByRecipe(_parameter.ComRecipe.ToComboxRecipe(), valueHex, _cancellationTokenSource.Token);
            Logger.Logger.Log_Action(this, $"CombustionCheckViewModel: Set value: {value} sent: {result}");
        }

        private async void OnMessageReceived(NavigationBackMessage<Comment> obj)
        {
            // Only messages sent back from the comment-and-photo page reload the images of this
            // section's action text cells.
            if (obj.Sender is CommentAndPhotoViewModel commentAndPhotoViewModel)
            {
                foreach (BaseCellModel item in Cells)
                {
                    if (item is ActionTextCellModel actionTextCell)
                    {
                        await actionTextCell.LoadImages();
                    }
                }
            }
        }


        /// <summary>
        /// Shape of the JSON stored in the section's data.
        /// </summary>
        private class CombuxtionCheckData
        {
            public int SetCombustionParameterId
            {
                get;
                set;
            }

            public int Min
            {
                get;
                set;
            }
            public int Max
            {
                get;
                set;
            }
            public string HeaderTitleLocalizedStringKey
            {
                get;
                set;
            }
            public string HeaderDetailLocalizedStringKey
            {
                get;
                set;
            }
        }
    }
}
