// Stand-in for the Milestone XProtect MIP SDK (VideoOS.Platform.Live): live sources that play an
// item's recording instead of a recording server's stream. Each plays from its own thread, one
// record every 40 ms while LiveModeStart is true, looping at the end, and raises its events on that
// thread. The recording is read again for each record: an empty one is a source that sends nothing.
// A camera's recording is length-prefixed frames (a 4-byte little-endian length, then the frame:
// Milestone's generic byte data, a 32-byte header and the payload); a metadata item's is one XML
// document a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace VideoOS.Platform.Live
{
	public abstract class LiveSource
	{
		private const int RecordInterval = 40;
		private readonly string _recording;
		private Thread _thread;
		private volatile bool _closed;
		private long _firstSlot;

		protected LiveSource(Item item)
		{
			_recording = item.Recording;
		}

		public bool LiveModeStart { get; set; }

		public void Init()
		{
			_firstSlot = Slot();
			_thread = new Thread(Play) { IsBackground = true };
			_thread.Start();
		}

		// may be called from the source's own event handler
		public void Close()
		{
			_closed = true;
			if (_thread != null && _thread != Thread.CurrentThread)
			{
				_thread.Join();
			}
		}

		// a live stream runs from when the source is opened, whether LiveModeStart lets its records
		// through or not: the record of each 40 ms slot since Init (a late thread catches up), so that
		// a camera and its metadata item, opened together, stay in step when the metadata recording is
		// as long as the camera's or a whole multiple of it
		private void Play()
		{
			for (long slot = _firstSlot; !_closed; slot++)
			{
				while (Slot() < slot)
				{
					Thread.Sleep(5);
				}
				List<byte[]> records = SplitRecords(File.ReadAllBytes(_recording)).ToList();
				if (LiveModeStart && !_closed && records.Count > 0)
				{
					Deliver(records[(int)((slot - _firstSlot) % records.Count)]);
				}
			}
		}

		private static long Slot()
		{
			return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond / RecordInterval;
		}

		protected abstract IEnumerable<byte[]> SplitRecords(byte[] recording);

		protected abstract void Deliver(byte[] record);
	}

	public class RawLiveSource : LiveSource
	{
		public RawLiveSource(Item item) : base(item)
		{
		}

		public Guid StreamId { get; set; }

		public event EventHandler LiveContentEvent;

		protected override IEnumerable<byte[]> SplitRecords(byte[] recording)
		{
			for (int pos = 0; pos + 4 <= recording.Length;)
			{
				int length = BitConverter.ToInt32(recording, pos);
				if (pos + 4 + length > recording.Length)
				{
					yield break;
				}
				byte[] frame = new byte[length];
				Array.Copy(recording, pos + 4, frame, 0, length);
				pos += 4 + length;
				yield return frame;
			}
		}

		protected override void Deliver(byte[] record)
		{
			EventHandler handler = LiveContentEvent;
			if (handler != null)
			{
				handler(this, new LiveContentRawEventArgs(new LiveSourceRawContent(record)));
			}
		}
	}

	public class LiveSourceRawContent
	{
		public LiveSourceRawContent(byte[] content)
		{
			Content = content;
		}

		public byte[] Content { get; private set; }
	}

	public class LiveContentRawEventArgs : EventArgs
	{
		public LiveContentRawEventArgs(LiveSourceRawContent liveContent)
		{
			LiveContent = liveContent;
		}

		public LiveSourceRawContent LiveContent { get; private set; }
	}

	public class MetadataLiveSource : LiveSource
	{
		public MetadataLiveSource(Item item) : base(item)
		{
		}

		public event Action<MetadataLiveSource, MetadataLiveContent> LiveContentEvent;

#pragma warning disable 67 // a recording has no status changes or errors to report
		public event Action<MetadataLiveSource, LiveStatusEventArgs> LiveStatusEvent;
		public event Action<MetadataLiveSource, Exception> ErrorEvent;
#pragma warning restore 67

		protected override IEnumerable<byte[]> SplitRecords(byte[] recording)
		{
			foreach (string line in Encoding.UTF8.GetString(recording).Split('\n'))
			{
				if (line.Trim().Length > 0)
				{
					yield return Encoding.UTF8.GetBytes(line.Trim());
				}
			}
		}

		protected override void Deliver(byte[] record)
		{
			Action<MetadataLiveSource, MetadataLiveContent> handler = LiveContentEvent;
			if (handler != null)
			{
				handler(this, new MetadataLiveContent(new MetadataContent(Encoding.UTF8.GetString(record))));
			}
		}
	}

	public class MetadataContent
	{
		private readonly string _metadata;

		public MetadataContent(string metadata)
		{
			_metadata = metadata;
		}

		public string GetMetadataString()
		{
			return _metadata;
		}
	}

	public class MetadataLiveContent
	{
		public MetadataLiveContent(MetadataContent content)
		{
			Content = content;
		}

		public MetadataContent Content { get; private set; }
	}

	public class LiveStatusEventArgs : EventArgs
	{
	}
}
