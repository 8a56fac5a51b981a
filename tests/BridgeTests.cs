using System;
using System.IO;
using OutlookInterface;
using RssPopper.InputInterface;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

public class BridgeTests
{
	// The MAPI property tags that the bridge sets and removes
	const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
	const uint PR_CREATION_TIME = 0x30070040;
	const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
	const uint PR_SENDER_ENTRYID = 0x0C190102;
	const uint PR_SENDER_NAME_A = 0x0C1A001E;
	const uint PR_SENDER_ADDRTYPE_A = 0x0C1E001E;
	const uint PR_SENDER_EMAIL_ADDRESS_A = 0x0C1F001E;
	const uint PR_SENT_REPRESENTING_ENTRYID = 0x00410102;
	const uint PR_SENT_REPRESENTING_NAME_A = 0x0042001E;
	const uint PR_SENT_REPRESENTING_ADDRTYPE_A = 0x0064001E;
	const uint PR_SENT_REPRESENTING_EMAIL_ADDRESS_A = 0x0065001E;
	const uint PR_CONVERSATION_TOPIC_A = 0x0070001E;

	static Outlook.MAPIFolder Store(Outlook.Application app)
	{
		return app.GetNamespace("MAPI").Folders.Item(1);
	}

	static EmbeddedImageAttachment Image(string html, string link, string fileName, byte[] data)
	{
		EmbeddedImageAttachment image = new EmbeddedImageAttachment();
		image.Position = html.IndexOf(link);
		image.CurrentImgTagLink = link;
		image.FileName = fileName;
		image.Data = data;
		return image;
	}

	static Attachment File(string fileName, byte[] data, bool duplicatedData)
	{
		Attachment attachment = new Attachment();
		attachment.FileName = fileName;
		attachment.Data = data;
		attachment.DuplicatedData = duplicatedData;
		return attachment;
	}

	[Fact]
	public void DeliversAPost()
	{
		Outlook.Application app = new Outlook.Application();
		DateTime published = new DateTime(2026, 3, 4, 5, 6, 7);
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			string html = "<p><img src=\"http://x/a.png\"> and <img src='http://x/b%20c.gif'></p>";
			FeedItem item = new FeedItem();
			item.ItemType = FeedItemType.PostItem;
			item.Title = " News <b>of</b> Q&amp;A\r\ntoday ";
			item.HtmlMessageBody = html;
			item.Author = "Ann Author";
			item.PublicationDate = published;
			item.Conversation = "Thread";
			item.FeedID = "feed-7";
			item.DestinationFolder = "\\\\Personal Folders\\Feeds\\Tech";
			item.Attachments.Add(Image(html, "\"http://x/a.png\"", "a.png", new byte[] { 1, 2 }));
			item.Attachments.Add(Image(html, "'http://x/b%20c.gif'", "b%20c.gif", new byte[] { 3 }));
			item.Attachments.Add(File("notes/v=1.txt", new byte[] { 4, 5, 6 }, false));
			item.Attachments.Add(File("again.txt", new byte[] { 7 }, true));

			Assert.True(bridge.ProcessNewItem(item));
		}

		Outlook.MAPIFolder feeds = Store(app).Folders.Item(2);
		Outlook.MAPIFolder tech = feeds.Folders.Item(1);
		Assert.Equal("Feeds", feeds.Name);
		Assert.Equal("Tech", tech.Name);
		Assert.Equal(1, tech.Items.Count);
		Outlook.PostItem post = (Outlook.PostItem)tech.Items.Item(1);

		Assert.Equal("News of Q&A today", post.Subject);
		Assert.Equal("<p><img src=\"cid:a.png\"> and <img src=\"cid:b_20c.gif\"></p>", post.HTMLBody);
		Assert.Equal(Outlook.OlBodyFormat.olFormatHTML, post.BodyFormat);

		Assert.Equal(3, post.Attachments.Count);
		string[] names = { "b_20c.gif", "a.png", "notes_v_1.txt" };
		byte[][] data = { new byte[] { 3 }, new byte[] { 1, 2 }, new byte[] { 4, 5, 6 } };
		for(int n = 0; n < 3; n++)
		{
			Assert.Equal(names[n], post.Attachments.Item(n + 1).DisplayName);
			Assert.Equal(data[n], post.Attachments.Item(n + 1).Data);
			Assert.False(System.IO.File.Exists(Path.Combine(Path.GetTempPath(), names[n])));
		}

		Outlook.MapiObject mapi = post.MAPIOBJECT;
		Assert.Equal(published.ToFileTime(), mapi.Props[PR_CLIENT_SUBMIT_TIME]);
		Assert.Equal(published.ToFileTime(), mapi.Props[PR_CREATION_TIME]);
		Assert.Equal(published.ToFileTime(), mapi.Props[PR_MESSAGE_DELIVERY_TIME]);
		Assert.Equal("Ann Author", mapi.Props[PR_SENDER_NAME_A]);
		Assert.Equal("Ann Author", mapi.Props[PR_SENT_REPRESENTING_NAME_A]);
		Assert.Equal("SMTP", mapi.Props[PR_SENDER_ADDRTYPE_A]);
		Assert.Equal("SMTP", mapi.Props[PR_SENT_REPRESENTING_ADDRTYPE_A]);
		Assert.Equal("", mapi.Props[PR_SENDER_EMAIL_ADDRESS_A]);
		Assert.Equal("", mapi.Props[PR_SENT_REPRESENTING_EMAIL_ADDRESS_A]);
		Assert.Equal("Thread", mapi.Props[PR_CONVERSATION_TOPIC_A]);
		Assert.False(mapi.Props.ContainsKey(PR_SENDER_ENTRYID));
		Assert.False(mapi.Props.ContainsKey(PR_SENT_REPRESENTING_ENTRYID));

		Assert.Equal(Outlook.OlUserPropertyType.olText, post.UserProperties.Find("FeedID").Type);
		Assert.Equal("feed-7", post.UserProperties.Find("FeedID").Value);
		Assert.Equal(published, post.UserProperties.Find("PublicationDate").Value);
		Assert.True(post.UnRead);
	}
}
