using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LblModule;

namespace LblModule
{
  /// <summary>
  /// Public interface to control the labels module
  /// </summary>
  public class LabelModule : ILabelModule
  {
    internal LabelRenderer Renderer
    {
      get { return _renderer; }
      set { _renderer = value; }
    }
    private LabelRenderer _renderer;
    private readonly List<LabelBase> _labels;
    private List<LabelBase> Labels
    {
      get { return _labels; }
    }

    /// <summary>
    /// Constructor. Registers the standard label.
    /// </summary>
    public LabelModule(LabelSettings labelSettings)
    {
      _labels = new List<LabelBase>();
      Renderer = new LabelImageRenderer();

      // This is the only label registered, so GetLabels always returns exactly one name.
      var labelObj = new StandardLabel(TextTable.aw(23672), labelSettings);
      Labels.Add(labelObj);
    }

    /// <summary>
    /// Returns the names of the available labels
    /// </summary>
    /// <returns></returns>
    public List<string> GetLabels()
    {
      var labels = new List<string>();
      foreach (var label in Labels)
      {
        labels.Add(label.LabelName);
      }

      return labels;
    }

    /// <summary>
    /// Creates specific type of label
    /// </summary>
    public Bitmap CreateLabel(string labelName, List<LabelContentItem> labelItemsToDisplay, Dictionary<LabelContentItem, string> labelItemsContent)
    {
      // Names are matched case-sensitively. With duplicate names the first one registered wins. An
      // unknown name returns null. A null labelName never matches, since Equals(null) is false.
      if (Labels.Any(x => x.LabelName.Equals(labelName)))
      {
        var label = Labels.First(x => x.LabelName.Equals(labelName));
        return Renderer.CreateLabelImage(label, labelItemsToDisplay, labelItemsContent);
      }

      return null;
    }
  }
}
