/*
 * Checks how the plug-in merges each camera's frames with its related metadata before the player
 * gets them. Site writes the recordings, and frames are read back per channel: 0 for the main
 * camera and 1 for the thermal one. A merged frame carries the metadata's frame number at byte 16;
 * the recordings number frames from 1 up, so a zero there means the frame went on unmerged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Thermal.Tests.Recordings;

namespace Thermal.Tests
{
	public class StreamTests
	{
		// frames that reached the player merged with metadata: those carry its frame number at byte 16
		private static byte[][] Merged(View view, int channel)
		{
			return view.HandledFrames(channel).Where(frame => BitConverter.ToInt32(frame, 16) != 0).ToArray();
		}

		// "Select camera": the main camera's picker, then the thermal camera's
		private static View ViewPlayingBoth(int thermalFirst)
		{
			View view = new View();
			view.Site.WriteCamera("visible", H264, 1);
			view.Site.WriteCamera("thermal", H265, thermalFirst);
			view.Click("buttonSelectCamera");
			Assert.Equal("Select main camera", view.Pick("Visible camera"));
			Assert.Equal("Select thermal camera", view.Pick("Thermal camera"));
			// More than 25 merged frames means more than one pass of the 25-frame recording.
			Assert.True(view.WaitFor(() => Merged(view, 0).Length > 25, 20));
			return view;
		}

		// "Select camera": the visible camera, and no thermal camera
		private static void SelectVisibleCameraAlone(View view)
		{
			view.Click("buttonSelectCamera");
			view.Pick("Visible camera");
			view.Pick(null, cancel: true);
		}

		private static byte[] Payload(byte[] frame)
		{
			return frame.Skip(32).ToArray();
		}

		[Fact]
		public void SelectCameraMergesEachChannelWithItsMetadata()
		{
			using (View view = ViewPlayingBoth(1))
			{
				Assert.True(view.WaitFor(() => Merged(view, 1).Length > 5));

				// H.264: header rewritten, the metadata's body before the frame's payload, lengths at bytes 4 and 20
				byte[] merged = Merged(view, 0).First();
				int number = BitConverter.ToInt32(merged, 16);
				// Frame puts 0x10 in byte 1, so these bytes show that the header was rewritten.
				Assert.Equal(new byte[] { 0, 0, 0, 2 }, merged.Take(4));
				// For frame 1, the payload is 5 + 35 + 5 + 40 = 85 bytes, and the 16-byte body
				// makes it 101. So byte 20 holds 101 and byte 4 holds 133.
				Assert.Equal(Encoding.ASCII.GetBytes(Body(number)).Concat(Payload(Frame(H264, number))), Payload(merged));
				Assert.Equal(merged.Length, BitConverter.ToInt32(merged, 4));
				Assert.Equal(merged.Length - 32, BitConverter.ToInt32(merged, 20));

				// H.265: the payload as it was, but for one more zero byte before the SEI start 00 00 01 4E 01
				merged = Merged(view, 1).First();
				number = BitConverter.ToInt32(merged, 16);
				// The 78 payload bytes become 79, and no metadata body is added on this channel.
				Assert.Equal(new byte[] { 0 }.Concat(Payload(Frame(H265, number))), Payload(merged));
				Assert.Equal(merged.Length, BitConverter.ToInt32(merged, 4));
				Assert.Equal(merged.Length - 32, BitConverter.ToInt32(merged, 20));
			}
		}

		[Fact]
		public void ThermalCameraAlonePlaysWithItsMetadata()
		{
			using (View view = new View())
			{
				view.Site.WriteCamera("thermal", H265, 1);
				view.Click("buttonSelectThermalCamera");
				Assert.Equal("Select thermal camera", view.Pick("Thermal camera"));
				Assert.True(view.WaitFor(() => Merged(view, 1).Length > 20, 20));
				// Stream documents carry no faces, so five more seconds of play must leave the
				// thermal alert hidden.
				Thread.Sleep(5000);
				Assert.False(view.Find<Label>("labelAlert2").Visible);
			}
		}

		[Fact]
		public void FramesWithoutMatchingMetadataArePassedOnWithTheirOwnHeader()
		{
			using (View view = new View())
			{
				view.Site.WriteCamera("thermal", H265, 1, matchingMetadata: false);
				view.Click("buttonSelectThermalCamera");
				view.Pick("Thermal camera");
				Assert.True(view.WaitFor(() => view.HandledFrames(1).Count > 5, 20));

				byte[] frame = view.HandledFrames(1).First();
				// The number follows the header, the 5-byte start and the 8-character opening pts
				// tag, written as 11 digits.
				int number = int.Parse(Encoding.ASCII.GetString(frame, 32 + 5 + 8, 11));
				Assert.Equal(new byte[] { 0, 0, 0, 2 }, frame.Take(4));
				Assert.Equal(0, BitConverter.ToInt32(frame, 16));
				Assert.Equal(Payload(Frame(H265, number)), Payload(frame));
				Assert.Equal(frame.Length - 32, BitConverter.ToInt32(frame, 20));
			}
		}

		[Fact]
		public void MainCameraWithoutMetadataPlays()
		{
			Site site = new Site();
			// Without the related attribute, the visible camera has no metadata item to merge
			// with.
			File.WriteAllText(site.SiteFile, File.ReadAllText(site.SiteFile).Replace(" related='7a1f0c52-0000-4000-8000-000000000002'", ""));
			using (View view = new View(site))
			{
				view.Site.WriteCamera("visible", H264, 1);
				SelectVisibleCameraAlone(view);
				Assert.True(view.WaitFor(() => view.HandledFrames(0).Count > 5, 20));
			}
		}

		[Fact]
		public void FramesWhoseMergeFailsArePassedOnWithTheirOwnHeader()
		{
			using (View view = new View())
			{
				// the metadata tail right after the frame's header, and metadata too short to merge
				view.Site.WriteFrames("visible.frames", Enumerable.Range(1, 25).Select(n => Frame(H264, n).Take(32).Concat(Frame(H264, n).Skip(37)).ToArray()));
				view.Site.WriteDocuments("visible.meta", Enumerable.Range(1, 25).Select(n => Stream(H264, n, "", headerLength: 31)));
				SelectVisibleCameraAlone(view);
				Assert.True(view.WaitFor(() => view.HandledFrames(0).Count > 100, 20));

				byte[] frame = view.HandledFrames(0).Last();
				int number = int.Parse(Encoding.ASCII.GetString(frame, 32 + 8, 18));
				Assert.Equal(0, BitConverter.ToInt32(frame, 16));
				Assert.Equal(Payload(Frame(H264, number)).Skip(5), Payload(frame));
			}
		}

		[Fact]
		public void ThermalChannelIsHeldWhileMoreThanFiftyFramesAhead()
		{
			// Thermal frames numbered from 1001 put that channel a thousand frames ahead of the
			// main one.
			using (View view = ViewPlayingBoth(1001))
			{
				int visible = view.HandledFrames(0).Count, thermal = view.HandledFrames(1).Count;
				Thread.Sleep(2000);
				// Two seconds are about 50 slots of 40 ms, so the main channel gains over 25
				// frames while the thermal count must not move.
				Assert.True(view.HandledFrames(0).Count - visible > 25);
				Assert.Equal(thermal, view.HandledFrames(1).Count);
			}
		}
	}
}
