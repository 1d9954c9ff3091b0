/*
 * Combo box that uses its own type as the default style key, so WPF resolves a theme style keyed
 * to this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxWpf : ComboBox
    {
        static ZentevikComboBoxWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikComboBoxWpf), new FrameworkPropertyMetadata(typeof(ZentevikComboBoxWpf)));
        }
    }
}
