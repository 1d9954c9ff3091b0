/*
 * A TreeView whose only change is its default style key, so WPF applies the style keyed by this
 * type.
 */
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikTreeViewWpf : System.Windows.Controls.TreeView
    {
        static ZentevikTreeViewWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTreeViewWpf),
                new System.Windows.FrameworkPropertyMetadata(typeof(ZentevikTreeViewWpf)));
        }
    }
}
