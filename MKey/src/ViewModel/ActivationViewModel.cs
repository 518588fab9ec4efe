/*
 * Holds the phone number and SMS code that a view binds to, and requests an SMS code through an
 * ActivationTask created with the view model. SendSmsCode shows a message dialog for an empty
 * number or a failed request and returns whether the request succeeded.
 */
using GalaSoft.MvvmLight;
using RendaRa.Model;
using RendaRa.Tasks;
using System.Threading.Tasks;
using Windows.UI.Popups;

namespace MKey.ViewModel
{
    class ActivationViewModel : ViewModelBase
    {
        private ActivationTask activationTask;

        private string _phoneNumber = string.Empty;
        private string _smsCode = string.Empty;

        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when the
                // binding writes back the same text.
                if (_phoneNumber == value)
                    return;
                _phoneNumber = value;
                RaisePropertyChanged("PhoneNumber");
            }
        }

        public string SmsCode
        {
            get
            {
                return _smsCode;
            }
            set
            {
                if (_smsCode == value)
                    return;
                _smsCode = value;
                RaisePropertyChanged("SmsCode");
            }
        }

        public ActivationViewModel()
        {
            activationTask = new ActivationTask();
        }

        /// <summary>
        /// Uses the phone argument, not PhoneNumber, so callers pass the bound value themselves.
        /// </summary>
        public async Task<bool> SendSmsCode(string phone)
        {
            if (phone == "")
            {
                await new MessageDialog("请输入手机号码").ShowAsync();
                return false;
            }

            // On failure, the result's ErroString supplies the dialog text; on success no dialog
            // is shown.
            SimpleTaskResult result = await activationTask.SendSmsCode(phone);

            if (!result.IsSuccess)
                await new MessageDialog(result.ErroString).ShowAsync();

            return result.IsSuccess;
        }
    }
}
