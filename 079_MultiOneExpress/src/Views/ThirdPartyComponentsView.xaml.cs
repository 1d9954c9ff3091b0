/*
 * Code-behind for a modal dialog listing third-party components; its OK button closes it, and
 * MainWindow opens it with itself as owner.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Utility;

namespace MultiOneExpress.Views
{
    /// <summary>
    /// ThirdPartyComponentsView.xaml
    /// </summary>
    public partial class ThirdPartyComponentsView
    {
        public ThirdPartyComponentsView()
        {
            InitializeComponent();
        }

        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
