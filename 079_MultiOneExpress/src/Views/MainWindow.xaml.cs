/*
 * Main window code-behind: it takes its title from assembly info, shuts down the view model when
 * closing and opens the third-party components list as a modal child.
 */
using System.Windows;
using System.Windows.Controls;
using Utility;
using MultiOneExpress.ViewModels;

namespace MultiOneExpress.Views
{
    public partial class MainWindow
    {
        internal MainWindowViewModel MainViewModel { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            Title = AssemblyInfo.GetApplicationTitle();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
        {
            // Unsubscribe so shutdown runs once; the null check skips it when no view model was
            // assigned.
            Closing -= OnClosing;
            MainViewModel?.Shutdown();
        }

        private void BtnThirdPartyComponentsClick(object sender, RoutedEventArgs e)
        {
            new ThirdPartyComponentsView { Owner = this }.ShowDialog();
        }
    }
}
