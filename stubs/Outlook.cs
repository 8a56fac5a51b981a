// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook). Outlook is the host
// program and is not rebuilt: this keeps one in-memory Outlook per Application object, with
// only the members that the project's code calls and that its tests and example read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType { olMailItem = 0, olPostItem = 6 }
	public enum OlAttachmentType { olByValue = 1 }
	public enum OlBodyFormat { olFormatHTML = 2 }
	public enum OlInspectorClose { olSave = 0 }
	public enum OlDefaultFolders { olFolderInbox = 6 }
	public enum OlUserPropertyType { olText = 1, olDateTime = 5 }

	//
	// Application: a fresh Outlook with one store, "Personal Folders", holding "Inbox"
	//
	public class Application
	{
		private readonly _NameSpace _session;
		internal volatile Explorer _explorer;
		public int QuitCount;

		public Application()
		{
			_session = new _NameSpace(this);
			MAPIFolder store = _session.Folders.Add("Personal Folders", null);
			_session._inbox = store.Folders.Add("Inbox", null);
		}

		public string Version
		{
			get { return "12.0.6423.1000"; }
		}

		public _NameSpace GetNamespace(string type)
		{
			return _session;
		}

		public void Quit()
		{
			// Quit here only counts its calls and the object stays usable, whereas Outlook's Quit
			// closes the application.
			QuitCount++;
		}

		public Explorer ActiveExplorer()
		{
			return _explorer;
		}
	}

	//
	// _NameSpace: the MAPI session, which finds folders and items by their entry id
	//
	public class _NameSpace
	{
		internal readonly Application _application;
		internal MAPIFolder _inbox;
		private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
		public bool LoggedOn;
		public bool Offline { get; set; }
		public Folders Folders { get; private set; }

		internal _NameSpace(Application application)
		{
			_application = application;
			Folders = new Folders(this, this);
		}

		internal string Register(object o)
		{
			// Ids here are a running count in eight hex digits, so the first registered object
			// gets 00000001; Outlook's entry ids are far longer strings.
			string id = (_objects.Count + 1).ToString("X8");
			_objects[id] = o;
			return id;
		}

		private object Find(string entryID)
		{
			object o;
			if(entryID == null || !_objects.TryGetValue(entryID, out o))
				throw new COMException("The operation failed. An object could not be found.");
			return o;
		}

		public void Logon(object profile, object password, object showDialog, object newSession)
		{
			// Logon here ignores the profile, password and dialog arguments and only sets
			// LoggedOn, whereas Outlook logs on to a mail profile.
			LoggedOn = true;
		}

		public void Logoff()
		{
			LoggedOn = false;
		}

		public MAPIFolder GetFolderFromID(string entryIDFolder, object entryIDStore)
		{
			return (MAPIFolder)Find(entryIDFolder);
		}

		public object GetItemFromID(string entryIDItem, object entryIDStore)
		{
			return Find(entryIDItem);
		}

		public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
		{
			// Here every folder type gives the Inbox, whereas Outlook returns the default folder
			// of the kind that is asked for.
			return _inbox;
		}

		// The dialog opens on the active explorer's folder and is taken as picked there;
		// with no explorer it counts as cancelled
		public MAPIFolder PickFolder()
		{
			Explorer explorer = _application._explorer;
			return explorer == null ? null : explorer.CurrentFolder;
		}
	}

	public class MAPIFolder
	{
		internal readonly _NameSpace _session;
		public string Name { get; private set; }
		public object Parent { get; private set; }
		public string EntryID { get; private set; }
		public string StoreID { get; private set; }
		public Folders Folders { get; private set; }
		public Items Items { get; private set; }

		internal MAPIFolder(_NameSpace session, string name, object parent)
		{
			_session = session;
			Name = name;
			Parent = parent;
			EntryID = session.Register(this);
			MAPIFolder parentFolder = parent as MAPIFolder;
			StoreID = parentFolder == null ? EntryID : parentFolder.StoreID;
			Folders = new Folders(session, this);
			Items = new Items(this);
		}

		// Opens an explorer on this folder, which becomes the active one
		public void Display()
		{
			_session._application._explorer = new Explorer(this);
		}
	}

	public class Folders
	{
		private readonly _NameSpace _session;
		private readonly object _parent;
		private readonly List<MAPIFolder> _folders = new List<MAPIFolder>();

		internal Folders(_NameSpace session, object parent)
		{
			_session = session;
			_parent = parent;
		}

		public int Count
		{
			get { return _folders.Count; }
		}

		public MAPIFolder Item(object index)
		{
			return _folders[(int)index - 1];
		}

		public MAPIFolder Add(string name, object type)
		{
			if(name == null || name == "" || name.Contains("\\"))
				throw new COMException("Cannot create the folder.");
			MAPIFolder folder = new MAPIFolder(_session, name, _parent);
			_folders.Add(folder);
			return folder;
		}
	}

	public class Items
	{
		private readonly MAPIFolder _folder;
		internal readonly List<ItemBase> _items = new List<ItemBase>();

		internal Items(MAPIFolder folder)
		{
			_folder = folder;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public object Item(object index)
		{
			return _items[(int)index - 1];
		}

		// The item belongs to this folder, and is stored there at its first Save
		public object Add(object type)
		{
			if((OlItemType)type == OlItemType.olPostItem)
				return new PostItem(_folder);
			// Here any type other than a post gives a MailItem, whereas Outlook creates an item of
			// the type that is asked for.
			return new MailItem(_folder);
		}
	}

	//
	// ItemBase: what every Outlook item type shares here
	//
	public class ItemBase
	{
		private MAPIFolder _folder;
		public MapiObject MAPIOBJECT { get; private set; }
		public Attachments Attachments { get; private set; }
		public UserProperties UserProperties { get; private set; }
		public string Body { get; set; }
		public string HTMLBody { get; set; }
		public string Subject { get; set; }
		public bool UnRead { get; set; }
		public string EntryID { get; private set; }

		internal ItemBase(MAPIFolder folder)
		{
			_folder = folder;
			MAPIOBJECT = new MapiObject();
			Attachments = new Attachments();
			UserProperties = new UserProperties();
		}

		public void Save()
		{
			if(EntryID != null)
				return;
			EntryID = _folder._session.Register(this);
			_folder.Items._items.Add(this);
			// A saved item gets the current user as its sender (PR_SENDER_ENTRYID and
			// PR_SENT_REPRESENTING_ENTRYID)
			byte[] currentUser = new byte[] { 1, 2, 3, 4 };
			MAPIOBJECT.Props[0x0C190102] = currentUser;
			MAPIOBJECT.Props[0x00410102] = currentUser;
		}

		public void Close(OlInspectorClose saveMode)
		{
			if(saveMode == OlInspectorClose.olSave)
				Save();
		}

		public object Move(MAPIFolder destFolder)
		{
			_folder.Items._items.Remove(this);
			destFolder.Items._items.Add(this);
			_folder = destFolder;
			return this;
		}
	}

	public class PostItem : ItemBase
	{
		public OlBodyFormat BodyFormat { get; set; }

		internal PostItem(MAPIFolder folder) : base(folder)
		{
		}
	}

	public class MailItem : ItemBase
	{
		public OlBodyFormat BodyFormat { get; set; }
		public string MessageClass { get; set; }

		internal MailItem(MAPIFolder folder) : base(folder)
		{
			MessageClass = "IPM.Note";
		}
	}

	public class AppointmentItem : ItemBase
	{
		public string Location { get; set; }

		internal AppointmentItem(MAPIFolder folder) : base(folder)
		{
		}
	}

	public class MeetingItem : ItemBase
	{
		internal MeetingItem(MAPIFolder folder) : base(folder)
		{
		}
	}

	public class Attachments
	{
		private readonly List<Attachment> _attachments = new List<Attachment>();

		public int Count
		{
			get { return _attachments.Count; }
		}

		public Attachment Item(object index)
		{
			return _attachments[(int)index - 1];
		}

		// The file's bytes are copied into the item at once
		public Attachment Add(object source, object type, object position, object displayName)
		{
			Attachment attachment = new Attachment();
			attachment.DisplayName = (string)displayName;
			attachment.Data = File.ReadAllBytes((string)source);
			_attachments.Add(attachment);
			return attachment;
		}
	}

	public class Attachment
	{
		public string DisplayName;
		public byte[] Data;
	}

	public class UserProperties
	{
		private readonly Dictionary<string, UserProperty> _properties = new Dictionary<string, UserProperty>();

		/// <summary>
		/// Here addToFolderFields and displayFormat are ignored, whereas Outlook can also add the
		/// property to the folder's fields.
		/// </summary>
		public UserProperty Add(string name, OlUserPropertyType type, object addToFolderFields, object displayFormat)
		{
			UserProperty property = new UserProperty();
			property.Type = type;
			_properties[name] = property;
			return property;
		}

		public UserProperty Find(string name)
		{
			UserProperty property;
			_properties.TryGetValue(name, out property);
			return property;
		}
	}

	public class UserProperty
	{
		public OlUserPropertyType Type;
		public object Value { get; set; }
	}

	public class Explorer
	{
		public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }
		public MAPIFolder CurrentFolder { get; private set; }

		internal Explorer(MAPIFolder folder)
		{
			CurrentFolder = folder;
			CommandBars = new Microsoft.Office.Core.CommandBars();
		}
	}

	//
	// What MAPI's native stand-ins (mapi.c) call on an item's MAPIOBJECT, in this order
	//
	[ComVisible(true), Guid("5B1E2C7A-93D4-4F60-8A2B-6C0D1E2F3A4B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMapiProps
	{
		[PreserveSig] int SetString(uint tag, [MarshalAs(UnmanagedType.LPStr)] string value);
		[PreserveSig] int SetLong(uint tag, long value);
		[PreserveSig] int Delete(uint tag);
		[PreserveSig] int SetMeeting(long startTime, long endTime, [MarshalAs(UnmanagedType.LPStr)] string location);
	}

	//
	// MapiObject: an item's MAPI properties by tag, and its meeting's start, end and location
	//
	[ComVisible(true)]
	public class MapiObject : IMapiProps
	{
		public readonly Dictionary<uint, object> Props = new Dictionary<uint, object>();
		public long MeetingStart;
		public long MeetingEnd;
		public string MeetingLocation;

		public int SetString(uint tag, string value)
		{
			Props[tag] = value;
			return 0;
		}

		public int SetLong(uint tag, long value)
		{
			Props[tag] = value;
			return 0;
		}

		public int Delete(uint tag)
		{
			Props.Remove(tag);
			return 0;
		}

		public int SetMeeting(long startTime, long endTime, string location)
		{
			MeetingStart = startTime;
			MeetingEnd = endTime;
			MeetingLocation = location;
			return 0;
		}
	}
}
