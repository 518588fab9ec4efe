/*
 * Binding converter that draws a game name in the theme's accent brush when it equals the name of
 * the game currently selected in AppDatas, and in the normal foreground brush otherwise.
 * ConvertBack returns its input unchanged.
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
    /// 显示选中的游戏名为亮色
    /// </summary>
    public class GameNameToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            GameInfoModel model = AppDatas.SelectedGameInfoModel;
            // The selection is read at conversion time, so the colour follows it only when the
            // binding is evaluated again; a null value throws in ToString.
            if (model != null && value.ToString() == model.Name)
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
