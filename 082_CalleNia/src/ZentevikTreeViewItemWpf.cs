/*
 * A TreeViewItem whose only change is its default style key, so WPF applies the style keyed by
 * this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikTreeViewItemWpf : System.Windows.Controls.TreeViewItem
    {
        static ZentevikTreeViewItemWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewItemWpf),
                new System.Windows.FrameworkPropertyMetadata(typeof(ZentevikTreeViewItemWpf)));
        }
    }
}
