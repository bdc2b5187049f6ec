using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ThermalHost;
using VideoOS.Platform.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Thermal.Tests
{
	// The view item as the example host opens it, on one UI thread kept for all the tests; the test
	// thread clicks and reads through it as a user would.
	public sealed class View : IDisposable
	{
		/// <summary>
		/// This one UI thread serves every test, and the current folder is process-wide, hence no
		/// parallel tests.
		/// </summary>
		private static Control ui;

		public readonly Site Site;
		public readonly SmartClientHost Host;

		public View(Site site = null)
		{
			if (ui == null)
			{
				ManualResetEvent ready = new ManualResetEvent(false);
				Thread thread = new Thread(() =>
				{
					ui = new Control();
					// Invoke from another thread needs the control's handle, so it is created
					// before ready is set.
					ui.CreateControl();
					ready.Set();
					Application.Run();
				}) { IsBackground = true };
				// Windows Forms needs an STA thread.
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				ready.WaitOne();
			}
			Site = site ?? new Site();
			// the plug-in writes its .\temp and picture files into the working folder
			Environment.CurrentDirectory = Site.Folder;
			Host = Run(() => new SmartClientHost(Site.SiteFile, Path.Combine(Site.Folder, "viewitem.properties")));
			Run(() => Host.Window.Show());
		}

		public T Run<T>(Func<T> func)
		{
			// Invoke runs func on the UI thread and waits for its result.
			return (T)ui.Invoke(func);
		}

		public void Run(Action action)
		{
			ui.Invoke(action);
		}

		public T Find<T>(string name) where T : Control
		{
			return Run(() => (T)Host.Window.Controls.Find(name, true).Single());
		}

		// a click that may open a dialog returns at once; Pick answers the dialog
		public void Click(string name)
		{
			Button button = Find<Button>(name);
			// Invoke would block until the dialog closed, and Pick could then never answer it.
			ui.BeginInvoke(new Action(() => button.PerformClick()));
		}

		// the picker the view item has open and waits on
		public ItemPickerForm Picker()
		{
			ItemPickerForm picker = null;
			Assert.True(WaitFor(() => (picker = OpenPicker()) != null));
			return picker;
		}

		private static ItemPickerForm OpenPicker()
		{
			// A picker that has been answered but is not yet hidden has a DialogResult, and is
			// skipped.
			return Application.OpenForms.OfType<ItemPickerForm>().FirstOrDefault(form => form.Visible && form.DialogResult == DialogResult.None);
		}

		// answers the open picker: the item of that name (none for null) and OK, or Cancel; returns its title
		public string Pick(string itemName, bool cancel = false)
		{
			ItemPickerForm picker = Picker();
			string title = Run(() =>
			{
				ListBox list = picker.Controls.OfType<ListBox>().Single();
				// FindIndex gives -1 for null or an unknown name, which leaves nothing selected.
				list.SelectedIndex = list.Items.Cast<VideoOS.Platform.Item>().ToList().FindIndex(item => item.Name == itemName);
				(cancel ? picker.CancelButton : picker.AcceptButton).PerformClick();
				return picker.Text;
			});
			Assert.True(WaitFor(() => !picker.Visible));
			return title;
		}

		public bool WaitFor(Func<bool> condition, int seconds = 10)
		{
			// The condition runs on the UI thread, every 100 ms until the deadline.
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
			{
				if (Run(condition))
				{
					return true;
				}
			}
			return false;
		}

		// the frames the plug-in put to a player, as it logs them in .\temp\stream_handled_N: bytes 20-23
		// of each hold the length after its header
		public List<byte[]> HandledFrames(int channel)
		{
			string file = Path.Combine(Site.Folder, @".\temp\stream_handled_" + channel);
			byte[] handled = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
			List<byte[]> frames = new List<byte[]>();
			// The loop stops once fewer than 32 bytes remain. A frame whose stated length runs
			// past the end comes out short.
			for (int pos = 0; pos + 32 <= handled.Length; pos += 32 + BitConverter.ToInt32(handled, pos + 20))
			{
				frames.Add(handled.Skip(pos).Take(32 + BitConverter.ToInt32(handled, pos + 20)).ToArray());
			}
			return frames;
		}

		// under Mono the X server's late answer to a layout can undo the next one: let it come first
		public void Settle()
		{
			Thread.Sleep(500);
		}

		// a user's double-click or press, as the window system hands it to the control
		public void Mouse(Control control, string handler, int clicks)
		{
			Settle();
			// This calls the control's non-public handler by name, as if the window system had
			// raised it.
			Run(() => typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, 5, 5, 0) }));
		}

		public string[] Texts(Control control)
		{
			return Run(() => control.Controls.OfType<Label>().Select(label => label.Text).ToArray());
		}

		public void Dispose()
		{
			// a failed test may leave a picker open: cancel it, so that the next test starts clean
			while (Run(() => OpenPicker() != null))
			{
				// Setting DialogResult on a modal form closes it.
				Run(() => OpenPicker().DialogResult = DialogResult.Cancel);
				Thread.Sleep(200);
			}
			Run(() => Host.Window.Close());
		}
	}
}
