/*
 * Result objects that carry the outcome of asynchronous operations together with their error
 * details. BaseTaskResult holds either a local error text or a server reply model, and ShowErro
 * turns that state into a MessageDialog, using the reply's Info when a model is present and
 * ErroString otherwise. The subclasses add a success flag with an optional typed result, or a
 * code. Their converting constructors copy the error state from a non-generic result into a
 * generic one. The URS classes store their values in private fields reached only through get and
 * set methods.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using RendaRa.Data;

namespace RendaRa.Model
{
    public class BaseTaskResult
    {
        /// <summary>
        /// Static, so one handler is shared by every result; when null, the invalid-serial branch
        /// only clears user data and shows the message.
        /// </summary>
        public static Action<Windows.UI.Xaml.Controls.Page> ClearDataErroResponse;

        /// <summary>
        /// A null JBaseModel means a local failure, so ErroString is shown; otherwise the server's
        /// Info is shown. Passing true hides every message except the invalid-serial one.
        /// </summary>
        public async Task ShowErro(Page page, bool onlyShowImportantErro = false)
        {
            if (JBaseModel == null)
            {
                if (!onlyShowImportantErro)
                {
                    await new MessageDialog(ErroString).ShowAsync();
                }
            }
            else
            {
                // InvalidAppSn takes this branch even when onlyShowImportantErro is true, so it is
                // the one error that is always shown to the user.
                if (JBaseModel.Code_Json == (int)JQueryAppState.Code.InvalidAppSn)
                {
                    // User data is cleared before the dialog is awaited, and the page callback
                    // runs only after the dialog's ShowAsync task completes.
                    await AppDatas.ClearUserData();
                    await new MessageDialog(JBaseModel.Info).ShowAsync();
                    if (ClearDataErroResponse != null)
                    {
                        ClearDataErroResponse(page);
                    }
                }
                else if (!onlyShowImportantErro)
                {
                    await new MessageDialog(JBaseModel.Info).ShowAsync();
                }
            }
        }

        #region 类型变量

        public bool IsCommonErro { get; set; }

        public string ErroString { get; set; }

        /// <summary>
        /// When set, it takes precedence over ErroString in ShowErro.
        /// </summary>
        public JBaseModel JBaseModel { get; set; }
        #endregion
    }

    public class SimpleTaskResult : BaseTaskResult
    {
        public bool IsSuccess { get; set; }
    }

    public class SimpleTaskResult<T> : BaseTaskResult
    {
        public bool IsSuccess { get; set; }

        public T Result { get; set; }

        public SimpleTaskResult()
        {

        }

        /// <summary>
        /// Only IsSuccess, ErroString and JBaseModel are taken over, and the new result is
        /// attached; IsCommonErro keeps its default of false.
        /// </summary>
        public SimpleTaskResult(SimpleTaskResult simpleTaskResult, T result)
        {
            IsSuccess = simpleTaskResult.IsSuccess;
            ErroString = simpleTaskResult.ErroString;
            Result = result;
            JBaseModel = simpleTaskResult.JBaseModel;
        }
    }

    public class MultipleTaskResult<T> : BaseTaskResult
    {
        public bool IsResultCode { get; set; }

        public T Code { get; set; }

        public MultipleTaskResult()
        {

        }

        /// <summary>
        /// Only the error state is copied; Code stays default(T), and IsResultCode and IsCommonErro
        /// stay false.
        /// </summary>
        public MultipleTaskResult(MultipleTaskResult multipleTaskResult)
        {
            JBaseModel = multipleTaskResult.JBaseModel;
            ErroString = multipleTaskResult.ErroString;
        }
    }

    public class MultipleTaskResult : BaseTaskResult
    {
        public int Code { get; set; }
    }

    public class TimeModel
    {
        public long Timestamp { get; set; }

        public bool IsServiceTime { get; set; }
    }

    /// <summary>
    /// The URS device registration: its id and key, or the error text.
    /// </summary>
    internal class UrsDeviceResult
    {
        /// <summary>
        /// No check ties isSuccess to the id, key or error text, so the setters alone decide which
        /// fields are filled.
        /// </summary>
        private string ursDeviceId;

        private string ursKey;

        private string erroString;

        private bool isSuccess;

        public bool GetIsSuccess()
        {
            return isSuccess;
        }

        public void SetIsSuccess(bool value)
        {
            isSuccess = value;
        }

        public string GetUrsDeviceId()
        {
            return ursDeviceId;
        }

        public void SetUrsDeviceId(string value)
        {
            ursDeviceId = value;
        }

        public string GetUrsKey()
        {
            return ursKey;
        }

        public void SetUrsKey(string value)
        {
            ursKey = value;
        }

        public string GetErroString()
        {
            return erroString;
        }

        public void SetErroString(string value)
        {
            erroString = value;
        }
    }

    /// <summary>
    /// The URS login: its token, or the error text and whether the device was refused.
    /// </summary>
    internal class UrsLoginResult
    {
        /// <summary>
        /// Kept apart from isSuccess, so a failed login can mark a refused device separately from
        /// its error text.
        /// </summary>
        private bool isDeviceInvalid;

        private bool isSuccess;

        private string erroString;

        private string token;

        public bool GetIsSuccess()
        {
            return isSuccess;
        }

        public void SetIsSuccess(bool value)
        {
            isSuccess = value;
        }

        public bool GetIsDeviceInvalid()
        {
            return isDeviceInvalid;
        }

        public void SetIsDeviceInvalid(bool value)
        {
            isDeviceInvalid = value;
        }

        public string GetErroString()
        {
            return erroString;
        }

        public void SetErroString(string value)
        {
            erroString = value;
        }

        public string GetToken()
        {
            return token;
        }

        public void SetToken(string value)
        {
            token = value;
        }
    }
}
