// Stand-in for MvvmCross 5's navigation requests and presentation hints (MvvmCross.Core.ViewModels).
using System;
using System.Collections.Generic;

namespace MvvmCross.Core.ViewModels
{
    /// <summary>
    /// What a view presenter is asked to show: the view model type, the values for its Init
    /// (ParameterValues) and the values for the presenter (PresentationValues, null when the
    /// navigation gave none).
    /// </summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle.SafeGetData();
            PresentationValues = presentationBundle.SafeGetData();
        }

        public Type ViewModelType { get; set; }

        public IDictionary<string, string> ParameterValues { get; set; }

        public IDictionary<string, string> PresentationValues { get; set; }
    }

    /// <summary>
    /// A request that carries the view model the navigation service has already built.
    /// </summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance)
            : this(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public class MvxPresentationHint
    {
        public MvxPresentationHint()
        {
        }

        public MvxPresentationHint(IDictionary<string, string> body)
        {
            Body = body;
        }

        public IDictionary<string, string> Body { get; } = new Dictionary<string, string>();
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }
}
