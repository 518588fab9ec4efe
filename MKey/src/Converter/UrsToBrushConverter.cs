/*
 * Binding converter that draws a Urs value in the accent brush when it equals the Urs of the bound
 * account selected in AppDatas, and in the foreground brush otherwise; ConvertBack passes the
 * value through.
 */
using GalaSoft.MvvmLight.Ioc;
using RendaRa.Model;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using RendaRa.Data;

namespace MKey.Converter
{
    /// <summary>
    /// 显示默认通行证为亮蓝色
    /// </summary>
    public class UrsToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            RendaRa.Data.DBModel.BindingAccountData model = AppDatas.SelectedBindingAccountData;
            // With no selected account every item gets the foreground brush; a null value throws
            // in ToString before the comparison.
            if (model != null && value.ToString() == model.Urs)
            {
                return Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;
            }
            return Application.Current.Resources["PhoneForegroundBrush"] as SolidColorBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
