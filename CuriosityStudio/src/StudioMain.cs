using System;
using System.Windows.Forms;

namespace com.ixteRio.studio {
  /// <summary>
  /// The start of CuriosityStudio.exe: the splash shows while Curiosity loads, then the main
  /// window runs.
  /// </summary>
  public class StudioMain {
    [STAThread]
    static void Main() {
      Application.EnableVisualStyles();
      Splash splash = new Splash();
      splash.Show();
      Application.DoEvents();
      Curiosity.getInstance();
      WebSourceStudio studio = new WebSourceStudio();
      splash.Close();
      Application.Run(studio);
    }
  }
}
