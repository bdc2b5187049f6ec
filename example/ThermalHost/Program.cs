// Example host: it does the Smart Client's part for the Zalnoro Thermal plug-in and no more. It loads
// the site file into the Milestone SDK stand-in, creates the plug-in's definition and its view item,
// restores the view item's saved properties and shows it in a resizable window; closing the window
// closes the view item, the plug-in and the definition, and the process ends.
//   mono ThermalHost.exe [site file]      (default: stubs/site/site.xml)
using System;
using System.IO;
using System.Windows.Forms;
using Thermal;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace ThermalHost
{
	public class SmartClientHost
	{
		public ThermalDefinition Definition = new ThermalDefinition();
		public ViewItemPlugin Plugin;
		public ViewItemManager Manager;
		public ViewItemUserControl Control;
		public Form Window = new Form();

		public SmartClientHost(string siteFile, string propertiesFile)
		{
			Configuration.Instance.LoadSite(siteFile);
			Definition.Init();
			Plugin = Definition.ViewItemPlugins[0];
			Plugin.Init();
			Manager = Plugin.GenerateViewItemManager();
			Manager.LoadProperties(propertiesFile);
			Manager.PropertiesLoaded();
			Control = Manager.GenerateViewItemUserControl();
			Control.Init();

			Window.Text = Plugin.Name;
			Window.ClientSize = Control.Size;
			Control.Dock = DockStyle.Fill;
			Window.Controls.Add(Control);
			Window.FormClosed += (sender, e) =>
			{
				Control.Close();
				Plugin.Close();
				Definition.Close();
			};
		}

		[STAThread]
		public static void Main(string[] args)
		{
			string siteFile = Path.GetFullPath(args.Length > 0 ? args[0] : "stubs/site/site.xml");
			// the Smart Client runs in its own folder, where the plug-in's relative paths lead
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			Application.Run(new SmartClientHost(siteFile, "viewitem.properties").Window);
			// the process ends with the Smart Client, whatever threads the plug-in still has running
			Environment.Exit(0);
		}
	}
}
