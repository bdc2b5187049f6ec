using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using CSharpPlayerDemo;

namespace Thermal.Tests
{
	// A test site for the Milestone SDK stand-in: a visible H.264 camera and a thermal H.265 camera,
	// each with its related metadata item, and one configuration item of the plug-in. The tests
	// write the four recordings (formats in stubs/VideoOS.Platform/Live.cs).
	public class Site
	{
		public const string ConfigItemId = "0f6e1d2c-3b4a-4958-8a7b-6c5d4e3f2a1b";
		/// <summary>
		/// Each Site has its own folder, so one test's recordings and temp files never reach
		/// another's.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "thermal-test-" + Guid.NewGuid());

		public Site()
		{
			Directory.CreateDirectory(Folder);
			// The configitem's plugin and kind match ThermalPluginId and ThermalKind.
			File.WriteAllText(Path.Combine(Folder, "site.xml"),
				"<site><camera id='7a1f0c52-0000-4000-8000-000000000001' name='Visible camera' recording='visible.frames' related='7a1f0c52-0000-4000-8000-000000000002'/>" +
				"<metadata id='7a1f0c52-0000-4000-8000-000000000002' name='Visible metadata' recording='visible.meta'/>" +
				"<camera id='7a1f0c52-0000-4000-8000-000000000003' name='Thermal camera' recording='thermal.frames' related='7a1f0c52-0000-4000-8000-000000000004'/>" +
				"<metadata id='7a1f0c52-0000-4000-8000-000000000004' name='Thermal metadata' recording='thermal.meta'/>" +
				"<configitem plugin='5b1c3a2e-7d4f-4e8a-9c61-0f2d8b7a4e11' kind='5b1c3a2e-7d4f-4e8a-9c61-0f2d8b7a4e12' id='" + ConfigItemId + "' name='Thermal settings'/></site>");
			foreach (string recording in new[] { "visible.frames", "visible.meta", "thermal.frames", "thermal.meta" })
			{
				// File.Replace needs the destination to exist, which is why every recording starts
				// out empty. An empty recording sends nothing.
				File.WriteAllBytes(Path.Combine(Folder, recording), new byte[0]);
			}
		}

		public string SiteFile
		{
			get { return Path.Combine(Folder, "site.xml"); }
		}

		// written whole and then put in its place, so the stand-in never reads half a recording
		public void Write(string recording, byte[] content)
		{
			string temp = Path.Combine(Folder, "new");
			File.WriteAllBytes(temp, content);
			File.Replace(temp, Path.Combine(Folder, recording), null);
		}

		public void WriteFrames(string recording, IEnumerable<byte[]> frames)
		{
			Write(recording, frames.SelectMany(frame => BitConverter.GetBytes(frame.Length).Concat(frame)).ToArray());
		}

		public void WriteDocuments(string recording, IEnumerable<string> documents)
		{
			Write(recording, Encoding.UTF8.GetBytes(string.Join("\n", documents)));
		}

		// 25 frames of a camera ("visible" or "thermal") numbered from first, and their metadata,
		// or metadata that matches none of them
		public void WriteCamera(string camera, int codec, int first, bool matchingMetadata = true)
		{
			WriteFrames(camera + ".frames", Enumerable.Range(first, 25).Select(n => Recordings.Frame(codec, n)));
			// Frames and metadata are both 25 long, so they stay in step. Adding 500 gives
			// metadata whose numbers no frame has.
			WriteDocuments(camera + ".meta", Enumerable.Range(first, 25).Select(n => Recordings.Stream(codec, matchingMetadata ? n : n + 500, Recordings.Body(n))));
		}
	}

	public static class Recordings
	{
		public const int H264 = 0x0A, H265 = 0x0E;

		// what a frame and its metadata share: 35 bytes for H.264, 28 for H.265
		public static string Tail(int codec, int frameNumber)
		{
			// 8 + 18 + 9 = 35 bytes for H.264, and 8 + 11 + 9 = 28 for H.265.
			return "<tt:pts>" + frameNumber.ToString(codec == H264 ? "D18" : "D11") + "</tt:pts>";
		}

