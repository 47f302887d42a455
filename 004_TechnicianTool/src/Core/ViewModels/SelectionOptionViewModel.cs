/*
 * Holds one bindable option row: a title, a detail line, the kind of item it stands for, a
 * disclosure flag and an index.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core.ViewModels
{
    public class SelectionOptionViewModel : BaseViewModel
    {
        private string _optionTitle;
        private string _optionDetail;
        /// <summary>
        /// Defaults to Organisation, the enum's first member, until set.
        /// </summary>
        private OptionType _option;
        private bool _showDisclosure;
        private int _index;

        /// <summary>
        /// The three kinds of item an option row can stand for.
        /// </summary>
        public enum OptionType
        {
            Organisation, Site, Asset
        }

        public string OptionTitle
        {
            get
            {
                return _optionTitle;
            }

            set
            {
                _optionTitle = value;
                RaisePropertyChanged(() => OptionTitle);
            }
        }

        public string OptionDetail
        {
            get
            {
                return _optionDetail;
            }

            set
            {

                _optionDetail = value;
                RaisePropertyChanged(() => OptionDetail);
            }
        }

        public OptionType Option
        {
            get
            {
                return _option;
            }

            set
            {
                _option = value;
                RaisePropertyChanged(() => Option);
            }
        }

        public bool ShowDisclosure
        {
            get
            {
                return _showDisclosure;
            }

            set
            {
                _showDisclosure = value;
                RaisePropertyChanged(() => ShowDisclosure);
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }

            // Index is stored with no change notification, unlike the other properties, so a bound
            // view sees a new value only when it reads again.
            set
            {
                _index = value;
            }
        }
    }
}
