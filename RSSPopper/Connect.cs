using System;
using Extensibility;
using Microsoft.Office.Core;
using OutlookInterface;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace RSSPopper
{
	//
	// Connect is the class that Outlook loads to start the add-in
	//
	public class Connect : IDTExtensibility2
	{
		private const string ToolbarCaption = "Feeds";

		private Outlook.Application _oApp = null;
		private OutlookBridge _outlookBridge = null;
		private WaitForUIThread _waitForUIThread = null;
		private CommandBar _toolbar = null;

		//
		// OnConnection: Outlook hands over its application
		//
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			_oApp = (Outlook.Application)application;
			_outlookBridge = new OutlookBridge(_oApp);
		}

		//
		// OnStartupComplete: wait for Outlook's window before adding the toolbar
		//
		public void OnStartupComplete(ref Array custom)
		{
			_waitForUIThread = new WaitForUIThread(this);
		}

		//
		// InitRssPopperToolbar: called on every tick of the waiter; adds the toolbar once
		// Outlook has an active explorer, then stops the waiter
		//
		public void InitRssPopperToolbar()
		{
			lock(this)
			{
				if(_toolbar != null)
					return;

				Outlook.Explorer explorer = _oApp.ActiveExplorer();
				if(explorer == null)
					return;

				_toolbar = explorer.CommandBars.Add(ToolbarCaption, MsoBarPosition.msoBarTop, false, true);
				_toolbar.Visible = true;
				_waitForUIThread.Dispose();
			}
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		//
		// OnBeginShutdown
		//
		public void OnBeginShutdown(ref Array custom)
		{
			if(_waitForUIThread != null)
				_waitForUIThread.Dispose();
		}

		//
		// OnDisconnection
		//
		public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
		{
			if(_outlookBridge != null)
				_outlookBridge.Dispose();
		}
	}
}
