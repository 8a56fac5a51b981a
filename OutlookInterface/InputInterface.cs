using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace RssPopper.InputInterface
{
	//
	// OutputInterface is what an output, such as OutlookBridge, offers to its caller
	//
	public interface OutputInterface
	{
		string FolderSeperator { get; }
		bool IsValidFolderForMessages(string folder);
		void SetDefaultFolder(string defaultFolder);
		bool ProcessNewItem(FeedItem item);
		string PickFolder();
		string GetDefaultFolder();
		bool IsOffline();
	}

	public enum FeedItemType
	{
		PostItem,
		MeetingItem
	}

	//
	// FeedItem is one item read from a feed
	//
	public class FeedItem
	{
		public FeedItemType ItemType;
		public string Title;
		public string DestinationFolder;
		public string HtmlMessageBody;
		public string Author;
		public DateTime PublicationDate;
		public string Conversation;
		public string FeedID;
		public List<Attachment> Attachments = new List<Attachment>();

		//
		// GetCleanTitle: the title as a subject line
		//
		public string GetCleanTitle()
		{
			string title = Regex.Replace(Title, "<[^>]*>", "");
			title = HttpUtility.HtmlDecode(title);
			return Regex.Replace(title, "\r\n|\r|\n", " ").Trim();
		}
	}

	//
	// CalendarItem is a feed item for an event
	//
	public class CalendarItem : FeedItem
	{
		public EventDateTime SingleEventDateTime = new EventDateTime();
		public string Location;
		public Reminder Remainder = new Reminder();
	}

	public class EventDateTime
	{
		public bool AllDayEvent;
		public DateTime StartTime;
		public DateTime EndTime;
	}

	public class Reminder
	{
		public bool IsSet;
		public int MinutesBeforeStart;
	}

	//
	// Attachment is a file that comes with a feed item
	//
	public class Attachment : IComparable<Attachment>
	{
		public string FileName;
		public byte[] Data;
		public bool DuplicatedData;

		//
		// CompareTo: embedded images first, the last in the HTML body first, so that replacing
		// one link leaves the offsets of the others in place
		//
		public int CompareTo(Attachment other)
		{
			return SortPosition(other).CompareTo(SortPosition(this));
		}

		private static int SortPosition(Attachment attachment)
		{
			EmbeddedImageAttachment image = attachment as EmbeddedImageAttachment;
			return image == null ? -1 : image.Position;
		}
	}

	//
	// EmbeddedImageAttachment is an image that the HTML body links to
	//
	public class EmbeddedImageAttachment : Attachment
	{
		// Offset of the quoted src value in HtmlMessageBody
		public int Position;
		// The quoted src value, quotes included
		public string CurrentImgTagLink;
	}
}
