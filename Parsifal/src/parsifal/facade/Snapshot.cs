/*
 * Fetches a URL once, in the constructor, and keeps the parsed HTML under an id generated for each
 * instance. A failing request therefore throws from the constructor.
 */
using System.Net;

using HtmlAgilityPack;

using com.ixteRio.utils;

namespace com.ixteRio.parsifal.facade {

  /// <summary>
  /// A page as it was fetched (http://, https:// or file://) and parsed.
  /// </summary>
  public class Snapshot {

    private string itsId = UIDGenerator.getUid();
    private string itsUrl;
    private HtmlDocument itsDocument = new HtmlDocument();

    public Snapshot (string aUrl) {
      itsUrl = aUrl;
      // WebRequest.Create picks the http, https or file handler from the URL's scheme. The
      // response is disposed once its stream has been read.
      using (WebResponse response = WebRequest.Create(aUrl).GetResponse())
        itsDocument.LoadHtml(FileUtilities.getInstance().readStream(response.GetResponseStream()));
    }

    public string id {
      get { return itsId; }
    }

    public string url {
      get { return itsUrl; }
    }

    public HtmlDocument document {
      get { return itsDocument; }
    }
  }
}
