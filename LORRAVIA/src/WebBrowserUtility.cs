/*
 * Adds an attached string property that navigates a WebBrowser by setting its Source, so the
 * address can be supplied through data binding. Targets that are not a WebBrowser are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA
{
    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached("BindableSource", 
                                            typeof(string),
                                            typeof(WebBrowserUtility),
                                            new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser browser = o as WebBrowser;
            if (browser != null)
            {
                string uri = e.NewValue as string;
                // A null or empty string clears Source. Any other string must be an absolute URI,
                // because this Uri constructor throws UriFormatException on text it cannot parse.
                browser.Source = !String.IsNullOrEmpty(uri) ? new Uri(uri) : null;
            }
        }
    }
}
