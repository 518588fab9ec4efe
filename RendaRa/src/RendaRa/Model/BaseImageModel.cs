/*
 * Model whose ImageSource is filled lazily from a local cache or from the web, with bindings told
 * when the bitmap arrives. A read of ImageSource returns the bitmap held in a weak reference while
 * it is alive. Otherwise, when ImageUri is set, the read schedules work through DispatcherHelper
 * and returns null at once. That work first asks StorageFileHelper for a cached image under
 * ImageName, and on a miss downloads ImageUri and saves the bytes to that cache. Either way the
 * bitmap goes into the weak reference and PropertyChanged("ImageSource") is raised, so a bound
 * reader can read the property again and get it.
 */
using RendaRa.Common;
using RendaRa.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace RendaRa.Model
{
    public class BaseImageModel : INotifyPropertyChanged
    {
        private Uri imageUri;
        public Uri ImageUri
        {
            get
            {
                return imageUri;
            }
            set
            {
                if (imageUri == value)
                    return;

                imageUri = value;
                // Clearing the weak reference makes the next ImageSource read load the new URI
                // instead of returning the old bitmap.
                wr = null;
            }
        }

        public String ImageName
        {
            get
            {
                // Cache name built from the path only: /img/a.png gives _img_a.png, and host and
                // query play no part. Throws if ImageUri is null.
                return imageUri.AbsolutePath.Replace("/", "_");
            }
        }

        /// <summary>
        /// Weak so the bitmap can be collected; once it is, the next ImageSource read loads it
        /// again from the cache or the network.
        /// </summary>
        private WeakReference wr;
        public ImageSource ImageSource
        {
            get
            {
                if (wr != null && wr.IsAlive)
                {
                    return (ImageSource)wr.Target;
                }
                else if (imageUri != null)
                {
                    // Each read made while the reference is empty or dead schedules its own load;
                    // the caller gets null now and the bitmap later through PropertyChanged.
                    DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                    {
                        BitmapImage bt = await StorageFileHelper.LoadImageCache(ImageName);
                        if (bt == null)
                        {
                            Uri geturi = this.imageUri;
                            List<byte> result = new List<byte>();
                            try
                            {
                                using (WebResponse wbRes = await WebRequest.Create(geturi).GetResponseAsync())
                                {
                                    using (Stream stream = wbRes.GetResponseStream())
                                    {
                                        // Reads chunks of up to 4000 bytes; only the first rec
                                        // bytes of each chunk are appended, so a short final read
                                        // adds no stale bytes.
                                        byte[] data = new byte[4000];
                                        int rec = 0;
                                        while ((rec = await stream.ReadAsync(data, 0, 4000)) > 0)
                                            result.AddRange(data.Take(rec));
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A failed fetch leaves the image unset; the next read tries again.
                                return;
                            }
                            // Rewinding is needed so SetSource reads the image from its first byte
                            // rather than from the end just written.
                            MemoryStream imgStream = new MemoryStream(result.Count);
                            imgStream.Write(result.ToArray(), 0, result.Count);
                            imgStream.Seek(0, SeekOrigin.Begin);

                            // The raw downloaded bytes are stored under ImageName, which lets a
                            // later LoadImageCache call skip the download.
                            await StorageFileHelper.SaveImageCache(result.ToArray(), ImageName);

                            BitmapImage newbt = new BitmapImage();
                            newbt.SetSource(imgStream.AsRandomAccessStream());

                            // Reuses the weak reference when one exists, else creates it; either
                            // way ImageSource returns this bitmap while it stays alive.
                            if (this.wr == null)
                                this.wr = new WeakReference(newbt);
                            else
                                this.wr.Target = newbt;
                            OnPropertyChanged("ImageSource");
                        }
                        else
                        {
                            if (this.wr == null)
                                this.wr = new WeakReference(bt);
                            else
                                this.wr.Target = bt;
                            OnPropertyChanged("ImageSource");
                        }
                    });
                }
                return null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
