/*
 * Builds the lamp selection control from its markup and sets its data context to a
 * LampDataViewModel wrapping the given table.
 */
using System.Data;
using System.Windows.Controls;
using System.Windows.Input;

namespace FeatureLampSelection
{
    /// <summary>
    /// Interaction logic for LampSelectionView.xaml
    /// </summary>
    public partial class LampSelectionView : UserControl
    {
        public object NetworkLayout { get; }

        public LampSelectionView(DataTable dt)
        {
            InitializeComponent();
            // Set after InitializeComponent, so this value replaces any data context the loaded
            // markup assigns.
            this.DataContext = new LampDataViewModel(dt);
        }

        #region Mouse Events

        private void Edge_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Edge_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        #endregion

    }
}
