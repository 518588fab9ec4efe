/*
 * Stores app data as files in one subfolder of the app's local folder: plain text, objects
 * serialized as JSON, and cached images. GetSaveFileFolder fills a static folder reference on
 * first use. The text and JSON methods share that reference, and DeleteFolder clears it. The image
 * methods open the same folder themselves each time. WriteAsync turns an object into a JSON string
 * with ToJsonData and writes it through WriteFileAsync; ReadAsync reads the text back through
 * ReadFileAsync and parses it with DataContractJsonDeSerializer.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;
using System.Text;
using System.Runtime.Serialization.Json;


namespace RendaRa.Data
{
    public class StorageFileHelper
    {
        private static IStorageFolder _storageFolderHelper = null;//非常重要的變數 因為執行Data內WriteAsync與ReadAsync時會一直重複取用這個Folder 影響效能

        public static readonly string UrsLoginInfoFile = "UrsLoginInfo.txt";
        public static readonly string DebugLogInfoFile = "DebugInfo.txt";




        private static async Task<IStorageFolder> GetSaveFileFolder()
        {
            if (_storageFolderHelper == null)
            {
                // OpenIfExists makes the first call create the folder and later calls open the
                // existing one, so this never fails because the folder is already there.
                _storageFolderHelper = await ApplicationData.Current.LocalFolder.CreateFolderAsync("MKeyUserSaveData", CreationCollisionOption.OpenIfExists);
            }
            return _storageFolderHelper;
        }


        public static async Task DeleteFolder()
        {
            var sampleFolder = await GetSaveFileFolder();
            await sampleFolder.DeleteAsync(StorageDeleteOption.PermanentDelete);
            // Clearing the cached reference makes the next GetSaveFileFolder call create the
            // folder again; otherwise later reads and writes would use a reference to the deleted
            // folder.
            _storageFolderHelper = null;
        }

        #region 圖片檔案寫入開+本地緩存功能

        public static async Task<BitmapImage> LoadImageCache(string imageFileName)
        {

            try
            {
                StorageFolder saveFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("MKeyUserSaveData", CreationCollisionOption.OpenIfExists);
                // For a missing file GetFileAsync throws rather than returning null, so the catch
                // below returns null; any decode failure also yields null.
                var file = await saveFolder.GetFileAsync(imageFileName);
                if (file == null)
                {
                    return null;
                }

                var fileStream = await file.OpenAsync(FileAccessMode.Read);
                var decoder = await BitmapDecoder.CreateAsync(fileStream);

                var stream = new InMemoryRandomAccessStream();
                // Transcoding copies the decoded image into the in-memory stream, and FlushAsync
                // writes it out. The bitmap then reads from memory, so the file stream can be
                // disposed before SetSource.
                var encoder = await BitmapEncoder.CreateForTranscodingAsync(stream, decoder);

                await encoder.FlushAsync();
                fileStream.Dispose();
                // Rewinds so SetSource reads the copy from its start.
                stream.Seek(0);
                var bitmap = new BitmapImage();
                bitmap.SetSource(stream);
                return bitmap;
            }
            catch
            {
                return null;
            }

        }

        public static async Task SaveImageCache(byte[] _imageBytes, string imageFileName)
        {
            StorageFolder saveFolder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("MKeyUserSaveData", CreationCollisionOption.OpenIfExists);
            StorageFile fileImage = null;
            // ReplaceExisting overwrites any earlier image saved under the same name.
            fileImage = await saveFolder.CreateFileAsync(imageFileName, CreationCollisionOption.ReplaceExisting);
            await FileIO.WriteBytesAsync(fileImage, _imageBytes);
        }
        #endregion

        #region 文字檔案寫入功能
        public static async Task<String> ReadFileAsync(string fileName)
        {
            try
            {
                var sampleFolder = await GetSaveFileFolder();
                var file = await sampleFolder.GetFileAsync(fileName);
                if (file != null)
                {
                    var stream = await file.OpenReadAsync();
                    // The read buffer is sized to the file's length, so the whole file is read
                    // into it in one go.
                    using (StreamReader reader = new StreamReader(stream.AsStreamForRead((int)stream.Size)))
                    {
                        return reader.ReadToEnd();
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file makes GetFileAsync throw, so it ends up here and returns an empty
                // string. Any other read failure propagates, so it is not taken for an empty file.
                return "";
            }
        }
        public static async Task WriteFileAsync(string fileName, string content)
        {
            var testFolder = await GetSaveFileFolder();
            // OpenIfExists reuses an existing file, and WriteTextAsync replaces its whole content,
            // so earlier text does not remain after the write.
            var file = await testFolder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists);
            await FileIO.WriteTextAsync(file, content);
        }

      
        #endregion
        #region  DataContractJsonSerializer 序列化反序列化

        /// <summary>
        /// Deserializing from JSON.
        /// http://msdn.microsoft.com/en-us/library/system.runtime.serialization.json.datacontractjsonserializer.aspx
        /// </summary>
        public static T DataContractJsonDeSerializer<T>(string jsonString)
        {
            try
            {
                var ser = new DataContractJsonSerializer(typeof(T));
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));

                // An empty or malformed string makes ReadObject throw, and the catch below then
                // returns default(T), which is null for reference types or 0 for an int.
                var newsList = (T)ser.ReadObject(stream);
                stream.Dispose();
                return newsList;
            }
            catch (Exception)
            {
                return default(T);
            }
        }
        /// <summary>
        /// convert to json string 
        /// </summary>
        public static string ToJsonData(object item)
        {

            // The serializer is built from the runtime type of item, not the declared parameter
            // type, so a null item throws here.
            var ds = new DataContractJsonSerializer(item.GetType());
            var strReturn = string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                ds.WriteObject(stream, item);
                // WriteObject leaves the position at the end of the stream; without rewinding,
                // ReadToEnd would return an empty string.
                stream.Position = 0;
                // The reader's default UTF-8 decoding matches the UTF-8 that the serializer
                // writes.
                using (StreamReader reader = new StreamReader(stream))
                {
                    strReturn = reader.ReadToEnd();
                }
            }
            return strReturn;
        }
        public static async Task WriteAsync<T>(T data,string filename)
        {
            // The JSON string is written as text, so ReadAsync with the same type and file name
            // restores the object.
            var jsonstring = StorageFileHelper.ToJsonData(data);
            await StorageFileHelper.WriteFileAsync(filename, jsonstring);
        }

        public static async Task<T>ReadAsync<T>(string filename)
        {
            // ReadFileAsync never throws for a missing file, and deserialization returns
            // default(T) on failure, so a missing or malformed file yields default(T); other read
            // failures throw.
            var jsonstring = await StorageFileHelper.ReadFileAsync(filename);
            T returndata = default(T);
            try
            {

                // DataContractJsonDeSerializer already returns default(T) for bad input, so this
                // catch only guards against anything that still escapes it.
                returndata = StorageFileHelper.DataContractJsonDeSerializer<T>(jsonstring);

            }
            catch
            {

            }

            return returndata;
        }
        #endregion

    }
}
