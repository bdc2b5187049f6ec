// Stand-in for the Milestone XProtect MIP SDK (VideoOS.Platform), the part the Smart Client and
// its recording server serve: the site's items come from a site file that the host loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
	public abstract class PluginDefinition
	{
		public abstract Guid Id { get; }
		public abstract string Name { get; }
		public abstract void Init();
		public abstract void Close();
		public abstract List<ViewItemPlugin> ViewItemPlugins { get; }
	}

	public static class Kind
	{
		public static readonly Guid Camera = new Guid("5135ba21-f1dc-4321-806a-6ce2017343c0");
		public static readonly Guid Metadata = new Guid("5a4b1a3e-0b2c-4f2a-9d1e-7c3d2e1f0a9b");
	}

	public class FQID
	{
		internal FQID(Guid kind, Guid objectId)
		{
			Kind = kind;
			ObjectId = objectId;
		}

		// the string form is the object's id; any other string names no item
		public FQID(string fqid)
		{
			Guid id;
			Guid.TryParse(fqid, out id);
			ObjectId = id;
		}

		public Guid ObjectId { get; private set; }
		public Guid Kind { get; private set; }
	}

	public class Item
	{
		internal List<Item> Related = new List<Item>();

		internal Item(FQID fqid, string name, string recording)
		{
			FQID = fqid;
			Name = name;
			Recording = recording;
		}

		public FQID FQID { get; private set; }
		public string Name { get; private set; }
		internal string Recording { get; private set; }
		internal Guid PluginId { get; set; }

		public List<Item> GetRelated()
		{
			return new List<Item>(Related);
		}
	}

	// The site: cameras and metadata items (each with its recording) and plug-in configuration items.
	// <site>
	//   <camera id="GUID" name="..." recording="file of frames" related="GUID of a metadata item"/>
	//   <metadata id="GUID" name="..." recording="file of documents"/>
	//   <configitem plugin="GUID" kind="GUID" id="GUID" name="..."/>
	// </site>
	// Recordings are named relative to the site file.
	public class Configuration
	{
		private static readonly Configuration _instance = new Configuration();
		private List<Item> _items = new List<Item>();
		private List<Item> _configItems = new List<Item>();

		public static Configuration Instance
		{
			get { return _instance; }
		}

		public void LoadSite(string siteFile)
		{
			XElement site = XElement.Load(siteFile);
			string folder = Path.GetDirectoryName(Path.GetFullPath(siteFile));
			_items = site.Elements().Where(e => e.Name != "configitem").Select(e => new Item(
				new FQID(e.Name == "camera" ? Kind.Camera : Kind.Metadata, new Guid((string)e.Attribute("id"))),
				(string)e.Attribute("name"),
				Path.Combine(folder, (string)e.Attribute("recording")))).ToList();
			foreach (XElement camera in site.Elements("camera").Where(e => e.Attribute("related") != null))
			{
				GetItem(new FQID((string)camera.Attribute("id"))).Related.Add(GetItem(new FQID((string)camera.Attribute("related"))));
			}
			_configItems = site.Elements("configitem").Select(e => new Item(
				new FQID(new Guid((string)e.Attribute("kind")), new Guid((string)e.Attribute("id"))),
				(string)e.Attribute("name"), null) { PluginId = new Guid((string)e.Attribute("plugin")) }).ToList();
		}

		public List<Item> GetItems()
		{
			return new List<Item>(_items);
		}

		public Item GetItem(FQID fqid)
		{
			return _items.FirstOrDefault(item => item.FQID.ObjectId == fqid.ObjectId);
		}

		/// <summary>
		/// This stub ignores parent, unlike the MIP SDK, which returns only the configurations
		/// under it.
		/// </summary>
		public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
		{
			return _configItems.Where(item => item.PluginId == pluginId && item.FQID.Kind == kind).ToList();
		}
	}
}