		// Milestone's generic byte data: a 32-byte header (codec at bytes 6-7), then the payload
		public static byte[] Frame(int codec, int frameNumber)
		{
			byte[] start = codec == H265 ? new byte[] { 0, 0, 1, 0x4E, 0x01 } : new byte[] { 0, 0, 0, 1, 0x06 };
			// The payload is a 5-byte start, the tail, 00 00 00 01 65 and 40 bytes: 5 + 35 + 5 +
			// 40 = 85 for H.264, and 78 for H.265.
			byte[] payload = start.Concat(Encoding.ASCII.GetBytes(Tail(codec, frameNumber)))
				.Concat(new byte[] { 0, 0, 0, 1, 0x65 }).Concat(Enumerable.Range(0, 40).Select(i => (byte)i)).ToArray();
			byte[] header = new byte[32];
			header[1] = 0x10;
			header[5] = (byte)(32 + payload.Length);
			header[7] = (byte)codec;
			return header.Concat(payload).ToArray();
		}

		public static string Body(int frameNumber)
		{
			return "meta body " + frameNumber.ToString("D6");
		}

		// a <tt:stream> document: a 32-byte header with the frame number at byte 16, a body and the tail
		public static string Stream(int codec, int frameNumber, string body, int headerLength = 32)
		{
			byte[] header = new byte[headerLength];
			// Tests read this back as the merged frame's number at byte 16. A headerLength under
			// 20 would not hold it.
			BitConverter.GetBytes(frameNumber).CopyTo(header, 16);
			return Document("stream", header.Concat(Encoding.ASCII.GetBytes(body + Tail(codec, frameNumber))).ToArray());
		}

		// a <tt:pic> document with faces: the 32 and 28-byte headers, each face's header with its
		// attributes ((type << 24) | value), then the faces' JPEGs, 48 pixels wide and 8 more each face
		public static string Pic(params int[][] faces)
		{
			byte[][] jpegs = new byte[faces.Length][];
			List<int> faceHeaders = new List<int>();
			for (int i = 0; i < faces.Length; i++)
			{
				int width = 48 + 8 * i;
				using (Bitmap face = new Bitmap(width, 56))
				using (MemoryStream stream = new MemoryStream())
				{
					Graphics.FromImage(face).Clear(Color.Peru);
					face.Save(stream, ImageFormat.Jpeg);
					jpegs[i] = stream.ToArray();
				}
				// There are 5 ints and 32 attribute slots, so 37 × 4 = 148 bytes, the size written
				// first. More than 32 attributes makes CopyTo throw.
				int[] faceHeader = new int[5 + 32];
				new[] { 148, jpegs[i].Length, width, 56, faces[i].Length }.CopyTo(faceHeader, 0);
				faces[i].CopyTo(faceHeader, 5);
				faceHeaders.AddRange(faceHeader);
			}
			// After 32 zero bytes come the face count and 24 more zeros: 4 + 24 = 28, the second
			// header.
			byte[] data = new byte[32].Concat(BitConverter.GetBytes(faces.Length)).Concat(new byte[24])
				.Concat(faceHeaders.SelectMany(BitConverter.GetBytes)).Concat(jpegs.SelectMany(jpeg => jpeg)).ToArray();
			return Document("pic", data);
		}

		public static int Attr(EnumFaceAttrInfo type, int value)
		{
			// The value must stay below 2^24 or it spills into the type byte; 103790 fits.
			return ((int)type << 24) | value;
		}

		// a document that carries no data: the recording goes on without a face or a frame's metadata
		public const string Nothing = "<tt:MetadataStream></tt:MetadataStream>";

		private static string Document(string element, byte[] data)
		{
			return "<tt:MetadataStream><tt:" + element + "><tt:Data Value=\"" + Convert.ToBase64String(data) +
				"\"></tt:Data></tt:" + element + "></tt:MetadataStream>";
		}
	}
}
