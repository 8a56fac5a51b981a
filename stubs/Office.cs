// Stand-in for Office's command bars (Microsoft.Office.Core) and for the interface through which
// Office loads an add-in (Extensibility). Both belong to the host program; this keeps only the
// members that the add-in calls and that its test and example read back.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
	public enum MsoBarPosition { msoBarTop = 1 }

	public class CommandBars
	{
		private readonly List<CommandBar> _bars = new List<CommandBar>();

		public int Count
		{
			get { lock(_bars) return _bars.Count; }
		}

		public CommandBar this[int index]
		{
			get { lock(_bars) return _bars[index - 1]; }
		}

		public CommandBar Add(object name, object position, object menuBar, object temporary)
		{
			CommandBar bar = new CommandBar();
			bar.Name = (string)name;
			lock(_bars) _bars.Add(bar);
			return bar;
		}
	}

	public class CommandBar
	{
		public string Name;
		public bool Visible;
	}
}

namespace Extensibility
{
	public enum ext_ConnectMode { ext_cm_Startup = 1 }
	public enum ext_DisconnectMode { ext_dm_HostShutdown = 0 }

	public interface IDTExtensibility2
	{
		void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom);
		void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom);
		void OnAddInsUpdate(ref Array custom);
		void OnStartupComplete(ref Array custom);
		void OnBeginShutdown(ref Array custom);
	}
}
