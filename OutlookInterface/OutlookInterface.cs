using System;
using System.Reflection;
using System.Collections;
using System.Web;
using System.IO;
using System.Runtime.InteropServices ;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using RssPopper.InputInterface;
using RssPopper.Helpers;

namespace OutlookInterface
{
	//
	// OutlookBridge is a class that communicates with Outlook 2003/2007
	//
	public class OutlookBridge : OutputInterface, IDisposable
	{
		/// <summary>
		/// ProcessNewItem handles PostItem, MailItem and MeetingItem only.
		/// </summary>
		public enum OutlookItemType
		{ 
		    PostItem = 0, 
		    MailItem = 1,
            AppointmentItem = 2,
            MeetingItem = 3
		};

		// Dispose stuff
		private bool disposed = false;
		
		// Members
		private object vEmpty = System.Reflection.Missing.Value ;
		/// <summary>
		/// Stays 0 when the version string cannot be parsed.
		/// </summary>
		int _majorOutlookVersion = 0;

		private Outlook.Application     _oApp = null; //Outlook application
		private Outlook._NameSpace       _oSession = null;
		ILog                                            log = new ILog("OutlookBridge");
		string                                          _defaultFolder = null; // If this is set, this folder will be used for output
		/// <summary>
		/// Keyed by the cleaned path, with no leading \\ and no trailing \; values are FolderInfo.
		/// </summary>
		Hashtable                                       _folderIdLookup;

		#region MAPI API functions, used for fixing the message, filling message properties

		//
		// MAPI API calls
		//

		// This one has no counterpart in MapiDefs.cs, and this doc says nothing about
		// what the int in the function prototype does... I guess it's some 64bit alignment
		// stuff
		[DllImport("MAPI32.DLL", EntryPoint="MAPIInitialize")]
		private static extern int MAPIInitialize(int sendZeroHere) ;
		[DllImport("MAPI32.DLL", EntryPoint="MAPIUninitialize")]
		private static extern int MAPIUninitialize();
		
		/// <summary>
		/// Strings are marshalled as ANSI, matching the _A property tags used with them.
		/// </summary>
		[DllImport("MAPIProp.DLL", EntryPoint="SetMapiProp", CharSet=CharSet.Ansi)]
		internal extern static int SetMapiProp(
		    [In, MarshalAs(UnmanagedType.IUnknown)] object    mapiObject, 
		    uint    propTag, 
		    string  propValue) ;
		
		/// <summary>
		/// FILETIME values and other integers are sent as 64-bit values.
		/// </summary>
		[DllImport("MAPIProp.DLL", EntryPoint="SetMapiProp")]
		internal extern static int SetMapiProp(
		    [In, MarshalAs(UnmanagedType.IUnknown)] object    mapiObject, 
		    uint    propTag, 
		    long    propValue) ;

		internal static int SetMapiProp(object mapiObject, uint propTag, bool propValue) {
		    // false is sent as 0 and true as 1 through the long overload.
		    if(!propValue) return SetMapiProp(mapiObject, propTag, 0) ;
		    return SetMapiProp(mapiObject, propTag, 1L) ;
		}
		
		[DllImport("MAPIProp.DLL", EntryPoint="DeleteMapiProp")]
		private extern static int DeleteMapiProp(
		    [In, MarshalAs(UnmanagedType.IUnknown)] object    mapiObject, 
		    uint    propTag) ;
		
		[DllImport("MAPIProp.DLL", EntryPoint="SubmitMessage")]
		private extern static int SubmitMessage(
		    [In, MarshalAs(UnmanagedType.IUnknown)] object    mapiObject) ;
		
		[DllImport("MAPIProp.DLL", EntryPoint="SetMeetingProp", CharSet=CharSet.Ansi)]
		private extern static int SetMeetingProp(
		    [In, MarshalAs(UnmanagedType.IUnknown)] object    mapiObject, 
		    long startTime, 
		    long endTime, 
		    string location,
		    int unique
		    ) ;
		#endregion MAPI API functions, used for fixing the message, filling message properties

		//
		// OutlookBridge Constructor
		//
		public OutlookBridge(Outlook.Application oApp)
		{
			_oApp = oApp;
			Init();
		}
		
		 //Construction of the Outlook Connection
		public OutlookBridge()
		{			
			try
			{
			    _oApp = new Outlook.Application();
			}
			catch
			{
				string msg = "Failed to locate Microsoft Outlook, or unsupported Outlook version.\n" +
				             "Please consult http://www.product-site.example for the list of supported versions";
				
				MessageBox.Show(msg, "Error");
				// On failure the process exits, so this constructor never returns without an
				// application.
				Environment.Exit(-1);
			}

			Init();
		}
		public string FolderSeperator
		{
			get
			{
				return "\\";
			}
		}

