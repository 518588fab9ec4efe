using System;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using RendaRa.Data;
using App.Configuration;

namespace RendaRa.Model
{
    /// <summary>
    /// Both the service's JBaseModel and the local ErroString can hold an error, and ShowErro
    /// prefers JBaseModel whenever it is set.
    /// </summary>
    public class BaseTaskResult
    {
        public static Action<Windows.UI.Xaml.Controls.Page> ClearDataErroResponse;

        public async Task ShowErro(Page page, bool onlyShowImportantErro = false)
        {
            // With no JBaseModel there is no code to check, so only ErroString can be shown, and
            // the optional flag suppresses even that.
            if (JBaseModel == null)
            {
                if (!onlyShowImportantErro)
                {
                    await new MessageDialog(ErroString).ShowAsync();
                }
            }
            else
            {
                // Code 65537 takes this branch even when onlyShowImportantErro is true, so it is
                // the one error that is always shown to the user.
                if (JBaseModel.Code_Json == 65537)
                {
                    // User data is cleared before the dialog is awaited, so it is already gone
                    // while the message is on screen and before the page is notified.
                    await AppDatas.ClearUserData();
                    await new MessageDialog(JBaseModel.Info).ShowAsync();
                    // The handler is static and may be unassigned; when it is null the data is
                    // still cleared and the dialog still shown, but no page gets notified.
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
        /// Copies the outcome of an untyped call and attaches a typed value; IsCommonErro is not
        /// carried over and stays false.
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
        /// Only the error details are copied; IsResultCode and Code keep their defaults, since the
        /// untyped Code is an int and cannot be assigned to T.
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
}

namespace Preferences
{
    internal class PreferenceStore
    {
        private string firstKey;

        private string secondKey;

        private string thirdKey;

        private bool isEnabled;

        public bool GetIsEnabled()
        {
            return isEnabled;
        }

        public void SetIsEnabled(bool value)
        {
            isEnabled = value;
        }

        public string GetFirstKey()
        {
            return firstKey;
        }

        public void SetFirstKey(string value)
        {
            firstKey = value;
        }

        public string GetSecondKey()
        {
            return secondKey;
        }

        public void SetSecondKey(string value)
        {
            secondKey = value;
        }

        public string GetThirdKey()
        {
            return thirdKey;
        }

        public void SetThirdKey(string value)
        {
            thirdKey = value;
        }
    }
}

namespace Navigation
{
    internal class NavigationState
    {
        private bool isVisible;

        private bool isActive;

        private string title;

        private AppSettings target;

        public bool GetIsActive()
        {
            return isActive;
        }

        public void SetIsActive(bool value)
        {
            isActive = value;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public void SetIsVisible(bool value)
        {
            isVisible = value;
        }

        public string GetTitle()
        {
            return title;
        }

        public void SetTitle(string value)
        {
            title = value;
        }

        public AppSettings GetTarget()
        {
            return target;
        }

        public void SetTarget(AppSettings value)
        {
            target = value;
        }
    }
}
