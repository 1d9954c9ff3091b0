/*
 * A numeric up/down control derived from TextBox. Its template supplies an inner text box and two
 * repeat buttons, which OnApplyTemplate finds by part name and wires to handlers. The value lives
 * only as text in the inner box: edits pass through OnTextBoxTextChanged, which clears text that
 * is not all digits and clamps parsed numbers to Minimum..Maximum, while the buttons parse the
 * text and step it by one inside that range. Text that cannot be parsed as an int falls back to
 * DefaultValue, which InputText clamps into the range when the template seeds an empty box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CalleNia
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncrementButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecrementButton", Type = typeof(RepeatButton))]
    public class ZentevikNumUpDownWpf : TextBox
    {
        /// <summary>
        /// Part names looked up in the template; they match the TemplatePart attributes on the
        /// class.
        /// </summary>
        private const string TextBox = "PART_TextBox";
        private const string IncrementButton = "PART_IncrementButton";
        private const string DecrementButton = "PART_DecrementButton";

        /// <summary>
        /// These stay null until OnApplyTemplate runs, and stay null if the template lacks the
        /// matching part.
        /// </summary>
        private TextBox textBox;
        private RepeatButton incrementButton;
        private RepeatButton decrementButton;

        public static readonly DependencyProperty MaximumProperty;
        public static readonly DependencyProperty DefaultValueProperty;
        public static readonly DependencyProperty MinimumProperty;

        /// <summary>
        /// HasText is read-only to callers: only this class holds the key needed to set it.
        /// </summary>
        private static DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly(
            "HasText",
            typeof(bool),
            typeof(ZentevikNumUpDownWpf),
            new PropertyMetadata());

        private static DependencyProperty HasTextProperty;

        /// <summary>
        /// Defaults are Maximum 100, Minimum 0 and DefaultValue 0.
        /// </summary>
        static ZentevikNumUpDownWpf()
        {
            MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(100));
            DefaultValueProperty = DependencyProperty.Register(nameof(DefaultValue), typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));
            MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(int), typeof(ZentevikNumUpDownWpf), new UIPropertyMetadata(0));
            HasTextProperty = HasTextPropertyKey.DependencyProperty;

            // Makes WPF look up the style keyed by this type rather than the TextBox style, so the
            // template with the three parts is applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikNumUpDownWpf), new FrameworkPropertyMetadata(typeof(ZentevikNumUpDownWpf)));            
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.textBox = this.GetTemplateChild(TextBox) as TextBox;
            if (this.textBox != null)
            {
                // The handler is attached before the seeding below, so the seeded text is also
                // validated.
                this.textBox.TextChanged += OnTextBoxTextChanged;

                // Only text that is not all digits (including empty) is replaced with the clamped
                // default; existing digit-only text is kept.
                if (HasStringContent() == false)
                    this.textBox.Text = InputText().ToString();
            }
            this.incrementButton = this.GetTemplateChild(IncrementButton) as RepeatButton;
            if (this.incrementButton != null)
                this.incrementButton.Click += OnIncrementButtonClick;

            this.decrementButton = this.GetTemplateChild(DecrementButton) as RepeatButton;
            if (this.decrementButton != null)
                this.decrementButton.Click += OnDecrementButtonClick;
        }

        /// <summary>
        /// Clamps DefaultValue into Minimum..Maximum, writes the clamped value back and returns it;
        /// for example, with range 0..100 a DefaultValue of 150 becomes 100. The Minimum test runs
        /// first, so it wins if Minimum exceeds Maximum.
        /// </summary>
        private int InputText()
        {
            int retVal;
            if (DefaultValue <= Minimum)
            {
                DefaultValue = Minimum;
                retVal = Minimum;
            }
            else if (DefaultValue >= Maximum)
            {
                retVal = Maximum;
                DefaultValue = Maximum;
            }
            else
                retVal = DefaultValue;

            return retVal;
        }

        public bool HasText
        {
            get { return (bool)GetValue(HasTextProperty); }
            private set { SetValue(HasTextPropertyKey, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int DefaultValue
        {
            get { return (int)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Reads the outer control's own Text, not the inner box.
            this.HasText = this.Text.Length > 0;

            // char.IsNumber rejects a minus sign, so text such as "-5" is cleared.
            if (HasStringContent() == false)
            {
                this.textBox.Text = string.Empty;
                return;
            }

            // Writing Text here raises TextChanged again; with Maximum 100, typing "150" sets
            // "100", and the second pass finds it in range and stops.
            try
            {
                var result = Convert.ToInt32(this.textBox.Text);

                if (result > Maximum)
                    this.textBox.Text = Maximum.ToString();
                else if (result < Minimum)
                    this.textBox.Text = Minimum.ToString();
            }
            catch (OverflowException)
            {
                this.textBox.Text = DefaultValue.ToString();
            }
            catch (FormatException)
            {
                this.textBox.Text = DefaultValue.ToString();
            }
        }

        private bool HasStringContent()
        {
            return string.IsNullOrEmpty(this.textBox.Text) == false && this.textBox.Text.All(c => char.IsNumber(c));
        }

        /// <summary>
        /// With range 0..100: 99 becomes 100, 100 stays 100, and a value below Minimum jumps
        /// straight to Minimum instead of stepping.
        /// </summary>
        private void OnIncrementButtonClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBox.Text) == false)
            {
                try
                {
                    int val = Convert.ToInt32(this.textBox.Text);
                    if (val >= Maximum)
                        this.textBox.Text = Maximum.ToString();
                    else if (val < Minimum)
                        this.textBox.Text = Minimum.ToString();
                    else
                        this.textBox.Text = Convert.ToString(val + 1);
                }
                catch (OverflowException)
                {
                    this.textBox.Text = DefaultValue.ToString();
                }
                catch (FormatException)
                {
                    this.textBox.Text = DefaultValue.ToString();
                }
            }
            else
                this.textBox.Text = string.Empty;
        }

        /// <summary>
        /// Mirror of the increment handler: with range 0..100, 1 becomes 0, 0 stays 0, and a value
        /// above Maximum jumps to Maximum.
        /// </summary>
        private void OnDecrementButtonClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBox.Text) == false)
            {
                try
                {
                    int val = Convert.ToInt32(this.textBox.Text);
                    if (val > Maximum)
                        this.textBox.Text = Maximum.ToString();
                    else if (val <= Minimum)
                        this.textBox.Text = Minimum.ToString();
                    else
                        this.textBox.Text = Convert.ToString(val - 1);
                }
                catch (OverflowException)
                {
                    this.textBox.Text = DefaultValue.ToString();
                }
                catch (FormatException)
                {
                    this.textBox.Text = DefaultValue.ToString();
                }
            }
            else
                this.textBox.Text = string.Empty;
        }
    }
}