		public bool IsValidFolderForMessages(string folder)
		{
			if(folder == "" || folder == null)
			    return false;

			if(folder.StartsWith("\\\\"))
			    folder = folder.Replace("\\\\","");

			if (folder.EndsWith("\\"))
			    folder = folder.TrimEnd("\\".ToCharArray());

			// After cleaning, "\\Mailbox\RSS" gives two segments and is valid, while "\\Mailbox"
			// gives one and is not.
			string[] arr = folder.Split("\\".ToCharArray());
			if(arr.Length < 2)
			    return false;
			return true;
		}

		public void SetDefaultFolder(string defaultFolder)
		{
			log.Debug("Switching default destination folder to : " + defaultFolder);
			_defaultFolder = defaultFolder;
		}
		
		//
		// Init
		//
		private void Init()
		{
			_folderIdLookup = new Hashtable();

			// Get major Outlook version
			try
			{
				// For example, "12.0.4518" gives 12. A version with no dot makes Substring throw,
				// which leaves 0, and 0 turns off the HTML body steps below.
				string fullVersion = _oApp.Version;
				int pos = fullVersion.IndexOf(".");
				string majVer = fullVersion.Substring(0,pos);
				_majorOutlookVersion = int.Parse(majVer);
			}
			catch
			{
				_majorOutlookVersion = 0;
			}
			
			// The session is opened and MAPI is initialised before any SetMapiProp call. Dispose
			// undoes both.
			_oSession = _oApp.GetNamespace("MAPI");
			_oSession.Logon(null, null, true,true);
				
			// Paired with MAPIUninitialize in Dispose.
			MAPIInitialize(0);
		}


		//
		// GetFullFolderPath
		//
		public static string GetFullFolderPath(Outlook.MAPIFolder folder)
		{
			// Walks up through Parent until it reaches a non-folder, building
			// "\\Store\Folder\Sub".
			string path = folder.Name;
			object o = folder.Parent;
			while (o is Outlook.MAPIFolder && o != null)
			{
				Outlook.MAPIFolder f = (Outlook.MAPIFolder)o;

				path = f.Name + "\\" + path ;

				o = f.Parent;
			}

			path = "\\\\" + path;
			return path;
		}

		//
		// GetTargetMAPIFolderRec
		// 
		private void GetTargetMAPIFolderRec(string[] destFolderTree, int pos, Outlook.MAPIFolder currentFolder, 
			out string targetFolderID, out string targetStoreID)
		{
			// Target folder found : No More sub-folders to process
			if(destFolderTree.Length <= pos)
			{
				targetFolderID = currentFolder.EntryID;
				targetStoreID = currentFolder.StoreID;
				return;
			}

			// Get destination folder sub-folder list
			Outlook.Folders subFolders = currentFolder.Folders ;

			// Parse destinationFolder string to get the first sub-folder to select among the sub-folder list
			string f = System.Web.HttpUtility.UrlDecode(destFolderTree[pos]);

			Outlook.MAPIFolder targetFolder = null;
			// Loop through the subfolder list to find the desired one
			for(int n=1; n <= subFolders.Count; n++)
			{
				Outlook.MAPIFolder subFolder = subFolders.Item(n);

				// The comparison ignores case and the loop does not stop, so with several matches
				// the last one is used.
				if(subFolder.Name.ToUpper() == f.ToUpper())
				{
					targetFolder = subFolder;
				}
			}

			// The folder could not be found, so create one
			if(targetFolder == null)
			{
				try
				{
					targetFolder = subFolders.Add(f, System.Reflection.Missing.Value);
				}
				catch(Exception e)
				{
					// On failure the item goes to the deepest folder that exists; nothing is
					// thrown.
					log.Error("Failed to create Outlook folder " + f + ". Exception: " + e.ToString());

					// Revert to the deepest existing folder
					targetFolderID = currentFolder.EntryID;
					targetStoreID = currentFolder.StoreID;
					return;
				}
			}

			GetTargetMAPIFolderRec(destFolderTree, pos+1, targetFolder, out targetFolderID, out targetStoreID);
		}

