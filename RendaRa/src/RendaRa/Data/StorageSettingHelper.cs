/*
 * Stores app settings as key-value pairs in a named sub-container of the app's local settings,
 * using the key names declared at the top. GetDataContainer opens and caches that container on
 * first use, and every read, write and delete goes through it. DeleteDataContainer removes the
 * whole container and clears both cached references, so the next call creates it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;

namespace RendaRa.Data
{
    public class StorageSettingHelper
    {
        public static readonly string AppSn_Key = "AppSn";
        public static readonly string EkeySn_Key = "EkeySn";
        public static readonly string EkeySeed_Key = "EkeySeed";
        public static readonly string UrsDeviceId_Key = "UrsDeviceId";
        public static readonly string UrsEAS_Key = "UrsEAS";
        public static readonly string Blurred_mobile_num_Key = "Blurred_mobile_num";
        public static readonly string Selected_GameInfoModel_Key = "Selected_GameInfoModel";
        public static readonly string Selected_BindingAccountData_Key = "Selected_BindingAccountData";
        public static readonly string CacheGameInfoModelList_Key = "CacheGameInfoModelList";

        private static ApplicationDataContainer localSettings = null;
        private static ApplicationDataContainer dataContainer = null;
        public static ApplicationDataContainer GetDataContainer()
        {
            if (localSettings == null)
            {
                localSettings = ApplicationData.Current.LocalSettings;
            }
    
            if (dataContainer == null)
            {
                // The Always disposition creates the container when it is absent and opens it
                // otherwise, so the first call after a delete yields an empty container.
                dataContainer = localSettings.CreateContainer("RendaRa", ApplicationDataCreateDisposition.Always);
            }
            return dataContainer;
        }

        public static void DeleteDataContainer()
        {
            ApplicationData.Current.LocalSettings.DeleteContainer("RendaRa");
            localSettings = null;
            dataContainer = null;
        }

        public static bool Exist(string key)
        {
            // A key counts as present only if it exists and its value's ToString text is not
            // empty, so a saved empty string reads as missing.
            return GetDataContainer().Values.Keys.Contains(key) == true && GetDataContainer().Values[key].ToString() != "";
        }

        public static object Load(string key)
        {
            // Returns null both for a missing key and for one whose value's text is empty; callers
            // cast the returned object themselves.
            if (Exist(key) == true)
            {
                return GetDataContainer().Values[key];
            }
            else
            {
                return null;
            }
        }

        public static void Save(string key, object obj)
        {
            // Overwrites any value already stored under the key.
            GetDataContainer().Values[key] = obj;
        }

        public static void Delete(string key)
        {
            GetDataContainer().Values.Remove(key); //先判断再移除，不会报错的
        }
    }
}
