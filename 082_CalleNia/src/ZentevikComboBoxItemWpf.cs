/*
 * Defines a combo box item that uses its own type as the default style key, so WPF looks up a
 * theme style keyed to this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxItemWpf : ComboBoxItem
    {
        static ZentevikComboBoxItemWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikComboBoxItemWpf), new FrameworkPropertyMetadata(typeof(ZentevikComboBoxItemWpf)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        
    }
}
