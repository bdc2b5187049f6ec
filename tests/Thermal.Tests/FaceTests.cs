/*
 * Plays face snapshots on the thermal camera's metadata and checks the Target and History tabs and
 * the alert labels. Face packs six attributes as (type << 24) | value, with the temperature as
 * 100000 plus hundredths of a degree, and Pic wraps faces and generated pictures into one
 * document. Tests wait on the UI through View, because the records arrive on the live source's
 * thread.
 */
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CSharpPlayerDemo;
using Xunit;
using static Thermal.Tests.Recordings;

namespace Thermal.Tests
{
	public class FaceTests
	{
		private static int[] Face(int age, EnumAttrSexName sex, EnumAttrCommonName mask, int temperature, EnumAttrTemUnit unit, int alarm, params int[] more)
		{
			// Example: 3790 is stored as 103790 and shown as 37.9°C, and 9860 with the Fahrenheit
			// unit shows as 98.6°F.
			return new[] { Attr(EnumFaceAttrInfo.ATTR_AGE, age), Attr(EnumFaceAttrInfo.ATTR_GENDER, (int)sex), Attr(EnumFaceAttrInfo.ATTR_MASK, (int)mask),
				Attr(EnumFaceAttrInfo.ATTR_TEMPERATURE, 100000 + temperature), Attr(EnumFaceAttrInfo.ATTR_TEMPERATURE_UNIT, (int)unit),
				Attr(EnumFaceAttrInfo.ATTR_ABNORMAL_ALARM, alarm) }.Concat(more).ToArray();
		}

		// the thermal camera's metadata delivers the faces once, then nothing for a while; a second of
		// nothing before them, as the first 40 ms slot may end before LiveModeStart lets records through
		private static View ViewWithFaces(params string[] faces)
		{
			View view = new View();
			// The 25 empty documents fill one second of 40 ms slots, and the 250 after the faces
			// keep them from repeating for ten seconds.
			view.Site.WriteDocuments("thermal.meta", Enumerable.Repeat(Nothing, 25).Concat(faces).Concat(Enumerable.Repeat(Nothing, 250)));
			view.Click("buttonSelectThermalCamera");
			view.Pick("Thermal camera");
			return view;
		}

		private static bool AlarmShown(View view, bool shown)
		{
			return view.WaitFor(() => new[] { "labelAlert", "labelAlert2" }.All(name =>
				view.Find<Label>(name).Visible == shown && (!shown || view.Find<Label>(name).Text == "High temperature alert!")));
		}

		[Fact]
		public void TargetTabListsSnapshotsNewestFirst()
		{
			// the second snapshot holds two faces, each with its own header and picture
			using (View view = ViewWithFaces(
				Pic(Face(35, EnumAttrSexName.Male, EnumAttrCommonName.Yes, 3790, EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade, 1)),
				Pic(Face(61, EnumAttrSexName.Female, EnumAttrCommonName.No, 9860, EnumAttrTemUnit.ATTR_TEMUNIT_Fahrenheit, 0, (12 << 24) | 7),
					Face(70, EnumAttrSexName.Male, EnumAttrCommonName.No, 3720, EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade, 0))))
			{
				// The viewers are read once and checked again as snapshots arrive, so the test
				// relies on them being refilled in place.
				ImageViewer[] viewers = view.Run(() => view.Find<Panel>("panelShowTarget").Controls.OfType<ImageViewer>().ToArray());
				// Age 35 reaches the third viewer only once the later snapshot's two faces push it
				// down.
				Assert.True(view.WaitFor(() => view.Texts(viewers[2]).Contains("Age 35")));
				Assert.Equal(new[] { "Male", "Age 70", "37.2°C", "No mask" }, view.Texts(viewers[0]));
				Assert.Equal(new[] { "Female", "Age 61", "98.6°F", "No mask" }, view.Texts(viewers[1]));
				Assert.Equal(new[] { "Male", "Age 35", "37.9°C", "Wearing mask" }, view.Texts(viewers[2]));
				Assert.Equal(new[] { false, false, true }, view.Run(() => viewers.Take(3).Select(viewer => viewer.BackColor == Color.Red).ToArray()));
				// Pic makes each face 48 + 8 × index pixels wide. Age 70, second in its snapshot,
				// is 56 pixels; ages 61 and 35, each first in theirs, are 48.
				Assert.Equal(new[] { 56, 48, 48 }, view.Run(() => viewers.Take(3).Select(viewer => viewer.Controls.OfType<PictureBox>().Single().Image.Width).ToArray()));
				Assert.Equal("", view.Texts(viewers[3])[1]);
				Assert.True(AlarmShown(view, false));
			}
		}

