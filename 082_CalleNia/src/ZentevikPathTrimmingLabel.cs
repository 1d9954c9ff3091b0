/*
 * A label that shows FilePath, shortening its directory part so the text fits the label's current
 * width. Content is recomputed when FilePath changes, when the label loads and after every size
 * change. GetTrimmedPath measures folder\..\file with FormattedText and drops one character from
 * the end of the folder per pass until the measured width plus one FontSize fits.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikPathTrimmingLabel : Label
    {
        public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
            nameof(FilePath), typeof (string), typeof (ZentevikPathTrimmingLabel), new UIPropertyMetadata(string.Empty));

        public string FilePath
        {
            get { return (string) GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public ZentevikPathTrimmingLabel()
        {
            this.Loaded += OnLoaded;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Before layout ActualWidth is 0, so this yields the full path; trimming happens once
            // the label loads or resizes.
            if (e.Property == FilePathProperty)
                this.Content = GetTrimmedPath(this.ActualWidth);

            base.OnPropertyChanged(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps the handler attached once even when Loaded fires several times.
            this.SizeChanged -= OnSizeChanged;
            this.SizeChanged += OnSizeChanged;
            this.Content = GetTrimmedPath(this.ActualWidth);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Content = GetTrimmedPath(this.ActualWidth);
        }

        private string GetTrimmedPath(double width)
        {
            // Below 75 device-independent units no trimming is tried.
            if (width >= 75)
            {
                var fileName = string.Empty;
                var folderName = string.Empty;

                // Only a path that exists on disk is split; otherwise both parts stay empty and
                // the result is either the full FilePath or just "..\".
                if (File.Exists(FilePath) || Directory.Exists(FilePath))
                {
                    fileName = Path.GetFileName(FilePath);
                    folderName = Path.GetDirectoryName(FilePath);
                }

                var fitsWidth = false;
                var doTrim = false;

                while (fitsWidth == false)
                {
                    fitsWidth =
                        new FormattedText(string.Format(@"{0}\..\{1}", folderName, fileName), CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight, this.FontFamily.GetTypefaces().First(), this.FontSize, this.Foreground)
                        .Width + this.FontSize < width;

                    if (fitsWidth)
                        break;

                    doTrim = true;

                    if (string.IsNullOrEmpty(folderName))
                        return @"..\" + fileName;

                    // Example: folder C:\Data\Reports and file a.txt shrink pass by pass, say to
                    // C:\Da\..\a.txt, once that fits.
                    folderName = folderName.Substring(0, folderName.Length - 1);

                    if (folderName.Length == 0)
                        return @"..\" + fileName;
                }

                // If the first measurement fits, the plain FilePath is shown, not the
                // folder\..\file form.
                if (doTrim == false)
                    return FilePath;

                return string.Format(@"{0}\..\{1}", folderName, fileName);
            }
            return FilePath;
        }
    }
}
