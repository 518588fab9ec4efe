/*
 * Runs a camera page that scans QR codes and turns a valid one into a login string passed to the
 * next page. Suspending and resuming the app, and the page setup, close and reopen the camera
 * through hooks stored on App. OpenCamera starts the preview and then, twice a second, focuses,
 * captures a JPEG frame and decodes it until a valid code is read, the page is left, or the back
 * key is pressed. CloseCamera clears the shared capture field first, so a running scan loop sees
 * the mismatch and stops on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MKey.Controls;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Media;
using Windows.Media.Capture;
using Windows.Devices.Enumeration;
using Windows.Media.Devices;
using Windows.Media.MediaProperties;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using ZXing;
using Windows.UI.Xaml.Navigation;
using RendaRa.Common;
using Coding4Fun.Toolkit.Controls;
using Windows.UI.Xaml.Controls;
using Windows.UI;

namespace MKey.View
{
    public sealed partial class Qr_Login_Page : MKey.Controls.BasePage
    {
        
        #region Easy Link

        public DeviceInformation deviceInfo { get; set; }
        public static string Qr = "";
        private MediaCapture _mediaCapture;
        /// <summary>
        /// Last decoded barcode; a non-null value ends the scan loop, and it is reset to null when
        /// the code's text yields no login string.
        /// </summary>
        private Result _result;
        /// <summary>
        /// Set only by OnBackPressed; the scan loop polls it and does the navigation back itself.
        /// </summary>
        private bool Back;
        /// <summary>
        /// True from OpenCamera until CloseCamera; the scan loop and the final navigation both
        /// require it.
        /// </summary>
        private bool inThisPage;

        public Qr_Login_Page()
        {
            this.InitializeComponent();
            if (BU.PhoneSettings.IsHightResolution)
            {
                // On high-resolution phones the preview's rotation pivot is moved to (300, 300).
                CaptureElementRotateTransform.CenterX = CaptureElementRotateTransform.CenterY = 300;
            }
        }

        protected override async void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // The hooks are cleared before the camera closes, so a later resume cannot reopen a
            // camera for a page that is no longer shown.
            App.SuspendingAction = null;
            App.ResumingAction = null;
            CloseCamera();
        }

        /// <summary>
        /// Builds capture settings for the camera on the given panel, and returns null only when no
        /// video capture device is found. With two or more devices it takes the first whose
        /// enclosure panel matches; with a single device it uses that device only when it reports
        /// no enclosure location. Otherwise VideoDeviceId is left unset.
        /// </summary>
        private async Task<MediaCaptureInitializationSettings> InitializeSettings(Windows.Devices.Enumeration.Panel panel)
        {

            var deviceInfos = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);

            var mediaSettings = new MediaCaptureInitializationSettings();

            if (deviceInfos != null && deviceInfos.Count != 0)
            {
                if (deviceInfos.Count >= 2)
                {
                    // The match is kept in the deviceInfo property, so a single-device call reuses
                    // whatever an earlier call stored there.
                    deviceInfo = deviceInfos.FirstOrDefault(d => d.EnclosureLocation != null && d.EnclosureLocation.Panel == panel);
                }
                if (deviceInfo != null)
                {
                    mediaSettings.VideoDeviceId = deviceInfo.Id;
                }
                else if (deviceInfos.Count == 1 && deviceInfos[0].EnclosureLocation == null)
                {
                    mediaSettings.VideoDeviceId = deviceInfos[0].Id;
                }
            }
            else
            {
                return null;
            }

            return mediaSettings;
        }
        /// <summary>
        /// Selects the first photo stream format, and then the first preview stream format, whose
        /// width and height exactly equal iSize. It reports which of the two were set. For 640x480,
        /// a 1280x720 entry is skipped, the first 640x480 entry is applied, and that loop stops.
        /// </summary>
        private async Task<SetCaptureResolutionResult> SetCaptureResolution(Size iSize)
        {
            var result = new SetCaptureResolutionResult();

            // CaptureProps
            var captureProps = _mediaCapture.VideoDeviceController.GetAvailableMediaStreamProperties(MediaStreamType.Photo);

            if (captureProps.Count >= 1)
            {
                for (var iCapturePropsIndex = 0; iCapturePropsIndex < captureProps.Count; iCapturePropsIndex++)
                {
                    // Image and video encoding properties are handled alike; entries of any other
                    // kind are skipped.
                    if (captureProps[iCapturePropsIndex] is ImageEncodingProperties)
                    {
                        var iProp = (ImageEncodingProperties)captureProps[iCapturePropsIndex];
                        if (iProp.Width == iSize.Width && iProp.Height == iSize.Height)
                        {
                            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.Photo, captureProps[iCapturePropsIndex]);
                            result.CaptureSet = true;
                            result.CaptureProps = iProp;
                            break;
                        }
                    }
                    else if (captureProps[iCapturePropsIndex] is VideoEncodingProperties)
                    {
                        var iProp = (VideoEncodingProperties)captureProps[iCapturePropsIndex];
                        if (iProp.Width == iSize.Width && iProp.Height == iSize.Height)
                        {
                            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.Photo, captureProps[iCapturePropsIndex]);
                            result.CaptureSet = true;
                            result.CaptureProps = iProp;
                            break;
                        }
                    }
                }
            }

            // PreviewProps
            var previewProps = _mediaCapture.VideoDeviceController.GetAvailableMediaStreamProperties(MediaStreamType.VideoPreview);

            if (previewProps.Count >= 1)
            {
                for (var iPreviewPropsIndex = 0; iPreviewPropsIndex < previewProps.Count; iPreviewPropsIndex++)
                {
                    if (previewProps[iPreviewPropsIndex] is ImageEncodingProperties)
                    {
                        var iProp = (ImageEncodingProperties)previewProps[iPreviewPropsIndex];
                        if (iProp.Width == iSize.Width && iProp.Height == iSize.Height)
                        {
                            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.VideoPreview, previewProps[iPreviewPropsIndex]);
                            result.PreviewSet = true;
                            result.PreviewProps = iProp;
                            break;
                        }
                    }
                    else if (previewProps[iPreviewPropsIndex] is VideoEncodingProperties)
                    {
                        var iProp = (VideoEncodingProperties)previewProps[iPreviewPropsIndex];
                        if (iProp.Width == iSize.Width && iProp.Height == iSize.Height)
                        {
                            await _mediaCapture.VideoDeviceController.SetMediaStreamPropertiesAsync(MediaStreamType.VideoPreview, previewProps[iPreviewPropsIndex]);
                            result.PreviewSet = true;
                            result.PreviewProps = iProp;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        protected override async void SetupUIUsingApi()
        {
            // Suspending closes the camera and resuming opens a new one, so the device is released
            // while the app is in the background.
            App.SuspendingAction = CloseCamera;
            App.ResumingAction = OpenCamera;
            OpenCamera();
        }

        /// <summary>
        /// Each call creates a new MediaCapture, replacing the field, and routes the hardware back
        /// key to OnBackPressed while it scans. A call whose capture is no longer the field's
        /// stops.
        /// </summary>
        public async void OpenCamera()
        {
            _mediaCapture = new MediaCapture();
            var mediaCapture = _mediaCapture;

            inThisPage = true;

            string ExceptionString = "";

            App.BackPressedAction = OnBackPressed;

            try
            {
                // Devices are checked here, before InitializeSettings runs, because
                // InitializeSettings returns null for an empty list and the settings below are
                // assigned without a null check.
                var deviceInfos = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);
                if (deviceInfos.Count < 1)
                {
                    App.BackPressedAction = null;
                    // The back key is released before the dialog, because no scan will run to
                    // handle it.
                    await new MessageDialog("您的设备不支持扫描功能").ShowAsync();
                    return;
                }

                var mediaSettings =await InitializeSettings(Windows.Devices.Enumeration.Panel.Back);

                mediaSettings.PhotoCaptureSource = PhotoCaptureSource.Photo;
                // An empty audio device id keeps the capture video only.
                mediaSettings.AudioDeviceId = string.Empty;
                mediaSettings.MediaCategory = MediaCategory.Other;

                await _mediaCapture.InitializeAsync(mediaSettings);

                var focusSettings = new FocusSettings
                {
                    AutoFocusRange = AutoFocusRange.FullRange,
                    Mode = FocusMode.Auto,
                    WaitForFocus = true,
                    DisableDriverFallback = false
                };

                if (_mediaCapture.VideoDeviceController.FocusControl.Supported)
                {
                    _mediaCapture.VideoDeviceController.FocusControl.Configure(focusSettings);
                }


                // Requests 640x480 for both photo and preview where the camera offers it exactly;
                // otherwise the current formats stay.
                var result = await SetCaptureResolution(new Size(640, 480));


                if (_mediaCapture.VideoDeviceController.FlashControl.Supported)
                {
                    _mediaCapture.VideoDeviceController.FlashControl.Enabled = false;
                }

                VideoCapture.Source = _mediaCapture;


                await _mediaCapture.StartPreviewAsync();

                BarcodeReader barcodeReader = new BarcodeReader { AutoRotate = true };
                barcodeReader.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE };
                barcodeReader.Options.TryHarder = true;

                // A short pause after the preview starts, checked for Back once before the spinner
                // is hidden and scanning begins.
                await Task.Delay(500);
                if (Back)
                {
                    Frame.GoBack();
                    return;
                }

                PB.Visibility = Visibility.Collapsed;
                // mediaCapture is this call's own capture. When CloseCamera or a newer OpenCamera
                // replaces the field, the comparison fails and this loop ends.
                while (_result == null && inThisPage == true && _mediaCapture == mediaCapture)
                {
                    if (_mediaCapture.VideoDeviceController.FocusControl.Supported)
                    {
                        await _mediaCapture.VideoDeviceController.FocusControl.FocusAsync();
                    }
                    await Task.Delay(500);

                    // Back is checked after every await because the back key only sets a flag
                    // through OnBackPressed; navigation happens here so it never runs while a
                    // capture call is in flight.
                    if (Back)
                    {
                        Frame.GoBack();
                        return;
                    }
                    // Left or suspended meanwhile: this capture is closed, and a resumed page
                    // scans with its own.
                    if (_mediaCapture != mediaCapture)
                        return;

                    using (var previewFrame = new InMemoryRandomAccessStream())
                    {
                        await _mediaCapture.CapturePhotoToStreamAsync(ImageEncodingProperties.CreateJpeg(), previewFrame);
                        previewFrame.Seek(0);
                        // A 1x1 bitmap is loaded first only to learn the JPEG's pixel size. A
                        // bitmap of that size is then created and the rewound stream loaded again,
                        // so the decoder reads the full frame.
                        var bitmap = new WriteableBitmap(1, 1);
                        bitmap.SetSource(previewFrame);
                        bitmap = new WriteableBitmap(bitmap.PixelWidth, bitmap.PixelHeight);
                        previewFrame.Seek(0);
                        bitmap.SetSource(previewFrame);
                        // Decode returns null when no QR code is found in the frame, and the loop
                        // keeps running.
                        _result = barcodeReader.Decode(bitmap);
                        if (_result != null)
                        {
                            var login_string = GetLoginString(_result.Text);
                            // A code whose text gives no login string is shown to the user and
                            // discarded, so scanning goes on.
                            if (login_string == "")
                            {
                                await new MessageDialog("二维码非法：" + _result.Text).ShowAsync();
                                _result = null;
                            }

                        }
                    }


                    if (Back)
                    {
                        Frame.GoBack();
                        return;
                    }
                }
                // inThisPage is checked again so that no navigation starts after CloseCamera has
                // run.
                if (_result != null && inThisPage)
                {
                    string login_string = GetLoginString(_result.Text);
                    var dic = new Dictionary<string, object>();
                    // The next page receives the login string under the key "Qr".
                    dic.Add("Qr", login_string);
                    Navigate(typeof(Select_Login_Page), dic);
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory gets its own message; other exceptions get a general one.
                ExceptionString = "照相机拍摄失败，请关闭程序重新打开";
            }
            catch (Exception ex)
            {
                // A capture closed by leaving or suspending the page is no error.
                if (_mediaCapture == mediaCapture)
                    ExceptionString = "无法使用照相机，请稍后重试";
            }
            if (ExceptionString != "")
            {
                // Scanning has stopped: the back key leaves the page again.
                App.BackPressedAction = null;
                await new MessageDialog(ExceptionString).ShowAsync();
            }
        }

        private void OnBackPressed()
        {
            // Only a flag is set here; the scan loop sees it after its next await and calls
            // Frame.GoBack.
            Back = true;
        }


        /// <summary>
        /// Stops and disposes the current capture and returns the back key to normal handling.
        /// Calling it with no capture open only resets the flags.
        /// </summary>
        public async void CloseCamera()
        {
            inThisPage = false;

            App.BackPressedAction = null;

            var mediaCapture = _mediaCapture;
            // Clearing the field before the first await lets a running OpenCamera loop see the
            // mismatch and exit instead of capturing from a capture being shut down.
            _mediaCapture = null;
            if (mediaCapture != null)
            {
                try
                {
                    await mediaCapture.StopPreviewAsync();
                }
                catch (Exception)
                {
                    // The preview never started when there was no camera or it failed to open.
                }

                mediaCapture.Dispose();
            }
        }


        /// <summary>
        /// Turns scanned text into a login string, or returns "" when the text is not accepted.
        /// Text containing "http" must carry both u and p query values, which are placed into a
        /// fixed JSON template with p as "p" and u as "i". Other text is passed through unchanged
        /// if it contains the characters s, p, i, { and }.
        /// </summary>
        public string GetLoginString(string qr)
        {
            var login_string = "";
            // The check looks for "http" anywhere in the text, not only at its start.
            if (qr.Contains("http"))
            {
                var dic = qr.GetQueryString();
                if (dic.Keys.Contains("u") && dic.Keys.Contains("p"))
                {
                    // The values are concatenated in without escaping, so a quote in either value
                    // would end up inside the JSON unescaped.
                    login_string = "{\"s\":\"urs\",\"a\":\"login\",\"l\":{\"p\":\"" + dic["p"] + "\",\"i\":\"" + dic["u"] + "\"}}";
                }
            }
            else if (qr.Contains("s") && qr.Contains("p") && qr.Contains("i") && qr.Contains("{") && qr.Contains("}"))
            {
                login_string = qr;
            }
            return login_string;
        }

        /// <summary>
        /// Result of SetCaptureResolution: whether each stream got a matching format, and which
        /// format was applied.
        /// </summary>
        private struct SetCaptureResolutionResult
        {
            public bool CaptureSet;
            public IMediaEncodingProperties CaptureProps;
            public bool PreviewSet;
            public IMediaEncodingProperties PreviewProps;
        }


        /// <summary>
        /// Shows a help prompt with three numbered usage tips, black text on white, and no cancel
        /// button.
        /// </summary>
        private void AppBarButton_Click(object sender, RoutedEventArgs e)
        {
            MessagePrompt dialog = new MessagePrompt();
            dialog.Title = "使用帮助：";
            dialog.IsCancelVisible = false;
            dialog.VerticalAlignment = VerticalAlignment.Center;
            dialog.Background = new SolidColorBrush(Windows.UI.Colors.White);
            dialog.Foreground = new SolidColorBrush(Windows.UI.Colors.Black);
            StackPanel sp = new StackPanel();
            sp.Children.Add(new TextBlock() { Text = "1.扫描时请正对二维码", FontSize = 18 });
            sp.Children.Add(new TextBlock() { Text = "2.30秒后再使用下一个帐号", FontSize = 18 });
            sp.Children.Add(new TextBlock() { Text = "3.无法使用时，请用动态密码登录", FontSize = 18 });
            dialog.Body = sp;
            dialog.Show();
        }
        #endregion

    }
}
