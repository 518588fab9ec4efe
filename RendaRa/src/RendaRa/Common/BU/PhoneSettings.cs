/*
 * Exposes device, display and network facts as read-only static properties. The device-description
 * properties read the shared DeviceInfo.deviceInfo instance, and UniqueID delegates to
 * DeviceInfo.GetDeviceID. The display properties query Window.Current and
 * DisplayInformation.GetForCurrentView, so they must be read on a UI thread that has a current
 * window.
 */
using Windows.Graphics.Display;
using Windows.Networking.Connectivity;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace RendaRa.Common.BU
{
    public static class PhoneSettings
    {
        public static bool IsLightThemeEnabled
        {
            get { return Application.Current.RequestedTheme == ApplicationTheme.Light; }
        }

        public static string DeviceName
        {
            get
            {
                // Returns the same value as SystemProductName below.
                return DeviceInfo.deviceInfo.SystemProductName;
            }
        }
        public static string SystemName
        {
            get
            {
                return DeviceInfo.deviceInfo.OperatingSystem;
            }
        }

        public static string SystemVersion_inc
        {
            get
            {
                return DeviceInfo.deviceInfo.SystemFirmwareVersion;
            }
        }

        public static string SystemVersion
        {
            get
            {
                return "";
            }
        }

        public static string SystemManufacturer
        {
            get
            {
                return DeviceInfo.deviceInfo.SystemManufacturer;
            }
        }

        public static string BaseBandVersion
        {
            get
            {
                return DeviceInfo.deviceInfo.SystemHardwareVersion;
            }
        }

        public static string SystemProductName
        {
            get
            {
                return DeviceInfo.deviceInfo.SystemProductName;
            }
        }

        public static string OperatingSystem
        {
            get
            {
                return DeviceInfo.deviceInfo.OperatingSystem;
            }
        }

        public static Windows.Foundation.Size Resolution
        {
            get
            {
                // Window bounds are in view pixels, and multiplying by the
                // raw-pixels-per-view-pixel factor gives physical pixels. For example, 400 x 640
                // bounds at a factor of 1.8 become 720 x 1152.
                var scaleFactor    = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
                return new Windows.Foundation.Size(Window.Current.Bounds.Width * scaleFactor,
                    Window.Current.Bounds.Height * scaleFactor);
            }
        }

        public static bool IsHightResolution
        {
            get
            {
                // The threshold is applied to unscaled view-pixel width, so a 480-wide window
                // gives false and a 490-wide window gives true, whatever the physical pixel count.
                if (Window.Current.Bounds.Width >= 490)
                    return true;
                else
                    return false;
            }
        }
        

        public static Windows.Foundation.Size Resolution_Code
        {
            get
            {               
                // see http://msdn.microsoft.com/en-us/library/system.windows.media.medium.xresolution%28v=vs.110%29.aspx
                var appBounds       = Window.Current.Bounds;

                // Unlike Resolution, no scale factor is applied here, so the size is in view
                // pixels.
                return new Windows.Foundation.Size(appBounds.Width , appBounds.Height);;
            }
        }

        // see http://msdn.microsoft.com/en-us/library/windows/apps/hh465324.aspx
        public static string ResolutionScale
        {
            get
            {
                // Returns the enum member's name as text rather than its numeric value.
                return DisplayInformation.GetForCurrentView().ResolutionScale.ToString();
            }
        }

        // see http://msdn.microsoft.com/en-us/library/windows/apps/hh465324.aspx
        public static float LogicalDpi
        {
            get
            {
                return DisplayInformation.GetForCurrentView().LogicalDpi;
            }
        }

        public static string UniqueID
        {
            get
            {
                return DeviceInfo.GetDeviceID();
            }
        }

        public static bool IsNetworkAvailable
        {
            get
            {
                // Makes the same test as DeviceInfo.IsNetworkConnect but has no exception
                // handling, so a failing query propagates to the caller.
                ConnectionProfile connection = NetworkInformation.GetInternetConnectionProfile();
                if (connection == null)
                    return false;
                else
                    return true;
            }
        }       
    }
}
