/*
 * Binds, unbinds and lists accounts through AccountSafetyTask, keeps the local BindingAccountData
 * store in step with what the server returns, and sends Messenger tokens so listening views
 * reload. Binding wraps BindingUrs and then picks where to navigate. On success it goes back, or
 * forward to PivotPage when there is no originating page. When the server asks for an ekey serial,
 * OTP or SMS code, it opens Activation_Binding_SMS_Page with the entered values. GetMyInfo
 * rebuilds the whole cached account list from the server's reply, reusing stored rows so their Id
 * and Desc survive.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RendaRa.Data;
using RendaRa.Data.DBModel;
using RendaRa.Model;
using RendaRa.Tasks;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MKey.Common;
using MKey.Controls;
using System.Collections.Generic;
using System;

namespace MKey.ViewModel
{
    class BindingViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and shared by every server call in this view model.
        /// </summary>
        AccountSafetyTask accountSafetyTask;
        public BindingViewModel()
        {
            accountSafetyTask = new AccountSafetyTask();
        }
        /// <summary>
        /// Returns false, without navigating or showing an error, when BindingUrs gives null;
        /// otherwise returns the server's success flag. bindingAcount is passed through, but
        /// BindingUrs replaces it with the stored row before using it.
        /// </summary>
        public async Task<bool> Binding(BasePage thisPage, BasePage fromPage, string urs, string password, bool isUserEkey, string desc, BindingAccountData bindingAcount = null,
            string bound_ekey_sn = "", string bound_ekey_otp = "", string sms_auth_code = "")
        {

            var task = await BindingUrs(urs, password, isUserEkey, desc, bound_ekey_sn, bound_ekey_otp, sms_auth_code, bindingAcount);
            if (task == null)
                return false;
            // Holds the entered values for the verification page; it is only used on the branch
            // that needs extra verification.
            Dictionary<string, object> data = new Dictionary<string, object>()
            {
                {"Urs", urs },
                {"Password", password },
                {"IsUserEkey", isUserEkey},
                {"Desc", desc },              
            };
            if (task.IsSuccess)
            {
                // Tells listeners to reload the bound-account data before this page is left.
                Messenger.Default.Send(new object(), TokenHelper.BindingAccountData_Loading_Token);
                if (fromPage != null)
                {
                    // When binding from the SMS page, RemoveEntryPage(1) runs before GoBack so the
                    // back navigation accounts for that extra page.
                    if (thisPage is Activation_Binding_SMS_Page)
                    {
                        thisPage.RemoveEntryPage(1);
                    }
                    thisPage.Frame.GoBack();
                }
                else
                {
                    thisPage.Navigate(typeof(PivotPage), null);
                }
            }
            else
            {
                if (task.Result != null)
                {
                    // Any one of these three flags means the server wants more verification rather
                    // than a plain failure.
                    if (task.Result.IsNeed_bound_ekey_otp || task.Result.IsNeed_bound_ekey_sn || task.Result.IsNeed_sms_auth_code)
                    {
                        if (task.Result.Blurred_urs_mobile_num != null)
                        {
                            data.Add("Blurred_urs_mobile_num", task.Result.Blurred_urs_mobile_num);
                        }
                        data.Add("IsNeed_bound_ekey_otp", task.Result.IsNeed_bound_ekey_otp);
                        data.Add("IsNeed_bound_ekey_sn", task.Result.IsNeed_bound_ekey_sn);
                        data.Add("IsNeed_sms_auth_code", task.Result.IsNeed_sms_auth_code);
                        if (fromPage != null)
                        {
                            // Passes the originating page on, so a later successful bind from the
                            // SMS page takes the GoBack path instead of opening PivotPage.
                            data.Add("From_Page", fromPage);
                        }                        
                        thisPage.Navigate(typeof(Activation_Binding_SMS_Page), data);
                    }
                    else
                    {
                        await task.ShowErro(thisPage);
                    }
                }
                else
                {
                    await task.ShowErro(thisPage);
                }
                
            }
            return task.IsSuccess;
        }

        public async Task<SimpleTaskResult<JBind>> BindingUrs(string urs, string password, bool isUseEkey, string desc = "", string bound_ekey_sn = "", string bound_ekey_otp = "", string sms_auth_code = "", BindingAccountData bindingAcount = null)
        {
            // Type code 1 means ekey and 2 means not; this device's ekey number is sent with every
            // bind.
            var task = await accountSafetyTask.Bind(urs, isUseEkey ? 1 : 2, Util.GetEKeyNumber(),
              password, bound_ekey_sn, bound_ekey_otp, sms_auth_code);

            if (task.IsSuccess)
            {
                // Matches Urs case-insensitively, so "User" and "user" share one row. An existing
                // row keeps its Desc; desc is used only for a new row.
                bindingAcount = await DBHelper<BindingAccountData>.Current.GetItem(item => item.Urs.ToLower() == urs.ToLower());
                if (bindingAcount == null)
                {
                    bindingAcount = new BindingAccountData();
                    bindingAcount.Desc = desc;
                }
                bindingAcount.Urs = urs;
                bindingAcount.IsUseEkey = isUseEkey;
                await DBHelper<BindingAccountData>.Current.SaveItem(bindingAcount);
            }
            return task;
        }

        public async Task<bool> UnBindingUrs(BasePage thisPage, BasePage fromPage, string urs, BindingAccountData bindingAccount, string urs_password = "")
        {
            // The ekey number is sent only when a password is given; an empty password sends an
            // empty string instead.
            var result = await accountSafetyTask.UnBind(urs, urs_password, urs_password != "" ? Util.GetEKeyNumber().ToString() : "");
            if (result.IsSuccess)
            {
                // The local row is looked up, case-insensitively, and deleted only after the
                // server confirms the unbind.
                bindingAccount = await DBHelper<BindingAccountData>.Current.GetItem(item => item.Urs.ToLower() == urs.ToLower());
                await DBHelper<BindingAccountData>.Current.DeleteItem(bindingAccount);
                Messenger.Default.Send(new object(), TokenHelper.BindingAccountData_ListView_Token);

            }
            else
            {
                await result.ShowErro(thisPage);
            }
            return result.IsSuccess;
        }

        public async Task<bool> GetMyInfo(BasePage thisPage)
        {
            var task = await accountSafetyTask.GetMyInfo();
            if (task.IsSuccess)
            {
                if (task.Result != null && task.Result.UserInfos != null)
                {
                    // A fresh collection replaces DataList, so stored accounts the server no
                    // longer returns are left out of the list that SaveAll writes.
                    ObservableCollection<BindingAccountData> dataList = new ObservableCollection<BindingAccountData>();
                    foreach (var user in task.Result.UserInfos)
                    {
                        BindingAccountData bindingAccount = await DBHelper<BindingAccountData>.Current.GetItem(item => item.Urs.ToLower() == user.Urs.ToLower());
                        if (bindingAccount == null)
                        {
                            bindingAccount = new BindingAccountData()
                            {
                                Id = Guid.NewGuid().ToString(),
                                IsUseEkey = user.Type == 1,
                                Desc = "",
                                Urs_Short = user.Display_name,
                                Urs = user.Urs
                            };
                        }
                        else
                        {
                            // Existing rows keep their Id and Desc; only the server-owned fields
                            // are refreshed.
                            bindingAccount.IsUseEkey = user.Type == 1;
                            bindingAccount.Urs_Short = user.Display_name;
                        }
                        dataList.Add(bindingAccount);
                    }
                    DBHelper<BindingAccountData>.Current.DataList = dataList;
                   await DBHelper<BindingAccountData>.Current.SaveAll();                                        
                }
                Messenger.Default.Send(new object(), TokenHelper.BindingAccountData_ListView_Token);
            }
            else
            {
                // The list token is sent on failure as well, so the list view refreshes whether or
                // not the call succeeded.
                Messenger.Default.Send(new object(), TokenHelper.BindingAccountData_ListView_Token);
                await task.ShowErro(thisPage, true);
            }

            return task.IsSuccess;
        }

        /// <summary>
        /// Asks the server to send the SMS code that a bind needs when IsNeed_sms_auth_code comes
        /// back set.
        /// </summary>
        public async Task<SimpleTaskResult> SendSmsAuthCodeForBind(string urs, string urs_password)
        {
            return await accountSafetyTask.SendSmsAuthCodeForBind(urs, urs_password);
        }
    }
}
