using RendaRa.Data;
using RendaRa.Data.DBModel;
using Xunit;

namespace RendaRa.Tests
{
    public class LocalDataTests
    {
        [Fact]
        public void EmptySettingCountsAsAbsent()
        {
            // An empty string is stored but reads back as absent: Exist is false and Load gives
            // null.
            StorageSettingHelper.Save(StorageSettingHelper.Blurred_mobile_num_Key, "");
            Assert.False(StorageSettingHelper.Exist(StorageSettingHelper.Blurred_mobile_num_Key));
            Assert.Null(StorageSettingHelper.Load(StorageSettingHelper.Blurred_mobile_num_Key));

            StorageSettingHelper.Save(StorageSettingHelper.Blurred_mobile_num_Key, "138****0001");
            Assert.Equal("138****0001", StorageSettingHelper.Load(StorageSettingHelper.Blurred_mobile_num_Key));
        }

        [Fact]
        public async Task SavingAnAccountWithItsIdReplacesIt()
        {
            var first = new BindingAccountData { Urs = "a@163.com", Desc = "old" };
            await DBHelper<BindingAccountData>.Current.SaveItem(first);
            var count = (await DBHelper<BindingAccountData>.Current.GetDataList()).Count;

            // A new object with the same Id must overwrite the stored row, not add a second one,
            // as the count check shows.
            await DBHelper<BindingAccountData>.Current.SaveItem(new BindingAccountData { Id = first.Id, Urs = "a@163.com", Desc = "new" });

            var list = await DBHelper<BindingAccountData>.Current.GetDataList();
            Assert.Equal(count, list.Count);
            Assert.Equal("new", list.Single(i => i.Id == first.Id).Desc);
            // The file itself is read too, so the replacement is not only held in memory.
            var stored = await StorageFileHelper.ReadAsync<List<BindingAccountData>>("BindingAccountData.diblu");
            Assert.Equal("new", stored.Single(i => i.Id == first.Id).Desc);

            // A file that can't be read now is not taken for an empty one.
            var path = Path.Combine(Environment.GetEnvironmentVariable("RENDARA_APPDATA"), "LocalState", "MKeyUserSaveData", "BindingAccountData.diblu");
            // FileShare.None holds the file locked, so the helper's read must fail while the lock
            // is held.
            using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                await Assert.ThrowsAnyAsync<IOException>(() => StorageFileHelper.ReadAsync<List<BindingAccountData>>("BindingAccountData.diblu"));
            }
        }

        [Fact]
        public async Task SavingATokenKeepsOtherAccounts()
        {
            await AppDatas.SaveLoginUrsToken("a@163.com", "t1");
            await AppDatas.SaveLoginUrsToken("b@126.com", "t2");
            await AppDatas.SaveLoginUrsToken("a@163.com", "t3");

            var tokens = await AppDatas.GetLoginUrsToken();
            Assert.Equal("t3", tokens["a@163.com"]);
            Assert.Equal("t2", tokens["b@126.com"]);
        }
    }
}
