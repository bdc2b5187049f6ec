// Stand-in for the Milestone XProtect MIP SDK (VideoOS.Platform.Client): the view-item classes the
// Smart Client hosts. A view item's properties live in memory and are saved to a file that the
// host loads again at its next start, as the Smart Client keeps them with the view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
	public abstract class ViewItemPlugin
	{
		public abstract void Init();
		public abstract void Close();
		public abstract Guid Id { get; }
		public abstract Image Icon { get; }
		public abstract string Name { get; }
		public abstract ViewItemManager GenerateViewItemManager();
	}

	public abstract class ViewItemManager
	{
		private Dictionary<string, string> _properties = new Dictionary<string, string>();
		private string _propertiesFile;

		protected ViewItemManager(string name)
		{
		}

		// the Smart Client's part: read the saved properties (one key=value a line), if any
		public void LoadProperties(string propertiesFile)
		{
			_propertiesFile = propertiesFile;
			if (File.Exists(propertiesFile))
			{
				_properties = File.ReadAllLines(propertiesFile).Where(line => line.Contains("="))
					.ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
			}
		}

		public virtual void PropertiesLoaded()
		{
		}

		public abstract ViewItemUserControl GenerateViewItemUserControl();

		public string GetProperty(string key)
		{
			string value;
			return _properties.TryGetValue(key, out value) ? value : null;
		}

		public void SetProperty(string key, string value)
		{
			_properties[key] = value;
		}

		public void SaveProperties()
		{
			if (_propertiesFile != null)
			{
				File.WriteAllLines(_propertiesFile, _properties.Select(p => p.Key + "=" + p.Value));
			}
		}
	}

	public class ViewItemUserControl : UserControl
	{
		public virtual void Init()
		{
		}

		public virtual void Close()
		{
		}
	}

	public class ClientControl
	{
		public const string EmbeddedCameraFQIDProperty = "EmbeddedCameraFQID";

		private static readonly ClientControl _instance = new ClientControl();

		public static ClientControl Instance
		{
			get { return _instance; }
		}

		public Theme Theme { get; } = new Theme();

		// the stand-in has one theme that never changes, so there is nothing to apply again
		public void RegisterUIControlForAutoTheming(Control control)
		{
		}
	}

	public class Theme
	{
		public Color ViewItemHeaderColor { get; } = Color.FromArgb(220, 220, 220);
		public Color ViewItemHeaderTextColor { get; } = Color.Black;
	}
}
