/*
 * Binding converter that turns a bool into a brush, green when true and black when false, making a
 * new brush on each call; ConvertBack passes the value through unchanged.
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
    /// <summary>
    /// 动态码开启显示绿色，关闭显示黑色
    /// </summary>
    public class IsUseEkeyToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // The value must be a bool: the unboxing cast throws for null or any other type.
            bool isUseEkey = (bool)value;
            if (isUseEkey == true)
            {
                //动态验证码已经开启，显示绿色
                return new SolidColorBrush(Colors.Green);
            }
            else
            {
                //动态验证码已经关闭，显示黑色
                return new SolidColorBrush(Colors.Black);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
