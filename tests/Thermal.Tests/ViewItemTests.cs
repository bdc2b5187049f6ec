using System.Linq;
using System.Windows.Forms;
using Xunit;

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
				Assert.Equal(new[] { "Settings", "Target", "History" }, view.Run(() => view.Find<TabControl>("tabControlRight").TabPages.Cast<TabPage>().Select(page => page.Text).ToArray()));
				Assert.True(view.Find<Panel>("panelExpander").Visible);
				// the viewers are made only after the playback system is created
				Assert.Equal(10, view.Run(() => view.Find<Panel>("panelShowTarget").Controls.OfType<ImageViewer>().Count()));
			}
		}
	}
}
