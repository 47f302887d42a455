/*
 * Base view model that runs a FluentValidation validator and publishes the result. Views bind to
 * the error list and the validity flag, which change together on every ValidateModel call.
 */
using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
    public class ValidationViewModel : MessengerBaseViewModel
    {
        #region Properties

        IList<ValidationFailure> _validationErrors;
        public IList<ValidationFailure> ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                _validationErrors = value;
                RaisePropertyChanged(() => ValidationErrors);
            }
        }
        /// <summary>
        /// Starts true, so a model counts as valid until the first ValidateModel call.
        /// ValidationErrors stays null until then.
        /// </summary>
        bool _isModelValid = true;

        public bool IsModelValid
        {
            get { return _isModelValid; }
            set
            {
                _isModelValid = value;
                RaisePropertyChanged(() => IsModelValid);
            }
        }

        #endregion Properties

        #region Constructor

        public ValidationViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }

        #endregion Constructor


        #region Methods

        /// <summary>
        /// Replaces the error list with the new result's errors and then sets the flag, raising one
        /// change notice for each. The method is virtual, so subclasses can change how this is
        /// done.
        /// </summary>
        public virtual void ValidateModel<T>(AbstractValidator<T> validator, T model)
        {
            var results = validator.Validate(model);            
            ValidationErrors = results.Errors;
            IsModelValid = results.IsValid;   
        }

        #endregion Methods
    }
}