		//
		// GetTargetMAPIFolder
		//
		private void GetTargetMAPIFolder(string destinationFolder, 
			out string targetFolderID, 
			out string targetStoreID)
		{
			// If destinationFolder string is not lead, get the default folder
			string folderStr = destinationFolder;
			// An empty or null destination means the default folder.
			if(folderStr == "" || folderStr == null)
			{
				folderStr = GetDefaultFolder();
			}

			// Clean folder string
			if(folderStr.StartsWith("\\\\"))
			    folderStr = folderStr.Replace("\\\\","");

			if(folderStr.EndsWith("\\"))
				folderStr = folderStr.TrimEnd("\\".ToCharArray());


			// Check if folder id is registered in the lookup hashtable
			if(_folderIdLookup.Contains(folderStr))
			{
				FolderInfo folderInfo = (FolderInfo)_folderIdLookup[folderStr];

				// Check if folder exist at such id
				try
				{
					Outlook.MAPIFolder targetFolder = _oSession.GetFolderFromID(folderInfo.FolderID, folderInfo.StoreID);

					if(targetFolder != null)
					{
						
						string cachedFolderStr = GetFullFolderPath(targetFolder);

						
						string cachedFolderStrClean = cachedFolderStr;
						// Clean folder string
						if(cachedFolderStrClean.StartsWith("\\\\"))
							cachedFolderStrClean = cachedFolderStrClean.Replace("\\\\","");
						// The cached id is reused only when it still resolves to the same full
						// path, so a folder that was renamed or moved is looked up again. If the
						// earlier lookup fell back to a parent folder, the paths differ, so
						// creation is retried on each call.
						if(cachedFolderStrClean == folderStr)
						{
							// OK, the registered id points to an existing folder, reuse this id
							targetFolderID = folderInfo.FolderID;
							targetStoreID = folderInfo.StoreID;
							log.Debug("Found folder " + cachedFolderStr + " in folder cache");
							return;
						}
					}
				}
				catch{}// Keep on going...
			}


			// Split folder string as folder name elements
			string[] fs = folderStr.Split("\\".ToCharArray());

			// folder must contain at least \\InfoStore\Folder
			if(fs.Length < 2)
			    throw new System.Exception("Target folder must contain at least InfoStore & Folder: " +
				destinationFolder);

			// Parse destinationFolder string... 1st element should be Info Store Name
			string infoStoreStr = System.Web.HttpUtility.UrlDecode(fs[0]);
		
			// Get the list of existing infoStore
			Outlook.MAPIFolder targetInfoStore = null;
			Outlook.Folders infoStoreList = _oSession.Folders;

			for(int n=1; n <= infoStoreList.Count; n++)
			{
				Outlook.MAPIFolder infoStore = infoStoreList.Item(n);

				if(infoStore.Name.ToUpper() == infoStoreStr.ToUpper())
				{
					targetInfoStore = infoStore;
				}
			}

			// If the infoStore cannot be found, give up
			if(targetInfoStore == null)
			{
				// The store is never created, only subfolders below it.
				throw new System.Exception("Failed to find target InfoStore: " + fs[0]);
			}


			// Get the target folder ID, create the tree if necessary
			GetTargetMAPIFolderRec(fs, 1, targetInfoStore, out targetFolderID, out targetStoreID);

			// Register the folder id into the hashtable
			_folderIdLookup[folderStr] = new FolderInfo(targetFolderID, targetStoreID);
		}


		//
		// AddAttachment
		//
		private void AddAttachment(OutlookItem outlookItem, Attachment rssAttachment)
		{		
			byte[] data = rssAttachment.Data;
			string attachmentFileName = null;
			FileStream fs = null;
			// The temp file is named after the attachment, and FileMode.Create overwrites any file
			// of the same name.
			attachmentFileName = Path.Combine(Path.GetTempPath(), rssAttachment.FileName);
			
			// Truncate the file name is it is too long, under 4K including path length
			if (attachmentFileName.Length > 250)
			{
				// A path over 250 characters is swapped for a GUID name. The display name given to
				// Outlook stays the original file name.
				attachmentFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			}

			fs = new FileStream(attachmentFileName,FileMode.Create);
			fs.Write(data,0,data.Length);
			fs.Close();

			Outlook.Attachment outlookAttachment = outlookItem.Attachments.Add(attachmentFileName,
				Outlook.OlAttachmentType.olByValue,1, rssAttachment.FileName);

			OutlookItem.ReleaseObject(outlookAttachment);
			outlookAttachment = null;

			// olByValue copies the contents into the item, so the temp file is no longer needed.
			IOHelper.ForceDelete(attachmentFileName);
		}

		//
		// ProcessNewItem
		//
		public bool ProcessNewItem(FeedItem item)
		{
			// Post Item
			if(item.ItemType == FeedItemType.PostItem)
			{
				return ProcessNewItem(item, OutlookItemType.PostItem);
			}

			// Meeting item
			if(item.ItemType == FeedItemType.MeetingItem)
			{
				return ProcessNewItem(item, OutlookItemType.MeetingItem);
			}

			throw new System.ArgumentException("Unsupported feed item type: " + item.ItemType);
		}

