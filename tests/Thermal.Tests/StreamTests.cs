using System;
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
		private static string Body(int frameNumber)
		{
			return "meta body " + frameNumber.ToString("D6");
		}

		private static void WriteCamera(Site site, string camera, int codec, int first, bool matchingMetadata = true)
		{
			site.WriteFrames(camera + ".frames", Enumerable.Range(first, 25).Select(n => Frame(codec, n)));
			site.WriteDocuments(camera + ".meta", Enumerable.Range(first, 25).Select(n => Stream(codec, matchingMetadata ? n : n + 500, Body(n))));
		}

		private static byte[] Payload(byte[] frame)
		{
			return frame.Skip(32).ToArray();
		}

		[Fact]
		public void SelectCameraMergesEachChannelWithItsMetadata()
		{
			using (View view = new View())
			{
				WriteCamera(view.Site, "visible", H264, 1);
				WriteCamera(view.Site, "thermal", H265, 1);
				view.Click("buttonSelectCamera");
				Assert.Equal("Select main camera", view.Pick("Visible camera"));
				Assert.Equal("Select thermal camera", view.Pick("Thermal camera"));
				Assert.True(view.WaitFor(() => view.HandledFrames(0).Count(frame => BitConverter.ToInt32(frame, 16) != 0) > 5 && view.HandledFrames(1).Count(frame => BitConverter.ToInt32(frame, 16) != 0) > 5, 20));

				// H.264: header rewritten, the metadata's body before the frame's payload, lengths at bytes 4 and 20
				byte[] merged = view.HandledFrames(0).First(frame => BitConverter.ToInt32(frame, 16) != 0);
				int number = BitConverter.ToInt32(merged, 16);
				Assert.Equal(new byte[] { 0, 0, 0, 2 }, merged.Take(4));
				Assert.Equal(Encoding.ASCII.GetBytes(Body(number)).Concat(Payload(Frame(H264, number))), Payload(merged));
				Assert.Equal(merged.Length, BitConverter.ToInt32(merged, 4));
				Assert.Equal(merged.Length - 32, BitConverter.ToInt32(merged, 20));

				// H.265: the payload as it was, but for one more zero byte before the SEI start 00 00 01 4E 01
				merged = view.HandledFrames(1).First(frame => BitConverter.ToInt32(frame, 16) != 0);
				number = BitConverter.ToInt32(merged, 16);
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
				WriteCamera(view.Site, "thermal", H265, 1);
				view.Click("buttonSelectThermalCamera");
				Assert.Equal("Select thermal camera", view.Pick("Thermal camera"));
				Assert.True(view.WaitFor(() => view.HandledFrames(1).Count(frame => BitConverter.ToInt32(frame, 16) != 0) > 20, 20));
				Thread.Sleep(5000);
				Assert.False(view.Find<Label>("labelAlert2").Visible);
			}
		}

		[Fact]
		public void FramesWithoutMatchingMetadataArePassedOnWithTheirOwnHeader()
		{
			using (View view = new View())
			{
				WriteCamera(view.Site, "thermal", H265, 1, matchingMetadata: false);
				view.Click("buttonSelectThermalCamera");
				view.Pick("Thermal camera");
				Assert.True(view.WaitFor(() => view.HandledFrames(1).Count > 5, 20));

				byte[] frame = view.HandledFrames(1).First();
				int number = int.Parse(Encoding.ASCII.GetString(frame, 32 + 5 + 8, 11));
				Assert.Equal(new byte[] { 0, 0, 0, 2 }, frame.Take(4));
				Assert.Equal(0, BitConverter.ToInt32(frame, 16));
				Assert.Equal(Payload(Frame(H265, number)), Payload(frame));
				Assert.Equal(frame.Length - 32, BitConverter.ToInt32(frame, 20));
			}
		}

		[Fact]
		public void ThermalChannelIsHeldWhileMoreThanFiftyFramesAhead()
		{
			using (View view = new View())
			{
				WriteCamera(view.Site, "visible", H264, 1);
				WriteCamera(view.Site, "thermal", H265, 1001);
				view.Click("buttonSelectCamera");
				view.Pick("Visible camera");
				view.Pick("Thermal camera");
				Assert.True(view.WaitFor(() => view.HandledFrames(0).Count(frame => BitConverter.ToInt32(frame, 16) != 0) > 25, 20));

				int visible = view.HandledFrames(0).Count, thermal = view.HandledFrames(1).Count;
				Thread.Sleep(2000);
				Assert.True(view.HandledFrames(0).Count - visible > 25);
				Assert.Equal(thermal, view.HandledFrames(1).Count);
			}
		}
	}
}
