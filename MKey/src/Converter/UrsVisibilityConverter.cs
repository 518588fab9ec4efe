/*
 * Binding converter that collapses an element when the bound value's text is empty and shows it
 * otherwise; ConvertBack passes the value through.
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
    public class UrsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Only an exactly empty string collapses, so whitespace-only text stays visible, and a
            // null value throws in ToString.
            if (value.ToString() == "")
            {
                return Visibility.Collapsed as Visibility?;
            }
            return Visibility.Visible as Visibility?;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
