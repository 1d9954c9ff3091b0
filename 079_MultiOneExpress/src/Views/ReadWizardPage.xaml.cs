namespace MultiOneExpress.Views
{
    /// <summary>
    /// ReadWizardPage.xaml
    /// </summary>
    public partial class ReadWizardPage
    {
        public ReadWizardPage()
        {
            InitializeComponent();
        }
    }
}