		//
		// ProcessNewItem
		//
		public bool ProcessNewItem(FeedItem item, OutlookItemType  outlookItemType)
		{
			// Lock down this part of the code.
			// This is maybe not required, but let's be careful
			lock(this)
			{
	            // Only null is redirected here. An empty string goes to the default folder in
	            // GetTargetMAPIFolder.
	            if(item.DestinationFolder == null)
                    item.DestinationFolder = this.GetDefaultFolder() + "\\RSS Popper Errors";
				
				// Find the Destination folder
				string targetFolderID;
				string targetStoreID;

                GetTargetMAPIFolder(item.DestinationFolder, out targetFolderID, out targetStoreID);

				// Retrieve the destination MAPI folder instance
				Outlook.MAPIFolder targetFolderRef = _oSession.GetFolderFromID(targetFolderID, targetStoreID);

				// Create an empty Post in the taget folder
				OutlookItem outlookItem = null;

				switch(outlookItemType)
				{
					case OutlookItemType.PostItem:
						outlookItem = new PostItem(targetFolderRef.Items.Add(Outlook.OlItemType.olPostItem) as Outlook.PostItem);
						break;
					case OutlookItemType.MailItem:
						outlookItem = new MailItem(targetFolderRef.Items.Add(Outlook.OlItemType.olMailItem) as Outlook.MailItem);
						break;
                    case OutlookItemType.MeetingItem:
						// A meeting request is created as a mail item with the meeting request
						// message class, not as an Outlook meeting item.
						MailItem meetingMailItem = new MailItem(targetFolderRef.Items.Add(Outlook.OlItemType.olMailItem) as Outlook.MailItem);
						meetingMailItem.MessageClass = "IPM.Schedule.Meeting.Request";
						outlookItem = meetingMailItem;

						// Fill up the MAPI properties for the MAPI call
						MapiDefs MapiDef = new MapiDefs();

                        // The following properties have to be set before the meeting properties and on an
                        // unpublished item
                        outlookItem.Save();
                        // The meeting path casts the feed item to CalendarItem, so a meeting must
                        // come from a CalendarItem or this throws InvalidCastException.
                        SetMapiProp(outlookItem.MAPIOBJECT, MapiDef.PR_MEETING_ALL_DAY_EVENT, ((CalendarItem) item).SingleEventDateTime.AllDayEvent);
                        SetMapiProp(outlookItem.MAPIOBJECT, MapiDef.PR_PROCESSED, true);
                        // Times are passed as FILETIME values, which ToFileTime converts to UTC.
                        // The last argument keeps only the low 32 bits of the current tick count.
                        SetMeetingProp(outlookItem.MAPIOBJECT, ((CalendarItem) item).SingleEventDateTime.StartTime.ToFileTime(), ((CalendarItem) item).SingleEventDateTime.EndTime.ToFileTime(), ((CalendarItem) item).Location, (int) System.DateTime.Now.Ticks) ;                        
                        SetMapiProp(outlookItem.MAPIOBJECT, MapiDef.PR_MEETING_REMAINDER_SET, ((CalendarItem) item).Remainder.IsSet);

                        if (((CalendarItem) item).Remainder.IsSet)
                        {
                            SetMapiProp(outlookItem.MAPIOBJECT, MapiDef.PR_MEETING_REMAINDER_MINUTES_BEFORE_START, ((CalendarItem) item).Remainder.MinutesBeforeStart);
                            // The reminder time is the meeting start; the lead time goes in the
                            // separate minutes property.
                            SetMapiProp(outlookItem.MAPIOBJECT, MapiDef.PR_MEETING_REMAINDER_TIME, ((CalendarItem) item).SingleEventDateTime.StartTime.ToFileTime());
                        }

                        outlookItem.Save();
						
						break;
					default:
						// AppointmentItem and any other type fall here.
						throw new Exception("Unhandled outlook item type: " + outlookItemType.ToString());
				}
				

				// Clear out all contents before setting the body		
				if(_majorOutlookVersion >= 10)
				{
					outlookItem.HTMLBody = "";
					outlookItem.Body = "";
				}

				string htmlBody = item.HtmlMessageBody;

				// Attachments are walked in this sorted order, and each image substitution edits
				// htmlBody in place, so the Position offsets below depend on this order.
				item.Attachments.Sort();


				// Add attachments
				foreach(Attachment attachment in item.Attachments)
				{
					// Normalize the attachment name
					attachment.FileName = attachment.FileName.Replace("%","_");
					attachment.FileName = attachment.FileName.Replace("=","_");
					attachment.FileName = RssPopper.Helpers.StringHelper.ToValidFileName(attachment.FileName);

					
					// Duplicated data is not attached a second time, but its image link is still
					// rewritten to point at the attachment name.
					if(!attachment.DuplicatedData)
					{
						AddAttachment(outlookItem, attachment);					
					}

					// If the attachment is an image, replace the src="xyz.abc" with src="cid:<attachmentname.ext>"
					if(attachment is EmbeddedImageAttachment)
					{
						EmbeddedImageAttachment embeddedImageAttachment = (EmbeddedImageAttachment)attachment;

						// The span replaced starts at Position and is CurrentImgTagLink.Length
						// characters long, and the replacement brings its own quotes. For example,
						// in <img src="a.png">, Position 9 and the link "a.png" (7 characters with
						// quotes) give <img src="cid:a.png">. Each earlier replacement shifts
						// later offsets, so Position values must fit the order the sort gave.
						htmlBody = htmlBody.Substring(0, embeddedImageAttachment.Position) + 
							       "\"cid:" + embeddedImageAttachment.FileName + "\"" +
							       htmlBody.Substring(embeddedImageAttachment.Position + embeddedImageAttachment.CurrentImgTagLink.Length);
					}
				}


				// We need to save to be able to fix the post
				outlookItem.Save();

				// FixPost works on the saved MAPI object. The subject and the final HTML body are
				// set only after its changes are saved.
				FixPost(outlookItem.MAPIOBJECT, item.Author, item.PublicationDate, item.Conversation);

				// Must save to take onto account the several changes made by the fixing function
				outlookItem.Save();

				// Must do that a 2nd time after FixPost... no kidding
				outlookItem.Save();

				outlookItem.Subject = item.GetCleanTitle();
				if(_majorOutlookVersion >= 10)
					outlookItem.BodyFormat = Outlook.OlBodyFormat.olFormatHTML;

				try
				{
					// If setting the HTML body fails, the item is still published with whatever
					// body it holds.
					outlookItem.HTMLBody = htmlBody;
				}
				catch
				{
					// For some weird cases (on Vista only?) happens, but that allows to
					// ignore the issue (in appearance at least...)
				}


				// The third argument also adds the field to the folder, so FeedID and
				// PublicationDate can be shown as columns.
				Outlook.UserProperty feedIDProperty = outlookItem.UserProperties.Add("FeedID", Outlook.OlUserPropertyType.olText, true, System.Reflection.Missing.Value);
				feedIDProperty.Value = item.FeedID;				

				Outlook.UserProperty pubDateProperty = outlookItem.UserProperties.Add("PublicationDate", Outlook.OlUserPropertyType.olDateTime, true, System.Reflection.Missing.Value);
				pubDateProperty.Value = item.PublicationDate;
				
				// The entry id is read before Publish and used to reopen the item after its
				// wrappers are released.
				string postEntryID = outlookItem.EntryID;

				// Post the item in the target folder : Don't forget to save :)
                outlookItem.Save();
				outlookItem.Publish(targetFolderRef);

				// Release the user properties
				OutlookItem.ReleaseObject(feedIDProperty);
				feedIDProperty = null;

				OutlookItem.ReleaseObject(pubDateProperty);
				pubDateProperty = null;

				// Dispose of the post in that folder
                outlookItem.Dispose();

				switch(outlookItemType)
				{
					case OutlookItemType.PostItem:
						// Reopening from the id gives a fresh instance on which UnRead is set and
						// saved. Meeting requests are not reopened.
						outlookItem = new PostItem(_oSession.GetItemFromID(postEntryID, targetStoreID) as Outlook.PostItem);
						break;
					case OutlookItemType.MailItem:
						outlookItem = new MailItem(_oSession.GetItemFromID(postEntryID, targetStoreID) as Outlook.MailItem);
						break;
					case OutlookItemType.MeetingItem:
						outlookItem = null;
						break;
					default:
						throw new Exception("Unhandled outlook item type: " + outlookItemType.ToString());
				}


				if(outlookItem != null)
				{
					outlookItem.UnRead = true;
					outlookItem.Save();
					// Dispose of the post in that folder
					outlookItem.Dispose();
				}

				// Used to force cleanup the Outlook interop dispose, which otherwise remains hang up
				// after the DLL has been deallocated ! (leading to an 'Object already disposed' exception on
				// termination...)
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();

				return true;
			} // End of the 'lock' section
		}

