/*
 * Wraps service calls for feedback and server-time checks into task results. Feedback needs a
 * stored setting before it posts anything. The three time methods each fetch the server time and
 * work with the shared static HttpApiClient.ServiceTimeOffsetSeconds; they differ mainly in what
 * they return.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;
using RendaRa.Common;
using RendaRa.Data;
using RendaRa.Model;
using Windows.UI.Popups;
using System.Net.NetworkInformation;
using ServiceClient;
using HttpApi;
namespace RendaRa.Tasks
{
    public class GeneralTask:BaseTask
    {
        /// <summary>
        ///意见反馈
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public async Task<SimpleTaskResult> Feedback(string content)
        {
            var appsn = StorageSettingHelper.Load(StorageSettingHelper.AppSn_Key);
            // When the setting is missing, a failed result is returned at once and no network call
            // is made.
            if (appsn == null)
            {
                var tmp = new SimpleTaskResult();
                tmp.IsSuccess = false;
                tmp.ErroString = "请先设置锁！";
                return tmp;
            }
            // The stored value goes in as a string, and the outcome is mapped through the base
            // class's GetSimpleTaskResult.
            var result = await ServiceApi.Instance.PostContentAsync(appsn.ToString(), content);
            return GetSimpleTaskResult(result);
        }

        /// <summary>
        /// 获取服务器时间
        /// </summary>
        /// <returns></returns>
        public async Task<SimpleTaskResult<JServiceTime>> UpdateServiceTime()
        {
            var result = await ServiceApi.Instance.GetServiceTimeAsync();
            var simpleResult = GetSimpleTaskResult(result);
            if (simpleResult.IsSuccess)
            {     
                long currentTime = RendaRaUtil.CurrentLocalTimestamp();
                // ServiceTimeOffsetSeconds holds the server-minus-local clock offset in seconds,
                // e.g. server 1000, local 940 gives 60. The cast to int drops any high bits when
                // the difference overflows.
                HttpApiClient.ServiceTimeOffsetSeconds = (int)(result.JsonModel.Server_time - currentTime);
            }
            // The JsonModel is passed along even when the call failed, and then the offset is left
            // unchanged.
            return new SimpleTaskResult<JServiceTime>(simpleResult, result.JsonModel);
        }


        /// <summary>
        /// 是否需要更新服务器时间
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsNeedUpdateServiceTime()
        {
            var result = await ServiceApi.Instance.GetServiceTimeAsync();
            var simpleResult = GetSimpleTaskResult(result);
            if (simpleResult.IsSuccess)
            {
                long currentTime = RendaRaUtil.CurrentLocalTimestamp();
                // The new offset is compared with the stored one. For example, stored 60, server
                // 1005 and local 940 give 65, which differs, so 65 is stored and true is returned.
                // Equal values return false with no write.
                if (HttpApiClient.ServiceTimeOffsetSeconds == (int)(result.JsonModel.Server_time - currentTime))
                {
                    return false;
                }
                HttpApiClient.ServiceTimeOffsetSeconds = (int)(result.JsonModel.Server_time - currentTime);
                return true;
            }
            else
            {
                // A failed fetch reports false, the same as "no update needed", and leaves the
                // offset as it was.
                return false;
            }
        }

        /// <summary>
        /// Follows the same logic as IsNeedUpdateServiceTime but returns Erro on failure, so
        /// callers can tell a failed fetch apart from an unchanged offset.
        /// </summary>
        public async Task<UpdateServiceTimeResultEmun> CheckUpdateServiceTime()
        {
            var result = await ServiceApi.Instance.GetServiceTimeAsync();
            var simpleResult = GetSimpleTaskResult(result);
            if (simpleResult.IsSuccess)
            {
                long currentTime = RendaRaUtil.CurrentLocalTimestamp();
                if (HttpApiClient.ServiceTimeOffsetSeconds == (int)(result.JsonModel.Server_time - currentTime))
                {
                    return UpdateServiceTimeResultEmun.NoNeedUpdate;
                }
                HttpApiClient.ServiceTimeOffsetSeconds = (int)(result.JsonModel.Server_time - currentTime);
                return UpdateServiceTimeResultEmun.NeedUpdate;
            }
            else
            {
                return UpdateServiceTimeResultEmun.Erro;
            }

        }
    }
}
