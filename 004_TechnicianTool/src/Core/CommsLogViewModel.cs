/*
 * Holds one communications log entry for binding as four text properties: command id type,
 * timestamp text, message and value. Each setter stores its value and raises a change
 * notification. The parameterless constructor leaves every property null until it is set.
 */
using MvvmCross.Core.ViewModels;


namespace TechnicianTool.Core
{
    public class CommsLogViewModel : MvxViewModel
    {
        private string _commandIdType;
        private string _dateTimeOffSet;
        private string _message;
        private string _value;

        public CommsLogViewModel() { }

        public string CommandIdType
        {
            get => _commandIdType;
            set
            {
                _commandIdType = value;
                RaisePropertyChanged(() => CommandIdType);
            }
        }

        /// <summary>
        /// The timestamp is kept as text; no parsing or conversion happens here.
        /// </summary>
        public string DateTimeOffSet
        {
            get => _dateTimeOffSet;
            set
            {
                _dateTimeOffSet = value;
                RaisePropertyChanged(() => DateTimeOffSet);
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

    }
}