		//
		// FixPost
		//
		public void FixPost(object MAPIOBJECT, string author, DateTime pubDate, string conversation)
		{
			// Fill up the MAPI properties for the MAPI call
			MapiDefs MapiDef = new MapiDefs();

			// use a try catch to avoid part of the properties being NOT set

			try
			{
				// Set the creation and submission time and other various props
				SetMapiProp(MAPIOBJECT, MapiDef.PR_CLIENT_SUBMIT_TIME, pubDate.ToFileTime()) ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_CREATION_TIME, pubDate.ToFileTime()) ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_MESSAGE_DELIVERY_TIME, pubDate.ToFileTime()) ;

				// The sender becomes the feed author, with an SMTP type and an empty address.
				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENDER_NAME_A, author) ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENDER_ADDRTYPE_A, "SMTP") ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENDER_EMAIL_ADDRESS_A, "") ;

				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENT_REPRESENTING_NAME_A, author) ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENT_REPRESENTING_ADDRTYPE_A, "SMTP") ;
				SetMapiProp(MAPIOBJECT, MapiDef.PR_SENT_REPRESENTING_EMAIL_ADDRESS_A, "") ;

				// Clean these properties 
				DeleteMapiProp(MAPIOBJECT, MapiDef.PR_SENT_REPRESENTING_ENTRYID);
				DeleteMapiProp(MAPIOBJECT, MapiDef.PR_SENDER_ENTRYID);

				if(conversation != null && conversation != "")
				{
					// Set the conversation thread
					SetMapiProp(MAPIOBJECT, MapiDef.PR_CONVERSATION_TOPIC_A, conversation) ;
				}
			}
			catch(Exception e)
			{
				// One try covers every property, so a throw skips the rest of them. It is logged
				// and the caller carries on.
				log.Error("Failed to fix e-mail properties. Exception: " + e.ToString());
			}
		}

		//
		// PickFolder
		//
		public string PickFolder()
		{
			Outlook.MAPIFolder folder = _oSession.PickFolder();
			if(folder == null)
			    return null;


			return GetFullFolderPath(folder);
		}
	

		//
		// GetDefaultFolder
		//
		public string GetDefaultFolder()
		{
			// If the default folder was not set yet, we assume that we want to save the
			// data in the 'RSS' folder, along with 'Inbox', 'Sent items', ...

			// Otherwise, use the folder returned by SetDefaultFolder
			if(_defaultFolder != null && _defaultFolder != "")
				return _defaultFolder;
			
			Outlook.MAPIFolder defaultFolder = _oSession.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
			string folderPath = GetFullFolderPath(defaultFolder);
			// For example, "\\Mailbox\Inbox" gives "\\Mailbox\RSS", a sibling of the inbox.
			int pos = folderPath.LastIndexOf("\\");
			folderPath = folderPath.Substring(0, pos);
			return folderPath + "\\RSS";
		}

		//
		// Dispose
		//
		public void Dispose()
		{
			// Already disposed ?
			if(!disposed)
			{
				// Set first so that a second call, including the one from the finalizer, does
				// nothing.
				disposed = true;

				if(_oSession != null)
				{
					_oSession.Logoff();
					_oSession = null;
				}
				if(_oApp != null)
				{
					// Quits Outlook even when the application object was supplied by the caller.
					_oApp.Quit();
					_oApp = null;
				}

				MAPIUninitialize();
			}
		}

		//
		// IsOffline
		//
		public bool IsOffline()
		{
			try
			{
				return _oSession.Offline;
			}
			catch(Exception e)
			{
				log.Error("Failed to check Offline state. Exception: " + e.ToString());
				// On failure the session is treated as online.
				return false; // hope this is the good default value
			}
		}

		//
		// Destructor
		//
		~OutlookBridge()
		{
			Dispose();
		}

	}


	
	//
	// OutlookItem
	// 
	public abstract class OutlookItem : IDisposable
	{
		private object                           _mapiObject;
		private Outlook.Attachments              _attachments;
		private Outlook.UserProperties			  _userProperties;

		protected abstract object MAPIOBJECT_Internal { get ; }
		protected abstract Outlook.Attachments Attachments_Internal { get ; }
		protected abstract Outlook.UserProperties UserProperties_Internal { get ; }


		// Abstract interface common to all Outlook item types
		public abstract string Body { get ; set ; }
		public abstract string HTMLBody { get ; set ; }
		public abstract string Subject { get ; set ; }
		public abstract bool UnRead { get ; set ; }
		public abstract Outlook.OlBodyFormat BodyFormat { get ; set ; }
		public abstract string EntryID { get ; }

		public abstract void Close(Outlook.OlInspectorClose saveMode);
		public abstract void Publish(Outlook.MAPIFolder dstFolder);
		public abstract void Save();

		protected OutlookItem()
		{
			_mapiObject = null;
			_attachments = null;
			_userProperties = null;
		}
		
        /// <summary>
        /// Each COM object is fetched once and cached, so Dispose can release the same instance.
        /// </summary>
        public object MAPIOBJECT
        {
            get
            {
                if(_mapiObject == null)
                    _mapiObject = MAPIOBJECT_Internal;
                return _mapiObject;
            }
        }

        public Outlook.Attachments Attachments
        {
            get
            {
                if(_attachments == null)
                    _attachments = Attachments_Internal;
                return _attachments;
            }
        }

        public Outlook.UserProperties UserProperties
        {
            get
            {
                if(_userProperties == null)
                    _userProperties = UserProperties_Internal;
                return _userProperties;
            }
        }

		public virtual void Dispose()
        { 
		    ReleaseObject(_mapiObject) ;
            _mapiObject = null ;

		    ReleaseObject(_attachments) ;
            _attachments = null ;

		    ReleaseObject(_userProperties) ;
            _userProperties = null ;
		}

		/// <summary>
		/// Releases until the count reaches zero, so any other holder of the same wrapper can no
		/// longer use it. Errors are ignored.
		/// </summary>
		public static void ReleaseObject(object o)
		{
		    try
			{
		        if(o != null) 
				{
					while(System.Runtime.InteropServices.Marshal.ReleaseComObject(o) > 0) ;
				}
			}
			catch
			{
			}
		}
	}
		
	//
	// Outlook.MailItem wrapper
	//
	public class MailItem : OutlookItem
	{
        protected override object MAPIOBJECT_Internal 
        { 
            get { return _mailItem.MAPIOBJECT; } 
        }

        protected override Outlook.Attachments Attachments_Internal  
        { 
            get { return _mailItem.Attachments; } 
        }


        public override string Body 
        {
            get { return _mailItem.Body; } 
            set { _mailItem.Body = value; } 
        }

        public override string HTMLBody 
        { 
            get { return _mailItem.HTMLBody; } 
            set { _mailItem.HTMLBody = value; } 
        }

        public override string Subject 
        { 
            get { return _mailItem.Subject; } 
            set { _mailItem.Subject = value; } 
        }

        public override bool UnRead 
        { 
            get { return _mailItem.UnRead; } 
            set { _mailItem.UnRead = value; } 
        }

        protected override Outlook.UserProperties UserProperties_Internal 
        { 
            get { return _mailItem.UserProperties; } 
        }

        public override Outlook.OlBodyFormat BodyFormat 
        { 
            get { return _mailItem.BodyFormat; } 
            set { _mailItem.BodyFormat = value; } 
        }

        public override string EntryID 
        { 
            get { return _mailItem.EntryID; } 
        }

        public string MessageClass 
        { 
            set { _mailItem.MessageClass = value; } 
            get { return _mailItem.MessageClass; }
        }

		// Members
		private Outlook.MailItem     _mailItem;

		//
		// Constructor
		//
		public MailItem(Outlook.MailItem mailItem)
		{
			_mailItem = mailItem;
		}

		//
		// Publish
		//
		public override void Publish(Outlook.MAPIFolder dstFolder)
		{
			// Moves the item into the given folder.
			_mailItem.Move(dstFolder);
		}
		
		//
		// Save
		//
		public override void Save()
		{
			_mailItem.Save();
		}

		//
		// Close
		//
		public override void Close(Outlook.OlInspectorClose saveMode)
		{
			_mailItem.Close(saveMode);
		}

        //
        // Dispose
        //
        public override void Dispose() 
        { 
            base.Dispose() ; 
		    ReleaseObject(_mailItem) ;
            _mailItem = null ;
        }

	} // End class MailItem

	//
	// Outlook.PostItem wrapper
	//
	public class PostItem : OutlookItem
	{
	    private Outlook.PostItem     _postItem ;

		public PostItem(Outlook.PostItem postItem)
		{
			_postItem = postItem;
		}

        protected override object MAPIOBJECT_Internal 
        { 
            get { return _postItem.MAPIOBJECT; } 
        }

        protected override Outlook.Attachments Attachments_Internal 
        { 
            get { return _postItem.Attachments; } 
        }

        public override string Body 
        { 
            get {return _postItem.Body; }
            set { _postItem.Body = value; }
        }

        public override string HTMLBody 
        { 
            get { return _postItem.HTMLBody; } 
            set { _postItem.HTMLBody = value; } 
        }

        public override string Subject 
        { 
            get { return _postItem.Subject; } 
            set { _postItem.Subject = value; } 
        }

        public override bool UnRead 
        { 
            get { return _postItem.UnRead; } 
            set { _postItem.UnRead = value; } 
        }

        public override Outlook.OlBodyFormat BodyFormat 
        { 
            get { return _postItem.BodyFormat; } 
            set { _postItem.BodyFormat = value; } 
        }

        public override string EntryID 
        { 
            get { return _postItem.EntryID; } 
        }

        protected override Outlook.UserProperties UserProperties_Internal 
        { 
            get { return _postItem.UserProperties; } 
        }

        public override void Publish(Outlook.MAPIFolder dstFolder)
        {
        }

	    //
	    // Save
	    //
	    public override void Save()
	    {
	        _postItem.Save();
	    }
	
	    //
	    // Close
	    //
	    public override void Close(Outlook.OlInspectorClose saveMode)
	    {
	        _postItem.Close(saveMode);
	    }

        //
        // Dispose
        //
        public override void Dispose() 
        { 
            base.Dispose() ; 
		    ReleaseObject(_postItem) ;
            _postItem = null ;
        }

	} // End class PostItem

	//
	// Outlook.AppointementItem wrapper
	//
	public class AppointmentItem : OutlookItem
	{
	    private Outlook.AppointmentItem     _calItem ;

		public AppointmentItem(Outlook.AppointmentItem calItem)
		{
			_calItem = calItem;
		}

        protected override object MAPIOBJECT_Internal 
        { 
            get { return _calItem.MAPIOBJECT; } 
        }

        protected override Outlook.Attachments Attachments_Internal 
        { 
            get { return _calItem.Attachments; } 
        }

        public override string Body 
        { 
            get {return _calItem.Body; }
            set { _calItem.Body = value; }
        }

        public override string HTMLBody 
        { 
            // ProcessNewItem sets HTMLBody on every item, so this wrapper cannot be used there.
            get { throw new NotSupportedException() ; } 
            set { throw new NotSupportedException() ; } 
        }

        public override string Subject 
        { 
            get { return _calItem.Subject; } 
            set { _calItem.Subject = value; } 
        }

        public override bool UnRead 
        { 
            get { return _calItem.UnRead; } 
            set { _calItem.UnRead = value; } 
        }

        public override Outlook.OlBodyFormat BodyFormat 
        { 
            get { throw new NotSupportedException() ; }  
            set { throw new NotSupportedException() ; } 
        }

        public override string EntryID 
        { 
            get { return _calItem.EntryID; } 
        }

        protected override Outlook.UserProperties UserProperties_Internal 
        { 
            get { return _calItem.UserProperties; } 
        }

		// Location property
		public string Location
		{
			set { _calItem.Location = value; }
			get { return _calItem.Location; }
		}

        //
        // Publish
        //
        public override void Publish(Outlook.MAPIFolder dstFolder)
        {
			_calItem.Move(dstFolder);
        }

	    //
	    // Save
	    //
	    public override void Save()
	    {
	        _calItem.Save();
	    }
	
	    //
	    // Close
	    //
	    public override void Close(Outlook.OlInspectorClose saveMode)
	    {
	        _calItem.Close(saveMode);
	    }

        //
        // Dispose
        //
        public override void Dispose() 
        { 
            base.Dispose() ; 
		    ReleaseObject(_calItem) ;
            _calItem = null ;
        }

	} // End class AppointmentItem

	//
	// Outlook.MeetingItem wrapper
	//
	public class MeetingItem : OutlookItem
	{
	    private Outlook.MeetingItem     _meetingItem;

		public MeetingItem(Outlook.MeetingItem meetingItem)
		{
			_meetingItem = meetingItem;
		}

        protected override object MAPIOBJECT_Internal 
        { 
            get { return _meetingItem.MAPIOBJECT; } 
        }

        protected override Outlook.Attachments Attachments_Internal 
        { 
            get { return _meetingItem.Attachments; } 
        }

        public override string Body 
        { 
            get {return _meetingItem.Body; }
            set { _meetingItem.Body = value; }
        }

        public override string HTMLBody 
        { 
            get { throw new NotSupportedException() ; } 
            set { throw new NotSupportedException() ; } 
        }

        public override string Subject 
        { 
            get { return _meetingItem.Subject; } 
            set { _meetingItem.Subject = value; } 
        }

        public override bool UnRead 
        { 
            get { return _meetingItem.UnRead; } 
            set { _meetingItem.UnRead = value; } 
        }

        protected override Outlook.UserProperties UserProperties_Internal 
        { 
            get { return _meetingItem.UserProperties; } 
        }

        public override Outlook.OlBodyFormat BodyFormat 
        { 
            get { throw new NotSupportedException() ; }  
            set { throw new NotSupportedException() ; } 
        }

        public override string EntryID 
        { 
            get { return _meetingItem.EntryID; } 
        }

        //
        // Publish
        //
        public override void Publish(Outlook.MAPIFolder dstFolder)
        {
			_meetingItem.Move(dstFolder);
        }

	    //
	    // Save
	    //
	    public override void Save()
	    {
	        _meetingItem.Save();
	    }
	
	    //
	    // Close
	    //
	    public override void Close(Outlook.OlInspectorClose saveMode)
	    {
	        _meetingItem.Close(saveMode);
	    }

        //
        // Dispose
        //
        public override void Dispose() 
        { 
            base.Dispose() ; 
		    ReleaseObject(_meetingItem) ;
            _meetingItem = null ;
        }

	} // End class MeetingItem
}
