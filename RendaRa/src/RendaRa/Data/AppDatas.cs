/*
 * Stores the app's selected game, selected binding account, cached game list and per-account login
 * tokens. The three properties turn objects into JSON strings in a settings store under
 * StorageSettingHelper keys: assigning null deletes the key, and reading a key that is absent
 * yields null. Login tokens are kept in a file as one dictionary keyed by the urs string, which
 * SaveLoginUrsToken reads, changes and writes back whole. ClearUserData calls the settings
 * helper's container deletion and then the file helper's folder deletion.
 */
using RendaRa.Data.DBModel;
using RendaRa.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace RendaRa.Data
{
    /// <summary>
    /// Only static members and no fields, so each getter reads storage again and each setter is the
    /// only writer; changing a returned object is not stored until it is assigned back to the
    /// property.
    /// </summary>
    public class AppDatas
    {
        /// <summary>
        /// 关联游戏
        /// </summary>
        public static GameInfoModel SelectedGameInfoModel
        {
            get
            {
                var Temp = StorageSettingHelper.Load(StorageSettingHelper.Selected_GameInfoModel_Key);

                if (Temp != null)
                {
                    // The setter saved a JSON string, so ToString recovers that text for
                    // deserialization.
                    return StorageFileHelper.DataContractJsonDeSerializer<GameInfoModel>(Temp.ToString());
                }
                return null;
            }
            set
            {
                // Null removes the key instead of saving anything, so the getter returns null
                // again afterwards.
                if (value == null)
                {
                    StorageSettingHelper.Delete(StorageSettingHelper.Selected_GameInfoModel_Key);
                    return;
                }

                string Temp = StorageFileHelper.ToJsonData(value);
                StorageSettingHelper.Save(StorageSettingHelper.Selected_GameInfoModel_Key, Temp);
            }
        }

        /// <summary>
        /// 关联账户
        /// </summary>
        public static BindingAccountData SelectedBindingAccountData
        {
            get
            {
                var Temp = StorageSettingHelper.Load(StorageSettingHelper.Selected_BindingAccountData_Key);

                if (Temp != null)
                {
                    return StorageFileHelper.DataContractJsonDeSerializer<BindingAccountData>(Temp.ToString());
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    StorageSettingHelper.Delete(StorageSettingHelper.Selected_BindingAccountData_Key);
                    return;
                }

                string Temp = StorageFileHelper.ToJsonData(value);
                StorageSettingHelper.Save(StorageSettingHelper.Selected_BindingAccountData_Key, Temp);
            }
        }

        /// <summary>
        /// 游戏列表
        /// </summary>
        public static List<GameInfoModel> CacheGameInfoModelList
        {
            get
            {
                var Temp = StorageSettingHelper.Load(StorageSettingHelper.CacheGameInfoModelList_Key);

                if (Temp != null)
                {
                    // A null result means no list was saved; an empty list that was assigned is
                    // serialized and saved rather than deleted.
                    return StorageFileHelper.DataContractJsonDeSerializer<List<GameInfoModel>>(Temp.ToString());
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    StorageSettingHelper.Delete(StorageSettingHelper.CacheGameInfoModelList_Key);
                    return;
                }

                string Temp = StorageFileHelper.ToJsonData(value);
                StorageSettingHelper.Save(StorageSettingHelper.CacheGameInfoModelList_Key, Temp);
            }
        }

        /// <summary>
        /// 密钥是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsEKeyExist()
        {
            // All three keys must be present; if any one is missing the result is false. Only the
            // presence of each key is checked, not its value.
            if (
                StorageSettingHelper.Exist(StorageSettingHelper.AppSn_Key)
                && StorageSettingHelper.Exist(StorageSettingHelper.EkeySeed_Key)
                && StorageSettingHelper.Exist(StorageSettingHelper.EkeySn_Key)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取Ursid和token
        /// </summary>
        public static async Task<Dictionary<string, string>> GetLoginUrsToken()
        {
            // Returns the whole urs-to-token map from the same file that SaveLoginUrsToken writes.
            return await StorageFileHelper.ReadAsync<Dictionary<string, string>>(StorageFileHelper.UrsLoginInfoFile);
        }

        /// <summary>
        /// 保存Urs和token
        /// </summary>
        /// <param name="urs"></param>
        /// <param name="token"></param>
        public static async Task SaveLoginUrsToken(string urs, string token)
        {
            var Temp = await StorageFileHelper.ReadAsync<Dictionary<string, string>>(StorageFileHelper.UrsLoginInfoFile);

            // A missing or malformed token file comes back as null here, so the first save starts
            // from an empty dictionary.
            if (Temp == null)
            {
                Temp = new Dictionary<string, string>();
            }

            // An existing urs has its token replaced rather than added, since Add would throw on a
            // duplicate key; saving ("a","t1") and then ("a","t2") leaves the single entry a→t2.
            if (Temp.Keys.Contains(urs))
            {
                Temp[urs] = token;
            }
            else
            {
                Temp.Add(urs, token);
            }

            // The whole dictionary is written back, so tokens saved for other accounts are kept.
            await StorageFileHelper.WriteAsync(Temp, StorageFileHelper.UrsLoginInfoFile);
        }

        /// <summary>
        /// 清除用户登录信息
        /// </summary>
        /// <returns></returns>
        public static async Task ClearUserData()
        {
            //清理Setting
            StorageSettingHelper.DeleteDataContainer();

            //清理文件
            await StorageFileHelper.DeleteFolder();

        }

    }
}
