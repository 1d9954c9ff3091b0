/*
 * Text box that exposes a read-only HasText flag, kept in step with its text after each change. It
 * also has settable LabelText and LabelTextColor values and takes its default style from a style
 * keyed to this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikTextBoxWpf : TextBox
    {
        static ZentevikTextBoxWpf()
        {
            // With the read-only registration, only code holding the key (this class) can set
            // HasText; others can only read or bind to it, and its default is false.
            HasTextPropertyKey = DependencyProperty.RegisterReadOnly(nameof(HasText), typeof(bool),
                typeof(ZentevikTextBoxWpf), new PropertyMetadata());
            HasTextProperty = HasTextPropertyKey.DependencyProperty;
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTextBoxWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikTextBoxWpf)));


            LabelTextProperty = DependencyProperty.Register(nameof(LabelText), typeof(string), typeof(ZentevikTextBoxWpf));
            LabelTextColorProperty = DependencyProperty.Register(nameof(LabelTextColor), typeof(Brush), typeof(ZentevikTextBoxWpf));
        }

        private static DependencyPropertyKey HasTextPropertyKey;

        private static DependencyProperty HasTextProperty;

        public bool HasText
        {
            get { return (bool)GetValue(HasTextProperty); }
            private set { SetValue(HasTextPropertyKey, value); }
        }
        public static DependencyProperty LabelTextProperty;
        public static DependencyProperty LabelTextColorProperty;
        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public Brush LabelTextColor
        {
            get => (Brush)GetValue(LabelTextColorProperty);
            set => SetValue(LabelTextColorProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Updated after the base handler runs; clearing the box sets it back to false.
            HasText = Text.Length > 0;
        }


    }
}
