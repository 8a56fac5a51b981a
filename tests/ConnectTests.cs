/*
 * Tests that the add-in adds its "Feeds" toolbar only after Outlook shows an explorer window,
 * never adds it twice, and adds nothing once shutdown has begun. Start runs the same connection
 * and startup-complete calls as a host start, and Display opens the Inbox so that an explorer
 * exists.
 */
using System;
using System.Threading;
using Extensibility;
using RSSPopper;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

public class ConnectTests
{
	static Connect Start(Outlook.Application app)
	{
		Connect connect = new Connect();
		// An empty array is passed by ref to the lifecycle calls because those methods take the
		// custom array by reference.
		Array custom = new object[0];
		connect.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
		connect.OnStartupComplete(ref custom);
		return connect;
	}

	static Outlook.Explorer Display(Outlook.Application app)
	{
		app.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).Display();
		return app.ActiveExplorer();
	}

	[Fact]
	public void AddsTheToolbarOnceOutlookHasAWindow()
	{
		Outlook.Application app = new Outlook.Application();
		Outlook.Application stopped = new Outlook.Application();
		Connect connect = Start(app);
		Connect stoppedConnect = Start(stopped);
		Array custom = new object[0];
		stoppedConnect.OnBeginShutdown(ref custom);

		// The first tick comes with no explorer
		Thread.Sleep(2500);
		Outlook.Explorer explorer = Display(app);
		Outlook.Explorer stoppedExplorer = Display(stopped);

		// Polls for at most 50 × 100 ms, about five seconds, so a slow timer tick can still add
		// the toolbar.
		for(int n = 0; n < 50 && explorer.CommandBars.Count == 0; n++)
			Thread.Sleep(100);
		Assert.Equal(1, explorer.CommandBars.Count);
		Assert.Equal("Feeds", explorer.CommandBars[1].Name);
		Assert.True(explorer.CommandBars[1].Visible);

		Thread.Sleep(4500);
		// After further ticks, a direct call must still leave one toolbar, so a second init does
		// not add a duplicate.
		connect.InitRssPopperToolbar();
		Assert.Equal(1, explorer.CommandBars.Count);
		Assert.Equal(0, stoppedExplorer.CommandBars.Count);

		connect.OnBeginShutdown(ref custom);
		connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		// Host shutdown should quit the application exactly once and leave the MAPI namespace
		// logged off.
		Assert.Equal(1, app.QuitCount);
		Assert.False(app.GetNamespace("MAPI").LoggedOn);

		// A tick that was already queued when the waiter was disposed does nothing
		WaitForUIThread waiter = new WaitForUIThread(connect);
		waiter.Dispose();
		// Passes when this call returns without throwing.
		waiter.OnTimer(null);
	}
}
