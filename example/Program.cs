/*
 * Runs the add-in the way Outlook would. It connects and starts the add-in, then opens an explorer
 * on the Inbox so that the add-in finds an active explorer and adds its toolbar. It then delivers
 * one post with an embedded image and one meeting request through an OutlookBridge of its own,
 * which the using block disposes before the folder is read back. It lists each delivered item with
 * its sender name and attachments, and finally shuts the add-in down.
 */
using System;
using System.Threading;
using Extensibility;
using OutlookInterface;
using RssPopper.InputInterface;
using RSSPopper;
using Outlook = Microsoft.Office.Interop.Outlook;

//
// Plays Outlook's part with the stand-in: loads the add-in, opens the Inbox's window, then
// delivers a post and a meeting request through an OutlookBridge and unloads the add-in
//
class Program
{
	/// <summary>
	/// Tag of the sender name that is read back from each item's MAPIOBJECT; the tests read the
	/// same tag.
	/// </summary>
	const uint PR_SENDER_NAME_A = 0x0C1A001E;

	static void Main()
	{
		Outlook.Application app = new Outlook.Application();
		Connect addIn = new Connect();
		Array custom = new object[0];
		addIn.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
		addIn.OnStartupComplete(ref custom);

		Outlook._NameSpace session = app.GetNamespace("MAPI");
		// Until Display runs, ActiveExplorer returns null, so Connect would never add its toolbar
		// and the next line would hold a null explorer.
		session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).Display();
		Outlook.Explorer explorer = app.ActiveExplorer();
		Console.WriteLine("Waiting for the add-in's toolbar...");
		// Polls every 100 ms with no time limit; if the toolbar never appears, the program never
		// goes on.
		while(explorer.CommandBars.Count == 0)
			Thread.Sleep(100);
		// CommandBars counts from 1, so the loop runs from 1 to Count inclusive.
		for(int n = 1; n <= explorer.CommandBars.Count; n++)
			Console.WriteLine("Toolbar: " + explorer.CommandBars[n].Name + (explorer.CommandBars[n].Visible ? " (visible)" : ""));

		// In C# source this is \\Personal Folders\Feeds: the store name, then a folder that the
		// bridge creates when it is missing, as the tests show.
		string folder = "\\\\Personal Folders\\Feeds";
		using(OutlookBridge bridge = new OutlookBridge(app))
		{
			FeedItem post = new FeedItem();
			post.ItemType = FeedItemType.PostItem;
			post.Title = "Release <i>2.0</i> is out";
			post.HtmlMessageBody = "<p>Look: <img src=\"http://example.org/shot.png\"></p>";
			post.Author = "The Team";
			post.PublicationDate = DateTime.Now;
			post.FeedID = "news";
			post.DestinationFolder = folder;
			EmbeddedImageAttachment image = new EmbeddedImageAttachment();
			image.CurrentImgTagLink = "\"http://example.org/shot.png\"";
			// Position is the offset of the quoted src value, quote included; here "<p>Look: <img
			// src=" is 18 characters long, so Position is 18.
			image.Position = post.HtmlMessageBody.IndexOf(image.CurrentImgTagLink);
			image.FileName = "shot.png";
			image.Data = new byte[] { 0x89, 0x50, 0x4E, 0x47 };
			post.Attachments.Add(image);
			bridge.ProcessNewItem(post);

			CalendarItem meeting = new CalendarItem();
			meeting.ItemType = FeedItemType.MeetingItem;
			meeting.Title = "Planning meeting";
			meeting.HtmlMessageBody = "<p>Agenda to follow</p>";
			meeting.Author = "The Team";
			meeting.PublicationDate = DateTime.Now;
			meeting.FeedID = "events";
			meeting.DestinationFolder = folder;
			meeting.SingleEventDateTime.StartTime = DateTime.Today.AddDays(1).AddHours(10);
			meeting.SingleEventDateTime.EndTime = DateTime.Today.AddDays(1).AddHours(11);
			meeting.Location = "Room 4";
			meeting.Remainder.IsSet = true;
			meeting.Remainder.MinutesBeforeStart = 15;
			bridge.ProcessNewItem(meeting);
		}

		// The store's second folder, after the Inbox, is the one that the bridge made
		Outlook.MAPIFolder feeds = session.Folders.Item(1).Folders.Item(2);
		Outlook.Items items = feeds.Items;
		Console.WriteLine(OutlookBridge.GetFullFolderPath(feeds) + " holds " + items.Count + " items:");
		for(int n = 1; n <= items.Count; n++)
		{
			// The post comes back as a PostItem, which has no MessageClass, so only the meeting
			// request, stored as a MailItem, prints one.
			Outlook.ItemBase item = (Outlook.ItemBase)items.Item(n);
			Outlook.MailItem mail = item as Outlook.MailItem;
			Console.WriteLine("- " + item.GetType().Name + (mail != null ? " " + mail.MessageClass : "") +
				": \"" + item.Subject + "\" from " + item.MAPIOBJECT.Props[PR_SENDER_NAME_A]);
			for(int a = 1; a <= item.Attachments.Count; a++)
				Console.WriteLine("    attachment " + item.Attachments.Item(a).DisplayName + ", " + item.Attachments.Item(a).Data.Length + " bytes");
		}

		// OnBeginShutdown stops the toolbar waiter before OnDisconnection disposes the add-in's
		// own bridge.
		addIn.OnBeginShutdown(ref custom);
		addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		Console.WriteLine("Add-in unloaded");
	}
}
