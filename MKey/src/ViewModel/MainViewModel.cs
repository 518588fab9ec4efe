/*
 * Gives the views account, game-product and QR-code-login operations by calling task objects and
 * either reshaping or passing on their SimpleTaskResult values. AccountDataList is loaded from the
 * database by GetBindingAccountData and is then kept current by BindingAccountDataChangeMessage
 * notifications registered in the constructor. Messages that arrive before that load are ignored
 * because the list is still null. Each task object is created once per view model and shared by
 * all of its calls. Cleanup must run to drop the message registration.
 */
using GalaSoft.MvvmLight;
using System.Threading.Tasks;
using System.Collections.Generic;
using RendaRa.Tasks;
using RendaRa.Model;
using System;
using MKey.Common;
using GalaSoft.MvvmLight.Messaging;
using RendaRa.Data;
using RendaRa.Data.DBModel;
using MKey.Controls;
using System.Linq;



namespace MKey.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public Action<double, string> OtpChanggingAction;
        #region 异步任务

        private GeneralTask generalTask = new GeneralTask();
        private GameTask gameTask = new GameTask();
        private AccountSafetyTask accountSafetyTask = new AccountSafetyTask();
        private QrCodeTask qrCodeTask = new QrCodeTask();
        #endregion

        /// <summary>
        /// Null until GetBindingAccountData runs. The message handler checks for null and does
        /// nothing until then.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BindingAccountData> AccountDataList
        {
            get;
            set;
        }

        public MainViewModel()
        {
            // Registered with this instance as recipient, so the Unregister(this) call in Cleanup
            // removes it.
            Messenger.Default.Register<BindingAccountDataChangeMessage>(this, (message) =>
                {
                    if (AccountDataList != null)
                    {
                        switch (message.ChangeEnum)
                        {
                            case ChangeEnum.Add:
                                // The guard stops a repeated Add message for the same item from
                                // inserting a duplicate entry. Contains compares by the item's
                                // Equals.
                                if (!AccountDataList.Contains(message.BindingAccountData))
                                {
                                    AccountDataList.Add(message.BindingAccountData);
                                }
                                break;
                            case ChangeEnum.Remove:
                                // Remove messages for items that were never loaded or already
                                // removed change nothing.
                                if (AccountDataList.Contains(message.BindingAccountData))
                                {
                                    AccountDataList.Remove(message.BindingAccountData);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                });
        }

        /// <summary>
        /// 获取游戏产品
        /// </summary>
        public async Task<SimpleTaskResult<List<GameInfoModel>>> GetCsaProducts(BasePage thisPage)
        {
            var taskResult = await gameTask.GetCsaProducts();
            if (taskResult.IsSuccess)
            {
                // Each product becomes a GameInfoModel with Pid, Name and an icon Uri. If any Icon
                // is null or not an absolute URI, the Uri constructor throws and the whole call
                // fails instead of returning a result.
                var gameItemList = taskResult.Result.Products.Select((item) =>
                    {
                        GameInfoModel gameInfoModel = new GameInfoModel()
                        {
                            Pid = item.Pid,
                            Name = item.Name,
                            ImageUri = new Uri(item.Icon)
                        };
                        return gameInfoModel;
                    }).ToList();
                return new SimpleTaskResult<List<GameInfoModel>>()
                {
                    IsSuccess = true,
                    Result = gameItemList
                };
            }
            else
            {
                // On failure the error is shown on the given page first. The returned result still
                // carries the same ErroString, so the caller can tell it failed without showing
                // the message again.
                await taskResult.ShowErro(thisPage);
                return new SimpleTaskResult<List<GameInfoModel>>()
                {
                    IsSuccess = false,
                    ErroString=taskResult.ErroString
                };
            }

        }

        /// <summary>
        /// 获取游戏功能点
        /// </summary>
        public async Task<SimpleTaskResult<List<Feature>>> GetCsaGameFeatures(BasePage thisPage, string pid, string urs)
        {
            // Only the feature list is passed on from a successful result. A failure is handled
            // the same way as in GetCsaProducts: shown on the page, then returned.
            var taskResult = await gameTask.GetCsaGameFeatures(pid, urs);
            if (taskResult.IsSuccess)
            {
                return new SimpleTaskResult<List<Feature>>()
                {
                    IsSuccess = true,
                    Result = taskResult.Result.Features
                };
            }
            else
            {
                await taskResult.ShowErro(thisPage);
                return new SimpleTaskResult<List<Feature>>()
                {
                    IsSuccess = false,
                    ErroString = taskResult.ErroString
                };
            }
        }

        /// <summary>
        /// 带入网页以便进入游戏子项目的活动中心，C点商城等
        /// </summary>
        /// <param name="thisPage"></param>
        /// <param name="pid"></param>
        /// <param name="urs"></param>
        /// <param name="feature_id"></param>
        /// <param name="IsUseEkey">是否用动态码</param>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JCsaWebappUrl>> GetCsaWebappUrl(BasePage thisPage, string pid, string urs = "", string feature_id = "", bool IsUseEkey = true)
        {
            // The flag maps to the service's otp_type: true gives 1 and false gives 2. Unlike the
            // product and feature calls, the task result is returned as is and no error is shown
            // here.
            var otp_type = 2;
            if (IsUseEkey)
            {
                otp_type = 1;
            }
            var taskResult = await gameTask.GetCsaWebappUrl(pid, urs, feature_id, otp_type);
            return taskResult;
        }


        /// <summary>
        ///  扫码登录二维码获取玩家信息
        /// </summary>
        /// <param name="qr_code">二维码序列号</param>
        /// <param name="urs">Urs</param>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JVerifyQrCodeLogin>> VerifyQrCodeLogin(string qr_code, string urs, bool isUseEkey)
        {
            // The one-time code stays empty unless isUseEkey is set. When it is set, the current
            // code comes from Util.GetEKeyNumber at the moment of the call.
            string otp="";
            if (isUseEkey)
            {
                otp = MKey.Common.Util.GetEKeyNumber();
            }
            return await qrCodeTask.VerifyQrCodeLogin(qr_code, urs, otp);
        }

        /// <summary>
        /// 确定扫码登录
        /// </summary>
        /// <param name="qr_code">二维码序列号</param>
        /// <param name="urs">当前玩家Urs</param>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JConfirmQrCodeLogin>> ConfirmQrCodeLogin(string qr_code, string urs)
        {
            // Passes the QR serial and account to the QR task as they are. Nothing here checks
            // that VerifyQrCodeLogin ran first.
            return await qrCodeTask.ConfirmQrCodeLogin(qr_code, urs);
        }

        /// <summary>
        /// 是否处于Urs登录状态
        /// </summary>
        /// <param name="urs"></param>
        /// <returns></returns>
        public async Task<bool> IsUrsLogin(string urs)
        {
            return await gameTask.IsUrsLogin(urs);
        }

        public async Task<SimpleTaskResult> UrsLogin(string urs, string urs_password)
        {
            return await accountSafetyTask.UrsLogin(urs, urs_password);
        }

        public async Task<System.Collections.ObjectModel.ObservableCollection<BindingAccountData>> GetBindingAccountData()
        {
            // Each call replaces the collection instance. Later add and remove messages then apply
            // to the newly loaded list, not to any list returned by an earlier call.
            AccountDataList = await RendaRa.Data.DBHelper<BindingAccountData>.Current.GetDataList();
            return AccountDataList;
        }


        /// <summary>
        /// Because it is async void, callers cannot await the update or catch its exceptions.
        /// </summary>
        private async void GetServiceTime()
        {
            await generalTask.UpdateServiceTime();
        }

        public override void Cleanup()
        {
            // Removes every Messenger registration held by this instance before base cleanup runs.
            Messenger.Default.Unregister(this);
            base.Cleanup();
        }
    }
}