		[Fact]
		public void HighTemperatureShowsTheAlarmOnBothPanelsAndHidesIt()
		{
			string feverish = Pic(Face(40, EnumAttrSexName.Male, EnumAttrCommonName.No, 3850, EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade, 1));
			using (View view = ViewWithFaces(feverish))
			{
				Assert.True(AlarmShown(view, true));
				Assert.True(AlarmShown(view, false));
			}

			// closed while the alarm shows: the alarm's end finds no view item to hide it on, and the process goes on
			View closed = ViewWithFaces(feverish);
			Assert.True(AlarmShown(closed, true));
			closed.Dispose();
			// Sleeping after Dispose lets the alarm's end come due with no view item left, and the
			// test passes only if the process survives it.
			Thread.Sleep(4000);
		}

		[Fact]
		public void HistoryPagesTenSnapshotsNewestFirst()
		{
			// Twelve one-face snapshots, ages 1 to 12, so age 12 is the newest; only age 10
			// carries the alarm attribute.
			using (View view = ViewWithFaces(Enumerable.Range(1, 12).Select(age => Pic(Face(age, EnumAttrSexName.Female, EnumAttrCommonName.No, 3650, EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade, age == 10 ? 1 : 0))).ToArray()))
			{
				ImageViewer first = view.Run(() => view.Find<Panel>("panelShowTarget").Controls.OfType<ImageViewer>().First());
				Assert.True(view.WaitFor(() => view.Texts(first)[1] == "Age 12"));
				ImageViewer[] viewers = view.Run(() => view.Find<Panel>("panelHistoryInfo").Controls.OfType<ImageViewer>().ToArray());
				Label page = view.Find<Label>("labelSubPageInfo");

				view.Run(() => view.Find<TabControl>("tabControlRight").SelectedIndex = 2);
				string[] firstPage = Enumerable.Range(0, 10).Select(i => "Age " + (12 - i)).ToArray();
				Assert.Equal("1/2", view.Run(() => page.Text));
				Assert.Equal(firstPage, viewers.Select(viewer => view.Texts(viewer)[1]));

				view.Click("buttonPre");
				// The short wait must end without seeing the label change, because Pre does
				// nothing on the first page.
				Assert.False(view.WaitFor(() => page.Text != "1/2", 1));

				view.Click("buttonNext");
				Assert.True(view.WaitFor(() => page.Text == "2/2"));
				Assert.Equal(new[] { "Age 2", "Age 1" }.Concat(Enumerable.Repeat("", 8)), viewers.Select(viewer => view.Texts(viewer)[1]));
				// Page one's third viewer held age 10 with its red mark, so emptying it for page
				// two must clear both the picture and the mark.
				Assert.True(view.Run(() => viewers[2].Controls.OfType<PictureBox>().Single().Image == null && viewers[2].BackColor != Color.Red));

				view.Click("buttonNext");
				Assert.False(view.WaitFor(() => page.Text != "2/2", 1));

				view.Click("buttonPre");
				Assert.True(view.WaitFor(() => page.Text == "1/2"));
				Assert.Equal(firstPage, viewers.Select(viewer => view.Texts(viewer)[1]));
				Assert.True(AlarmShown(view, false));
			}
		}
	}
}
