/*
 * Button that sizes its font to fit its text content. On the first Loaded it records the current
 * font size as an upper bound. On load and on every later resize it then steps the font size by
 * 0.1 until the longest content line fits the button, with 14 as the floor. OnResize is attached
 * only inside OnLoaded, so resizes before the first load don't rescale.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikScalableContentButton : Button
    {
        /// <summary>
        /// Floor for the computed size: any step that lands at or below 14 returns 14 at once.
        /// </summary>
        private const int MINIMUM_FONTSIZE = 14;
        /// <summary>
        /// Upper bound taken from FontSize on the first Loaded; zero means it is not captured yet.
        /// fitsInCell rejects any size that is not strictly below it.
        /// </summary>
        private double _maxFontSize;

        public ZentevikScalableContentButton()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
        }
        

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again, for example when the button is re-added to the tree; keeping
            // the first value stops an already shrunk FontSize from becoming the new cap.
            if (_maxFontSize == 0)
                _maxFontSize = this.FontSize;
            
            FontSize = downsize(ActualWidth, ActualHeight);
            // Removing the handler before adding it leaves exactly one OnResize subscription after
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
            // Null content leaves the size unchanged; non-string content is measured through its
            // ToString() text.
            if (this.Content is Object == false)
                return this.FontSize;
            
            string text = this.Content.ToString(), checkLine;
            string LONGEST_LINE = string.Empty;
            double fontSize = 0;
            bool done = false, downsized = false;
            // Splitting on each newline character separately turns CRLF into an empty entry, which
            // the scan ignores. "Longest" means the most characters, not the widest rendered line.
            string[] lines = text.Split(Environment.NewLine.ToCharArray());

            for (int i = 0; i < lines.Length; i++)
            {
                checkLine = lines[i];
                if (checkLine.Length > LONGEST_LINE.Length)
                    LONGEST_LINE = checkLine;
            }

            fontSize = this.FontSize;

            // The loop grows the size by 0.1 while the line fits and shrinks it once it fails,
            // ending at the first fit after any shrink. Example: with cap 20 and FontSize 20, the
            // size 20 fails the below-cap test, drops to 19.9, and 19.9 is returned if the line
            // fits there.
            while (!done)
            {
                // Empty content yields an empty longest line, and the loop exits with the
                // unchanged size.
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

            // Measures a single line with the family's first typeface, so FontWeight, FontStyle
            // and FontStretch don't affect the measurement.
            FormattedText formatted = new FormattedText(
                        text,
                        System.Globalization.CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight,
                        this.FontFamily.GetTypefaces().First(),
                        fontSize,
                        this.Foreground);
            
            // The comparisons are strict, so a line exactly as wide as the button does not fit;
            // the height of one line is checked against the whole button height.
            return formatted.Width < maxWidth &&
                   formatted.Height < maxHeight &&
                   fontSize < _maxFontSize;
        }
    }
}
