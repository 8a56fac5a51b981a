/*
 * Checks what OutlookBridge delivers by reading back the folders, items and MAPI properties of an
 * in-memory Outlook, with a new Application in each test so that no test sees another's items. It
 * covers posts with inline images and file attachments, meeting requests with and without a
 * reminder, forced mail items and refused types. It also covers how the destination folder is
 * chosen and created, which folder paths are valid, folder picking, the offline state, and
 * disposal that logs off and quits once.
 */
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

	/// <summary>
	/// Flags and reminder values that the meeting test reads back; MapiObject.SetLong stores a
	/// long, so the flags are compared as 1L or 0L.
	/// </summary>
	const uint PR_PROCESSED = 0x7D01000B;
	const uint PR_MEETING_ALL_DAY_EVENT = 0x8021000B;
	const uint PR_MEETING_REMAINDER_SET = 0x8013000B;
	const uint PR_MEETING_REMAINDER_TIME = 0x80260040;
	const uint PR_MEETING_REMAINDER_MINUTES_BEFORE_START = 0x80270003;

	// The folder at a full path such as \\Store\Folder, read through the stand-in
	static Outlook.MAPIFolder Folder(Outlook.Application app, string path)
	{
		Outlook.Folders folders = app.GetNamespace("MAPI").Folders;
		Outlook.MAPIFolder folder = null;
		// Substring(2) drops the two leading backslashes, so \\Personal Folders\Feeds\Tech splits
		// into Personal Folders, Feeds and Tech, each looked up among the children of the level
		// before. A trailing backslash would give an empty last name and fail the check.
		foreach(string name in path.Substring(2).Split('\\'))
		{
			folder = null;
			// Indexes run from 1; when names repeat, the last match wins.
			for(int n = 1; n <= folders.Count; n++)
				if(folders.Item(n).Name == name)
					folder = folders.Item(n);
			// Fails at the first missing level of the path rather than at the end.
			Assert.NotNull(folder);
			folders = folder.Folders;
		}
		return folder;
	}

	static FeedItem Post(string destinationFolder)
	{
		FeedItem item = new FeedItem();
		item.ItemType = FeedItemType.PostItem;
		item.Title = "Title";
		item.HtmlMessageBody = "<p>Body</p>";
		item.Author = "Ann Author";
		item.PublicationDate = new DateTime(2026, 3, 1);
		item.FeedID = "feed-7";
		item.DestinationFolder = destinationFolder;
		return item;
	}

	static EmbeddedImageAttachment Image(string html, string link, string fileName, byte[] data)
	{
		EmbeddedImageAttachment image = new EmbeddedImageAttachment();
		// A link that is not in the html gives -1, the same sort key that a plain file attachment
		// gets.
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
			// One src value is in double quotes and one in single quotes; both are expected to
			// come out as double-quoted cid: links.
			string html = "<p><img src=\"http://x/a.png\"> and <img src='http://x/b%20c.gif'></p>";
			FeedItem item = new FeedItem();
			item.ItemType = FeedItemType.PostItem;
			// Expected as "News of Q&A today": the tags go, &amp; becomes &, the line break
			// becomes a space and the ends are trimmed, as FeedItem.GetCleanTitle does.
			item.Title = " News <b>of</b> Q&amp;A\r\ntoday ";
			item.HtmlMessageBody = html;
			item.Author = "Ann Author";
			item.PublicationDate = published;
			item.Conversation = "Thread";
			item.FeedID = "feed-7";
			item.DestinationFolder = "\\\\Personal Folders\\Feeds\\Tech";
			item.Attachments.Add(Image(html, "\"http://x/a.png\"", "a.png", new byte[] { 1, 2 }));
			item.Attachments.Add(Image(html, "'http://x/b%20c.gif'", "b%20c.gif", new byte[] { 3 }));
			// Expected under the name notes_v_1.txt, while again.txt, marked as duplicated data,
			// is expected to be left out.
			item.Attachments.Add(File("notes/v=1.txt", new byte[] { 4, 5, 6 }, false));
			item.Attachments.Add(File("again.txt", new byte[] { 7 }, true));

			Assert.True(bridge.ProcessNewItem(item));
		}

		Outlook.MAPIFolder tech = Folder(app, "\\\\Personal Folders\\Feeds\\Tech");
		Assert.Equal(1, tech.Items.Count);
		Outlook.PostItem post = (Outlook.PostItem)tech.Items.Item(1);

		Assert.Equal("News of Q&A today", post.Subject);
		// The '%' in the second link and its file name is expected to become '_'.
		Assert.Equal("<p><img src=\"cid:a.png\"> and <img src=\"cid:b_20c.gif\"></p>", post.HTMLBody);
		Assert.Equal(Outlook.OlBodyFormat.olFormatHTML, post.BodyFormat);

		// The order expected is b, then a, then the plain file: images sort by descending Position
		// (a's link is at 12 and b's is later), and a plain file sorts as -1.
		Assert.Equal(3, post.Attachments.Count);
		string[] names = { "b_20c.gif", "a.png", "notes_v_1.txt" };
		byte[][] data = { new byte[] { 3 }, new byte[] { 1, 2 }, new byte[] { 4, 5, 6 } };
		for(int n = 0; n < 3; n++)
		{
			Assert.Equal(names[n], post.Attachments.Item(n + 1).DisplayName);
			Assert.Equal(data[n], post.Attachments.Item(n + 1).Data);
			// Attachments.Add takes a file path, so each attachment passes through a file; none
			// may remain under its name in the temp folder.
			Assert.False(System.IO.File.Exists(Path.Combine(Path.GetTempPath(), names[n])));
		}

		Outlook.MapiObject mapi = post.MAPIOBJECT;
		// Times are expected as FILETIME values, the form that DateTime.ToFileTime gives.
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
		// Save gives the item the current user's entry ids; the bridge is expected to remove them,
		// so that only the sender properties taken from Author remain.
		Assert.False(mapi.Props.ContainsKey(PR_SENDER_ENTRYID));
		Assert.False(mapi.Props.ContainsKey(PR_SENT_REPRESENTING_ENTRYID));

		Assert.Equal(Outlook.OlUserPropertyType.olText, post.UserProperties.Find("FeedID").Type);
		Assert.Equal("feed-7", post.UserProperties.Find("FeedID").Value);
		// This user property holds the DateTime itself, not a FILETIME long.
		Assert.Equal(published, post.UserProperties.Find("PublicationDate").Value);
		Assert.True(post.UnRead);
	}

	static CalendarItem Meeting(bool reminder)
	{
		CalendarItem item = new CalendarItem();
		item.ItemType = FeedItemType.MeetingItem;
		item.Title = "Review &amp; plan";
		item.HtmlMessageBody = "<p>Agenda</p>";
		item.Author = "Ann Author";
		item.PublicationDate = new DateTime(2026, 3, 1, 9, 0, 0);
		item.FeedID = "calendar";
		item.DestinationFolder = "\\\\Personal Folders\\Events";
		// The one flag sets both all-day and reminder, so Meeting(true) has a 15-minute reminder
		// on an all-day event and Meeting(false) has neither.
		item.SingleEventDateTime.AllDayEvent = reminder;
		item.SingleEventDateTime.StartTime = new DateTime(2026, 3, 10, 14, 0, 0);
		item.SingleEventDateTime.EndTime = new DateTime(2026, 3, 10, 15, 30, 0);
		item.Location = "Room 4";
		item.Remainder.IsSet = reminder;
		item.Remainder.MinutesBeforeStart = 15;
		return item;
	}

	[Fact]
	public void DeliversMeetingRequests()
	{
		Outlook.Application app = new Outlook.Application();
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			// Save appends items in order, so Item(1) below is Meeting(true); the loop relies on
			// this when it picks its expected flags with n == 1.
			Assert.True(bridge.ProcessNewItem(Meeting(true)));
			Assert.True(bridge.ProcessNewItem(Meeting(false)));
		}
		Outlook.Items items = Folder(app, "\\\\Personal Folders\\Events").Items;
		Assert.Equal(2, items.Count);
		DateTime start = new DateTime(2026, 3, 10, 14, 0, 0);
		for(int n = 1; n <= 2; n++)
		{
			// Meeting requests are expected as MailItems whose MessageClass has been changed from
			// IPM.Note.
			Outlook.MailItem meeting = (Outlook.MailItem)items.Item(n);
			Outlook.MapiObject mapi = meeting.MAPIOBJECT;
			long set = n == 1 ? 1 : 0;
			Assert.Equal("IPM.Schedule.Meeting.Request", meeting.MessageClass);
			Assert.Equal("Review & plan", meeting.Subject);
			Assert.Equal("<p>Agenda</p>", meeting.HTMLBody);
			Assert.Equal("Ann Author", mapi.Props[PR_SENDER_NAME_A]);
			Assert.Equal("calendar", meeting.UserProperties.Find("FeedID").Value);
			Assert.Equal(set, mapi.Props[PR_MEETING_ALL_DAY_EVENT]);
			Assert.Equal(1L, mapi.Props[PR_PROCESSED]);
			Assert.Equal(start.ToFileTime(), mapi.MeetingStart);
			Assert.Equal(new DateTime(2026, 3, 10, 15, 30, 0).ToFileTime(), mapi.MeetingEnd);
			Assert.Equal("Room 4", mapi.MeetingLocation);
			Assert.Equal(set, mapi.Props[PR_MEETING_REMAINDER_SET]);
		}
		Outlook.MapiObject withReminder = ((Outlook.MailItem)items.Item(1)).MAPIOBJECT;
		Assert.Equal(15L, withReminder.Props[PR_MEETING_REMAINDER_MINUTES_BEFORE_START]);
		// The reminder time is expected to equal the start; the 15 minutes go in a separate
		// property.
		Assert.Equal(start.ToFileTime(), withReminder.Props[PR_MEETING_REMAINDER_TIME]);
		Outlook.MapiObject withoutReminder = ((Outlook.MailItem)items.Item(2)).MAPIOBJECT;
		// Without a reminder, both properties must be absent rather than zero.
		Assert.False(withoutReminder.Props.ContainsKey(PR_MEETING_REMAINDER_MINUTES_BEFORE_START));
		Assert.False(withoutReminder.Props.ContainsKey(PR_MEETING_REMAINDER_TIME));
	}

	[Fact]
	public void DeliversAMailItemAndRefusesOtherTypes()
	{
		Outlook.Application app = new Outlook.Application();
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			// This overload's item type wins over the FeedItem's, which here is PostItem.
			Assert.True(bridge.ProcessNewItem(Post("\\\\Personal Folders\\Mail"), OutlookBridge.OutlookItemType.MailItem));
			// An AppointmentItem gives a plain Exception and an undefined FeedItemType gives an
			// ArgumentException; neither stores an item, since Mail holds one item afterwards.
			Exception e = Assert.Throws<Exception>(() => bridge.ProcessNewItem(Post("\\\\Personal Folders\\Mail"), OutlookBridge.OutlookItemType.AppointmentItem));
			Assert.StartsWith("Unhandled outlook item type", e.Message);
			FeedItem other = Post("\\\\Personal Folders\\Mail");
			other.ItemType = (FeedItemType)7;
			Assert.Throws<ArgumentException>(() => bridge.ProcessNewItem(other));
		}
		Outlook.Items items = Folder(app, "\\\\Personal Folders\\Mail").Items;
		Assert.Equal(1, items.Count);
		Outlook.MailItem mail = (Outlook.MailItem)items.Item(1);
		Assert.Equal("Title", mail.Subject);
		Assert.Equal("Ann Author", mail.MAPIOBJECT.Props[PR_SENDER_NAME_A]);
		Assert.True(mail.UnRead);
	}

	[Fact]
	public void ChoosesTheDestinationFolder()
	{
		Outlook.Application app = new Outlook.Application();
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			// Before any SetDefaultFolder call, the default is RSS under the first store.
			Assert.Equal("\\\\Personal Folders\\RSS", bridge.GetDefaultFolder());
			// A null folder is replaced in the item itself by a path below RSS, and the item lands
			// there; an empty folder instead puts the item in RSS itself.
			FeedItem noFolder = Post(null);
			bridge.ProcessNewItem(noFolder);
			Assert.StartsWith("\\\\Personal Folders\\RSS\\", noFolder.DestinationFolder);
			Assert.Equal(1, Folder(app, noFolder.DestinationFolder).Items.Count);

			bridge.ProcessNewItem(Post(""));
			Assert.Equal(1, Folder(app, "\\\\Personal Folders\\RSS").Items.Count);

			bridge.SetDefaultFolder("\\\\Personal Folders\\Chosen");
			Assert.Equal("\\\\Personal Folders\\Chosen", bridge.GetDefaultFolder());
			bridge.ProcessNewItem(Post(""));
			Assert.Equal(1, Folder(app, "\\\\Personal Folders\\Chosen").Items.Count);

			// An unknown store gives a plain Exception whose message names it.
			Exception e = Assert.Throws<Exception>(() => bridge.ProcessNewItem(Post("\\\\Nowhere\\Feeds")));
			Assert.Contains("Nowhere", e.Message);

			// This path is expected to create no subfolder: the item lands in Chosen itself as its
			// second item.
			bridge.ProcessNewItem(Post("\\\\Personal Folders\\Chosen\\a%5Cb"));
			Assert.Equal(2, Folder(app, "\\\\Personal Folders\\Chosen").Items.Count);
			Assert.Equal(0, Folder(app, "\\\\Personal Folders\\Chosen").Folders.Count);
		}
	}

	[Fact]
	public void TellsValidFolders()
	{
		using(OutlookBridge bridge = new OutlookBridge(new Outlook.Application()))
		{
			// A folder below a store is valid even with a trailing backslash; a store alone, an
			// empty path and null are not.
			Assert.True(bridge.IsValidFolderForMessages("\\\\Personal Folders\\RSS\\"));
			Assert.False(bridge.IsValidFolderForMessages("\\\\Personal Folders\\"));
			Assert.False(bridge.IsValidFolderForMessages(""));
			Assert.False(bridge.IsValidFolderForMessages(null));
		}
	}

	[Fact]
	public void PicksAFolder()
	{
		Outlook.Application app = new Outlook.Application();
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			// With no explorer the pick counts as cancelled and gives null; after Display it gives
			// the full path of the explorer's folder.
			Assert.Null(bridge.PickFolder());
			app.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).Display();
			Assert.Equal("\\\\Personal Folders\\Inbox", bridge.PickFolder());
		}
	}

	[Fact]
	public void TellsTheOfflineState()
	{
		Outlook.Application app = new Outlook.Application();
		OutlookBridge bridge = new OutlookBridge(app);
		Assert.False(bridge.IsOffline());
		app.GetNamespace("MAPI").Offline = true;
		Assert.True(bridge.IsOffline());
		// After Dispose, IsOffline is false even though the session is still marked offline.
		bridge.Dispose();
		Assert.False(bridge.IsOffline());
	}

	[Fact]
	public void DisposesOnce()
	{
		Outlook.Application app = new Outlook.Application();
		OutlookBridge bridge = new OutlookBridge(app);
		Assert.True(app.GetNamespace("MAPI").LoggedOn);
		bridge.Dispose();
		Assert.False(app.GetNamespace("MAPI").LoggedOn);
		Assert.Equal(1, app.QuitCount);
		// A second Dispose does not call Quit again, so QuitCount stays at 1.
		bridge.Dispose();
		Assert.Equal(1, app.QuitCount);
	}
}
