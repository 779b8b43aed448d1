/*
 * Holds one feed's stored settings and refreshes that feed. The constructor fills a Feed from
 * stored values. readFeed fetches the feed's XML through FeedsController and decides from the root
 * element whether it is Atom or RSS. It turns each entry or item into a Background and saves it,
 * then writes the fetch time and item count back to the feeds table, matching rows by url.
 * readFeed overwrites both lastFetched and backgrounds, and returns at once when
 * DTSettings.internetAvailable is false.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SQLite;
using System.Globalization;

namespace Obnolin {
  class Feed {
		int m_id;
		int m_priority;
		string m_url;
		string m_name;
		DateTime m_lastFetched;
		bool m_use;
		int m_backgrounds;
		
		public int id {
			get { return m_id; }
			set { m_id = value; }
		}
		
		public int priority {
			get { return m_priority; }
			set { m_priority = value; }
		}

		public string url {
			get { return m_url; }
			set { m_url = value; }
		}

		public string name {
			get { return m_name; }
			set { m_name = value; }
		}
		
		public string nameWithCount {
			// Puts a star prefix before any feed with nonzero priority and the item count after
			// the name. For example, name "Art" with backgrounds 12 gives "* Art (12)" at priority
			// 1 and "Art (12)" at priority 0.
			get { return Util.format(CultureInfo.CurrentCulture, "{2}{0} ({1})", name, backgrounds, priority == 0 ? "" : "* "); }
		}
		
		public DateTime lastFetched {
			get { return m_lastFetched; }
			set { m_lastFetched = value; }
		}

		public bool use {
			get { return m_use; }
			set { m_use = value; }
		}
		
		public int backgrounds {
			get { return m_backgrounds; }
			set { m_backgrounds = value; }
		}
		
		public override string ToString() {
			return nameWithCount;
		}
		
		////
		// Initializer for when feed data is retrieved from file / database
    ////
    public Feed(int newFeedID, string newURL, string newName, int newBackgroundCount, string newLastFetchDate, bool newUseFlag, int newPriority) {
			id = newFeedID;
			url = newURL;
			try {
				// this is NOT assigned a variable nor ever used. Whether it throws an exception seems to be the only important part
				new Uri(url);
			} catch (UriFormatException) {
				// The feed is going to be treated as a local resource
			}
			name = newName;
			priority = newPriority;
			lastFetched = Util.parsedDateOrDefault(newLastFetchDate, DateTime.MinValue);
			backgrounds = newBackgroundCount;
			use = newUseFlag;
		}
		
		private bool FeedKindIsRSS(FeedKind kind) {
			return ((kind == FeedKind.RSS) || (kind == FeedKind.RSS2));
		}

		public void readFeed() {
			
			if (!DTSettings.internetAvailable) {
				return;
			}
			
			// Set before fetching, so if the fetch fails and the method returns early, the
			// in-memory time still records the attempt while the database row is left unchanged.
			lastFetched = DateTime.Now;
			
			// Unlike the constructor, nothing here catches UriFormatException, so a url that does
			// not parse as a URI throws to the caller.
			Uri feedUri = new Uri(url);
			
			// XmlDocuments are used in order to better support local URIs
			XmlDocument feedDocument;
			feedDocument = FeedsController.fetchXmlDocument(feedUri);
			
			if (feedDocument == null) {
				DTSettings.log("Unable to retrieve the feed");
				return;
			}
			
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(feedDocument.NameTable);
			namespaceManager.AddNamespace("media", "http://search.yahoo.com/mrss/");
			namespaceManager.AddNamespace("obnolin", "http://obnolin.com/");
			
			XmlElement rootElement = feedDocument.DocumentElement;
			
			FeedKind kind = FeedKind.Unknown;
			
			// A root named "feed" means Atom. For a root named "rss", a version such as "2.0"
			// means RSS2 and anything else, such as "0.91", means RSS. Any other root stays
			// Unknown.
			if (rootElement.Name == "feed") {
				kind = FeedKind.Atom; // we assume the feeds will be ok
			} else if (rootElement.Name == "rss") {
				var version = rootElement.Attributes["version"].Value;
				if (version.StartsWith("2.")) {
					kind = FeedKind.RSS2;
				} else {
					kind = FeedKind.RSS;
				}
			}
			
			if (FeedKindIsRSS(kind)) { // in case it's an RSS feed, we need only the children.
				if (!rootElement.HasChildNodes) {
					return;
				} else {
					// For RSS the first child of the root is taken as the channel, and items are
					// searched beneath it.
					rootElement = (XmlElement)rootElement.FirstChild;
				}
			}
			
			// Reset so the count reflects only the items saved in this run.
			backgrounds = 0;
			
			// Only direct children named "entry" (Atom) or "item" (RSS) are selected.
			foreach (XmlElement item in rootElement.SelectNodes(kind == FeedKind.Atom ? "entry" : "item", namespaceManager)) {
				Background newBackground = new Background();
				
				// For an Unknown kind no item passes this test, so nothing is saved and the stored
				// count becomes zero.
				if ((kind == FeedKind.Atom && item.Name == "entry") || (FeedKindIsRSS(kind) && item.Name == "item")) {
					newBackground.title = item.SelectSingleNode("title", namespaceManager).InnerText;
					
					if (FeedKindIsRSS(kind) && item.SelectSingleNode("media:content", namespaceManager) != null) { // RSS
						newBackground.fullsizeUrlString = item.SelectSingleNode("media:content", namespaceManager).Attributes["url"].InnerText;
					} else if (kind == FeedKind.Atom && item.SelectSingleNode("link[@rel='enclosure']", namespaceManager) != null) { // Atom
						newBackground.fullsizeUrlString = item.SelectSingleNode("link[@rel='enclosure']", namespaceManager).InnerText;
					}
					
					newBackground.uploadDate = DateTime.Now;
					// uploadDate starts as now. An Atom "published" element, or an "updated"
					// element in any kind, replaces it with the parsed "published" text, or with
					// null if there is none. For RSS2 the step below then sets it from pubDate, so
					// pubDate takes precedence there.
					if ((kind == FeedKind.Atom && item.SelectSingleNode("published", namespaceManager) != null) || (item.SelectSingleNode("updated", namespaceManager) != null)) { // Atom
						newBackground.uploadDate = Util.parsedDateOrDefault(item.SelectSingleNode("published", namespaceManager) != null ? item.SelectSingleNode("published", namespaceManager).InnerText : null);
					}
					
					if (kind == FeedKind.RSS2) {
						newBackground.uploadDate = Util.parsedDateOrDefault(item.SelectSingleNode("pubDate", namespaceManager) != null ? item.SelectSingleNode("pubDate", namespaceManager).InnerText : null);
					}
					
					if (item.SelectSingleNode("author", namespaceManager) != null) {
						newBackground.author = item.SelectSingleNode("author", namespaceManager).InnerText;
					}
					
					if (item.SelectSingleNode("media:credit", namespaceManager) != null) {
						newBackground.role = item.SelectSingleNode("media:credit", namespaceManager).Attributes["role"].InnerText;
						newBackground.credit = item.SelectSingleNode("media:credit", namespaceManager).InnerText;
					}

					if (item.SelectSingleNode("media:thumbnail", namespaceManager) != null) {
						newBackground.thumbnail = item.SelectSingleNode("media:thumbnail", namespaceManager).Attributes["url"].InnerText;
					}
					
					if (item.SelectSingleNode("obnolin:id", namespaceManager) != null) {
						// The id is parsed with the current culture, while rating below uses the
						// invariant culture, so "4.5" always reads as 4.5.
						newBackground.bg_id = int.Parse(item.SelectSingleNode("obnolin:id", namespaceManager).InnerText, CultureInfo.CurrentCulture);
					}
					
					// Only the presence of this element matters; its content is ignored.
					if (item.SelectSingleNode("obnolin:flipForWindows", namespaceManager) != null) {
						newBackground.flip = true;
					}
					
					if (item.SelectSingleNode("obnolin:artisturl", namespaceManager) != null) {
						newBackground.artistUrl = item.SelectSingleNode("obnolin:artisturl", namespaceManager).InnerText;
					}
					
					if (item.SelectSingleNode("obnolin:rating", namespaceManager) != null) {
						newBackground.rating = float.Parse(item.SelectSingleNode("obnolin:rating", namespaceManager).InnerText, CultureInfo.InvariantCulture);
					}
					
					// Links each saved background back to the feed it came from.
					newBackground.feed = feedUri.ToString();
					newBackground.save();
					
					backgrounds += 1;
				}
			}
			
			// Set again after all items are saved, so the stored time marks when the refresh
			// finished.
			lastFetched = DateTime.Now;

			// The row is matched by url. If no feed row has this url, nothing is updated and no
			// error is raised. The connection is shared, so it is not disposed here.
			SQLiteConnection connection = Model.connection;
			{
				using (SQLiteCommand modify = connection.CreateCommand()) {
					// The "?" placeholders are bound in the order the parameters are added, so the
					// three Add calls below must stay in this order: time, count, url.
					modify.CommandText = "update feeds set lastFetched = ?, backgrounds = ? where url = ?";
					modify.Parameters.Add("@lastFetched", DbType.DateTime).Value = lastFetched;
					modify.Parameters.Add("@backgrounds", DbType.Int64).Value = backgrounds;
					modify.Parameters.Add("@url", DbType.String).Value = url;
					modify.ExecuteNonQuery();
				}
			}
		}
  }
}
