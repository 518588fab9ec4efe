/*
 * Binding converter that turns the on/off state of the dynamic verification code into the label of
 * the action that flips it, the switch-off text when on and the switch-on text when off.
 */
using GalaSoft.MvvmLight.Ioc;
using RendaRa.Model;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Windows.UI;
using RendaRa.Data;

namespace MKey.Converter
{
    public class IsUseEkeyToDescConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // A null or non-bool value makes this unboxing cast throw.
            bool isUseEkey = (bool)value;
            if (isUseEkey == true)
            {
                return "关闭动态验证码";
            }
            else
            {
                return "开启动态验证码";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
