/*
 * Label that scales its font to fit its text. A string Content property feeds the base Label
 * content. On load and on every resize the font size is stepped by 0.1 until the longest line fits
 * within ActualWidth and ActualHeight. The size is bounded above by the font size seen at the
 * first load and below by 12.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikScalableContentLabel : Label
    {
        /// <summary>
        /// Any step that lands at or below 12 returns 12 immediately.
        /// </summary>
        private const int MINIMUM_FONTSIZE = 12;
        /// <summary>
        /// Cap captured from FontSize on the first Loaded only; zero means it is not captured yet.
        /// </summary>
        private double _maxFontSize;

        public ZentevikScalableContentLabel()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        /// <summary>
        /// Stores the string behind the Content property below, starting as an empty string.
        /// </summary>
        private static readonly DependencyProperty ContentProperty = DependencyProperty.Register(nameof(Content),
            typeof(string), typeof(ZentevikPathTrimmingLabel), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Hides Label.Content with a string version. Setting new text doesn't rescale by itself;
        /// the font size changes only on Loaded or SizeChanged. Writing base.Content directly
        /// leaves this property's value unchanged.
        /// </summary>
        public string Content
        {
            get => (string)GetValue(ContentProperty);
            set
            {
                SetValue(ContentProperty, value); 
                // Reads back through the getter, so base.Content, which is rendered and measured
                // by downsize, receives the stored string.
                base.Content = Content;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Keeping the first captured value stops a later Loaded from using an already shrunk
            // FontSize as the cap.
            if (_maxFontSize == 0)
                _maxFontSize = this.FontSize;
            
            FontSize = downsize(ActualWidth, ActualHeight);
            // Removing the handler before adding it keeps a single OnResize subscription across
            // repeated Loaded events.
            SizeChanged -= new SizeChangedEventHandler(OnResize);
            SizeChanged += new SizeChangedEventHandler(OnResize);
        }

        private void OnResize(object sender, SizeChangedEventArgs e)
        {
            FontSize = downsize(ActualWidth, ActualHeight);
        }

        private double downsize(double width, double height)
        {
            // Null base content leaves the size unchanged.
            if (base.Content is Object == false)
                return this.FontSize;
            
            string text = base.Content.ToString(), checkLine;
            string LONGEST_LINE = string.Empty;
            double fontSize = 0;
            bool done = false, downsized = false;
            // CRLF splits into an extra empty entry, which the longest-line scan skips; length is
            // counted in characters, not in rendered width.
            string[] lines = text.Split(Environment.NewLine.ToCharArray());

            for (int i = 0; i < lines.Length; i++)
            {
                checkLine = lines[i];
                if (checkLine.Length > LONGEST_LINE.Length)
                    LONGEST_LINE = checkLine;
            }

            fontSize = this.FontSize;

            // Example: with cap 16 and FontSize 16, the size 16 fails the below-cap test, drops to
            // 15.9, and stops there if the line fits; otherwise it keeps shrinking toward 12.
            while (!done)
            {
                if (string.IsNullOrEmpty(LONGEST_LINE))
                    break;

                if (fitsInCell(LONGEST_LINE, fontSize, width, height))
                {
                    if (downsized)
                        done = true;
                    else
                        fontSize += 0.1;
                }
                else
                {
                    fontSize -= 0.1;
                    downsized = true;
                }

                if (fontSize <= MINIMUM_FONTSIZE)
                    return MINIMUM_FONTSIZE;
            }

            return fontSize.Equals(this.FontSize) ? this.FontSize : fontSize;
        }

        private bool fitsInCell(string text, double fontSize, double maxWidth, double maxHeight)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            FormattedText formatted = new FormattedText(
                        text,
                        System.Globalization.CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight,
                        this.FontFamily.GetTypefaces().First(),
                        fontSize,
                        this.Foreground);
            
            // A line whose width or height exactly equals the label's counts as not fitting.
            return formatted.Width < maxWidth &&
                   formatted.Height < maxHeight &&
                   fontSize < _maxFontSize;
        }
    }
}
