/*
 * Backs a small dialog that edits one item's quantity. It exchanges values through fields on the
 * shared data service instead of navigation parameters. Initialize reads the label, the value and
 * the row index that the caller left there. Done writes the index, the text value and its integer
 * form back, and raises IsItemQuantityUpdated so the screen underneath can apply the change.
 * Cancel closes without touching the service.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using TalsaTix.SalesForce.Api.Client.Core;
using TalsaTix.SalesForce.Api.Client.Core.Utils;


namespace TechnicianTool.Core
{
    public class InventoryEditQuantityViewModel : MessengerBaseViewModel
    {
        public IMvxMessenger _messenger;
        private int _index;
        private string _itemLabel;
        private string _itemValue;

        private IMvxAsyncCommand _doneCommand;
        private IMvxAsyncCommand _cancelCommand;

        public InventoryEditQuantityViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _messenger = messenger;
        }
        /// <summary>
        /// The caller must fill ItemLabel, ItemValue and ItemQuantityIndex on the data service
        /// before navigating here, because they are read only once, at this point.
        /// </summary>
        public override Task Initialize()
        {
            ItemLabel = Mvx.Resolve<IDataService>().ItemLabel;
            ItemValue = Mvx.Resolve<IDataService>().ItemValue;
            Index = Mvx.Resolve<IDataService>().ItemQuantityIndex;

            return base.Initialize();
        }

        public string CancelLabel
        {
            get { return LanguageResolver.Cancel; }
        }
        public string DoneLabel
        {
            get { return LanguageResolver.Done; }
        }
        /// <summary>
        /// Unlike the cancel and done labels, the title is upper-cased with the invariant culture.
        /// </summary>
        public string EditQuantityLabel
        {
            get { return LanguageResolver.EditQuantity.ToUpperInvariant(); }
        }
        public int Index { get; set; }
        public string ItemLabel
        {
            get { return _itemLabel; }
            set 
            { 
                _itemLabel = value;
                RaisePropertyChanged(() => ItemLabel);
            }
        }
        public string ItemValue
        {
            get { return _itemValue; }
            set 
            { 
                _itemValue = value;
                RaisePropertyChanged(() => ItemValue);
            }
        }

        #region commands

        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxAsyncCommand(DoDone);
                return _doneCommand;
            }
        }
        private async Task DoDone()
        {
            // The result is returned only through these shared fields. No messenger message is
            // sent from here.
            Mvx.Resolve<IDataService>().IsItemQuantityUpdated = true;
            Mvx.Resolve<IDataService>().ItemQuantityIndex = Index; // set the index to update upon return
            Mvx.Resolve<IDataService>().ItemQuantityValueString = ItemValue;
            Mvx.Resolve<IDataService>().ItemQuantity = ItemValue.ToInt();
            await NavigationService.Close(this);
        }
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
                return _cancelCommand;
            }
        }
        /// <summary>
        /// Leaves IsItemQuantityUpdated and the other shared fields as they were, so nothing from
        /// this dialog is written back.
        /// </summary>
        private async Task DoCancel()
        {
            await NavigationService.Close(this);
        }

        #endregion
    }

}
