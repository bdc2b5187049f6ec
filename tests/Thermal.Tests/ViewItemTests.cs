/*
 * These tests drive the thermal view item through the View helper as a user would. Each test opens
 * a view, sometimes over a Site whose properties file it writes first, then clicks buttons,
 * answers pickers, and checks the controls, the properties file or the plug-in's logs. The tests
 * share one UI thread, so each test disposes its view before the next one starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform.UI;
using Xunit;
using static Thermal.Tests.Recordings;

namespace Thermal.Tests
{
	public class ViewItemTests
	{
		[Fact]
		public void LoadsTheViewItem()
		{
			using (View view = new View())
			{
				Assert.Equal("Zalnoro Thermal", view.Host.Plugin.Name);
				Assert.True(view.Run(() => view.Host.Control.Visible));
				Assert.True(view.Find<Panel>("panelVideo1").Visible && view.Find<Panel>("panelVideo2").Visible);
				// the tabs must come in this order, not just be present.
				Assert.Equal(new[] { "Settings", "Target", "History" }, view.Run(() => view.Find<TabControl>("tabControlRight").TabPages.Cast<TabPage>().Select(page => page.Text).ToArray()));
				Assert.True(view.Find<Panel>("panelExpander").Visible);
				// the viewers are made only after the playback system is created
				Assert.Equal(10, view.Run(() => view.Find<Panel>("panelShowTarget").Controls.OfType<ImageViewer>().Count()));
			}
		}

		[Fact]
		public void LayoutSwitchesBetweenOneTwoAndFullPanels()
		{
			using (View view = new View())
			{
				Control control = view.Host.Control;
				Panel video = view.Find<Panel>("panelVideo"), one = view.Find<Panel>("panelVideo1"), two = view.Find<Panel>("panelVideo2");
				view.Run(() => view.Find<RadioButton>("radioButtonSingleFrame").PerformClick());
				// in single-frame layout the second panel is hidden and the first fills the whole
				// video area.
				Assert.True(view.Run(() => !two.Visible && one.Bounds == video.ClientRectangle));
				// without this pause, the reply to the single-frame layout can undo the
				// double-channel one.
				view.Settle();
				view.Run(() => view.Find<RadioButton>("radioButtonDoubleChannel").PerformClick());
				// the two panels sit side by side with a gap between them, have equal widths, and
				// both fit inside the video area.
				Assert.True(view.Run(() => two.Visible && one.Visible && one.Right < two.Left && one.Width == two.Width && two.Right <= video.Width));

				foreach (Panel panel in new[] { one, two })
				{
					// a double-click moves the panel up into the user control at full size and
					// hides the other panel; a second double-click puts both panels back.
					view.Mouse(panel, "OnMouseDoubleClick", 2);
					Assert.True(view.Run(() => panel.Parent == control && panel.Size == control.Size && !(panel == one ? two : one).Visible));
					view.Mouse(panel, "OnMouseDoubleClick", 2);
					Assert.True(view.Run(() => panel.Parent == video && one.Visible && two.Visible));
				}

				TabControl tabs = view.Find<TabControl>("tabControlRight");
				// each press on the expander toggles the tabs. For example, a 1000-wide control
				// gives tabs 0 and video 990 on the first press, then tabs 240 and video 750.
				view.Mouse(view.Find<Label>("labelExpander"), "OnMouseDown", 1);
				Assert.Equal(new[] { 0, control.Width - 10 }, view.Run(() => new[] { tabs.Width, video.Width }));
				view.Mouse(view.Find<Label>("labelExpander"), "OnMouseDown", 1);
				Assert.Equal(new[] { 240, control.Width - 250 }, view.Run(() => new[] { tabs.Width, video.Width }));
			}
		}

		[Fact]
		public void WatchdogShowsWhichStreamStoppedAndHidesWhenDataComesBack()
		{
			using (View view = new View())
			{
				// the thermal camera is picked before any recording exists, so the alert must
				// first report the missing video.
				view.Click("buttonSelectThermalCamera");
				view.Pick("Thermal camera");
				Label label = view.Find<Label>("labelAlert2");
				Assert.True(view.WaitFor(() => label.Visible && label.Text == "Video disconnected", 12));
				// once 25 frames arrive, the alert moves on to the metadata; once metadata arrives
				// as well, it hides.
				view.Site.WriteFrames("thermal.frames", Enumerable.Range(1, 25).Select(n => Frame(H265, n)));
				Assert.True(view.WaitFor(() => label.Visible && label.Text == "Metadata disconnected", 12));
				view.Site.WriteDocuments("thermal.meta", Enumerable.Range(1, 25).Select(n => Stream(H265, n, "meta body")));
				Assert.True(view.WaitFor(() => !label.Visible, 12));
			}
		}

		[Fact]
		public void PropertiesLoadedRestoresTheSelectedConfigurationItem()
		{
			// the known id must resolve to its item's name; a random id is kept but gets no name.
			foreach (string id in new[] { Site.ConfigItemId, Guid.NewGuid().ToString() })
			{
				Site site = new Site();
				string properties = Path.Combine(site.Folder, "viewitem.properties");
				// the id is written upper-case, and the assertion further down expects the file to
				// be saved back with it in the form held by id.
				File.WriteAllText(properties, "SelectedGUID=" + id.ToUpperInvariant());
				using (View view = new View(site))
				{
					ThermalViewItemManager manager = (ThermalViewItemManager)view.Host.Manager;
					Assert.Equal(new Guid(id), manager.SelectedConfigItemId);
					Assert.Equal(id == Site.ConfigItemId ? "Thermal settings" : null, manager.SelectedConfigItemName);
					Assert.Equal("SelectedGUID=" + id, File.ReadAllText(properties).Trim());
				}
			}
		}

		[Fact]
		public void EmbeddedCameraIsPreselectedAndChoosingNoCameraClearsIt()
		{
			Site site = new Site();
			string properties = Path.Combine(site.Folder, "viewitem.properties");
			File.WriteAllText(properties, "EmbeddedCameraFQID=7a1f0c52-0000-4000-8000-000000000001");
			using (View view = new View(site))
			{
				view.Click("buttonSelectCamera");
				ItemPickerForm picker = view.Picker();
				Assert.Equal("Visible camera", view.Run(() => picker.SelectedItem.Name));
				// a null name gives FindIndex -1, so no item is selected before OK.
				view.Pick(null);
				// the test expects a second picker to open after that, and cancels it.
				view.Pick(null, cancel: true);
				Assert.True(view.WaitFor(() => File.ReadAllText(properties).Contains("EmbeddedCameraFQID=\n")));
			}
		}

		[Fact]
		public void ClosingStopsTheTimersAndTheLiveSources()
		{
			// there is no using block, because the checks run after Dispose.
			View view = new View();
			view.Site.WriteCamera("thermal", H265, 1);
			view.Click("buttonSelectThermalCamera");
			view.Pick("Thermal camera");
			Assert.True(view.WaitFor(() => view.HandledFrames(1).Count > 5));
			view.Dispose();

			// the plug-in logs every frame and metadata record it receives
			Func<long> logged = () => Directory.GetFiles(view.Site.Folder).Sum(file => new FileInfo(file).Length);
			// the total log size must stay the same for a second after closing.
			long before = logged();
			Thread.Sleep(1000);
			Assert.Equal(before, logged());
			Assert.All(new[] { "timerGetData", "timerRefreshImglist", "timerCheckVideoAndMetaDataConnect" }, timer =>
			{
				// the timers are private fields, and Enabled is read by reflection so the timer
				// type doesn't matter.
				object value = typeof(ThermalViewItemUserControl).GetField(timer, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.Host.Control);
				Assert.False((bool)value.GetType().GetProperty("Enabled").GetValue(value));
			});
		}
	}
}
