/*
 * Code-behind for the error dialog; it only loads its XAML, while App sets its owner and data
 * context and closes it.
 */
using System.CodeDom.Compiler;
using CalleNia;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Utility;

namespace MultiOneExpress.Views
{
    /// <summary>
    /// ErrorDialogView.xaml
    /// </summary>
    public partial class ErrorDialogView
    {
        public ErrorDialogView()
        {
            InitializeComponent();
        }
    }
}
