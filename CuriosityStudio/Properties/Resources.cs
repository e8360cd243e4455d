/*
 * Typed accessors for the studio's bitmaps; each get looks its entry up by name in the embedded
 * resource set.
 */
using System.Drawing;
using System.Resources;

namespace CuriosityStudio.Properties {
  /// <summary>
  /// The studio's images, read from Properties/Resources.resx.
  /// </summary>
  internal class Resources {
    /// <summary>
    /// The base name must match the embedded resource's name, or every lookup fails.
    /// </summary>
    private static ResourceManager resourceManager = new ResourceManager("CuriosityStudio.Properties.Resources", typeof(Resources).Assembly);

    /// <summary>
    /// A missing name gives null. The cast assumes the entry is a Bitmap.
    /// </summary>
    internal static Bitmap studioSplash { get { return (Bitmap)resourceManager.GetObject("studioSplash"); } }
    internal static Bitmap regexp { get { return (Bitmap)resourceManager.GetObject("regexp"); } }
    internal static Bitmap postVerb { get { return (Bitmap)resourceManager.GetObject("postVerb"); } }
    internal static Bitmap lockIcon { get { return (Bitmap)resourceManager.GetObject("lockIcon"); } }
  }
}
