/*
 * Shows two live camera channels: each channel's video frames are matched against its metadata
 * records and fed to a native player in its panel, while face pictures cut from picture metadata
 * are listed with age, sex, mask and temperature. Picking a camera starts a probe source that
 * reads four frames to choose the codec and then runs InitPlayer, plus live raw and metadata
 * sources whose handlers fill the per-channel queues in m_Players. The 10 ms timerGetData tick
 * merges and forwards frames. listFacePic, guarded by listFacePicLock, feeds the 500 ms list
 * refresh and the history pages, and a 5 s timer toggles the disconnect labels.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using CSharpPlayerDemo;

using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Timers;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.UI;
using VideoOS.Platform.Live;

namespace Thermal
{
	public class ThermalViewItemUserControl : VideoOS.Platform.Client.ViewItemUserControl
	{

		/// <summary>
		/// Display panels indexed by channel. The constructor fills slots 0 and 1 with panelVideo1
		/// and panelVideo2 and leaves 2 and 3 null, so InitPlayer and the layout code may only be
		/// given channels 0 and 1.
		/// </summary>
		private System.Windows.Forms.Panel[] m_panDisPlay;
		const int WM_CUSTOMMSG = 0x1000; // WM_USER = 0x400

		/// <summary>
		/// Relative to the process working directory. Face JPEGs are written here, and the
		/// constructor trims it back to the newest 500 files.
		/// </summary>
		private const string g_strPicStreamDir = @".\MIPPlugins\Zalnoro Thermal\temp\pic\";
		/// <summary>
		/// Control code passed to m_VODPlayerControl. InitPlayer sends it twice, each time with a
		/// marshalled tagDrawEnable block.
		/// </summary>
		private const int CTRL_DRAW_FACE_PARAM = 11;

		private ThermalViewItemManager _viewItemManager;

		/// <summary>
		/// Metadata source of channel 0. The metadata handler tells the channels apart by comparing
		/// the sender with _metadataLiveSource2, so any other sender is treated as channel 0.
		/// </summary>
		private MetadataLiveSource _metadataLiveSource;
		private MetadataLiveSource _metadataLiveSource2;
		/// <summary>
		/// Live raw sources of channels 0 and 1. Their frames go into m_Players.m_qFrame, with the
		/// channel picked by comparing the sender with _rawLiveSource2.
		/// </summary>
		private RawLiveSource _rawLiveSource1;
		private RawLiveSource _rawLiveSource2;

		public const long MAX_SIZE = 2147483647L;
		public const int MAX_READBUFFER = 102400;
		public const int RET_BUFFER_FULL = -11;
		public const int RET_FRAMELIST_FULL = -12;
		public const int RET_VODPLAY_OVER = -13;
		public const int RET_FILEREAD_OVER = -14;
		public const int RET_FRAMELIST_FEW = -15;
		public const int RET_FRAMELIST_WILL_BE_FULL = -16;
		public const int RET_FRAMELIST_WILL_BE_EMPTY = -17;
		public const int RET_BUFFER_WILL_BE_FULL = -18;
		public const int RET_BUFFER_WILL_BE_EMPTY = -19;

		private CSharpPlayerDemo.CLS_PlaySDK m_PlayHelper;
		private CLS_Players m_Players;
		/// <summary>
		/// Kept in a field so the delegate registered with the native player stays reachable for as
		/// long as native code may call it.
		/// </summary>
		private delegatePlayEndFun m_ReadEnd;
		private int m_iBMPNum;
		private SDK_VERSION m_SdkVer;

		private System.Windows.Forms.Panel panelVideo;
		private System.Windows.Forms.Timer timerGetData;
		private System.Windows.Forms.Panel panelVideo2;
		private System.Windows.Forms.Panel panelVideo1;
		private System.Windows.Forms.Label labelAlert;
		private System.Windows.Forms.Label labelAlert2;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Panel panelShowTarget;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.Button buttonSelectThermalCamera;
		private System.Windows.Forms.Button buttonSelectCamera;
		private System.Windows.Forms.TabControl tabControlRight;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Panel panelHistoryInfo;
		private System.Windows.Forms.Panel panelSubPageInfo;
		private System.Windows.Forms.Label labelSubPageInfo;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonPre;
		private System.Windows.Forms.RadioButton radioButtonDoubleChannel;
		private System.Windows.Forms.RadioButton radioButtonSingleFrame;
		private System.Windows.Forms.Panel panelExpander;
		private System.Windows.Forms.Label labelExpander;

		[DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
		private static extern bool FreeConsole();

		[DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
		public static extern bool AllocConsole();

		[DllImport("user32.dll", EntryPoint = "MessageBeep")]
		public static extern int MessageBeep(uint uType);

		private System.Resources.ResourceManager resourceManagerThisForm = new System.Resources.ResourceManager(typeof(Thermal.ThermalViewItemUserControl));

		/// <summary>
		/// Face records, oldest first. Metadata event threads add to it and timer or UI threads
		/// read it, always under listFacePicLock. RefreshImageList trims it to the newest 510
		/// entries.
		/// </summary>
		private List<FacePicFileStruct> listFacePic = new List<FacePicFileStruct>();
		private Item _selectedCameraItem = null;
		private Item _selectedCameraItem2 = null;
		private Item _selectedMetadataItem = null;
		private Item _selectedMetadataItem2 = null;
		/// <summary>
		/// Short-lived probe sources, one per channel. Each is closed and set back to null once it
		/// has delivered four frames.
		/// </summary>
		private RawLiveSource[] tempRawLiveSource = new RawLiveSource[2];
		/// <summary>
		/// History paging: [0] is the current 1-based page, and [1] is the page count computed when
		/// the history tab opens.
		/// </summary>
		private int[] iHistoryIndex = new int[2];
		/// <summary>
		/// Newest-first snapshot of listFacePic, taken when the history tab is selected. The Pre
		/// and Next buttons page through it without locking, because it is a private copy.
		/// </summary>
		private FacePicFileStruct[] arrHistoryInfo = null;
		/// <summary>
		/// Layout flags. [0] means panelVideo1 is enlarged, [1] means panelVideo2 is enlarged, [2]
		/// means the right tab control is collapsed and [3] means single-frame mode. The
		/// SizeChanged handler tests [0], [1] and [3] in that order.
		/// </summary>
		private bool[] m_bFullScreen = new bool[4];
		/// <summary>
		/// Raised by the raw and metadata handlers and zeroed by the five-second check whenever it
		/// finds them above zero. A zero at check time counts as a lost connection.
		/// </summary>
		private int[] iFrameCountInFiveSeconds = new int[2];
		private int[] iMetadataCountInFiveSeconds = new int[2];
		/// <summary>
		/// The per-second timer sets this to now. The first CompareAndTransFrameWithMetaData call
		/// after that writes one debug line and pushes it to MaxValue, so the queue-size line is
		/// written at most about once per second.
		/// </summary>
		private DateTime timeLast = DateTime.Now;
		/// <summary>
		/// These System.Timers timers raise Elapsed on thread-pool threads, which is why their
		/// handlers reach the controls through Invoke or BeginInvoke.
		/// </summary>
		private System.Timers.Timer timerRefreshImglist = new System.Timers.Timer();
		private System.Timers.Timer timerCheckVideoAndMetaDataConnect = new System.Timers.Timer();
		private System.Timers.Timer timerForLogInterval = new System.Timers.Timer();
		private System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Static, so one lock object is shared by every instance of this control, even though each
		/// instance has its own listFacePic.
		/// </summary>
		private static object listFacePicLock = new object();
		private delegate void dePlayEndClient(int _iID);


		///<summary>
		/// The class constructor that sets some of the basic UI elements and 
		/// performs some minimal UI initializations.
		///</summary>
		public ThermalViewItemUserControl(ThermalViewItemManager viewItemManager)
		{
			_viewItemManager = viewItemManager;

			InitializeComponent();

			this.BackColor = ClientControl.Instance.Theme.ViewItemHeaderColor;
			this.ForeColor = ClientControl.Instance.Theme.ViewItemHeaderTextColor;
			ClientControl.Instance.RegisterUIControlForAutoTheming(this);

			m_PlayHelper = new CSharpPlayerDemo.CLS_PlaySDK();
			m_Players = new CLS_Players(4);
			m_iBMPNum = 0;
			m_ReadEnd = new delegatePlayEndFun(m_PlayEndFun);
			m_SdkVer = new SDK_VERSION();

			// Must follow InitializeComponent, because panelVideo1 and panelVideo2 are still null
			// until the designer code creates them.
			m_panDisPlay = new Panel[4] { panelVideo1, panelVideo2, null, null };

			m_Players.InitPlayers();

			//the live threads log each frame and metadata record there from the first one on
			Directory.CreateDirectory(@".\temp");

			int iRes = 0;

			// A nonzero result ends the constructor here. The image viewers, the default radio
			// choice and all three timers are then never set up, so such an instance shows no face
			// list and never checks the connections.
			iRes = m_PlayHelper.m_CreateSystem(new IntPtr(0));

			if (iRes != 0)
			{
				string message = "Initial failed! error=" + iRes;
				string caption = "Error";
				System.Windows.Forms.MessageBoxButtons buttons = System.Windows.Forms.MessageBoxButtons.OKCancel;
				// Writes to the debug output only; no message box is shown to the user.
				Debug.Print(message, caption, buttons);
				return;
			}


			m_PlayHelper.m_StartMonitorCPU();

			m_PlayHelper.m_RegisterNotifyPlayToEnd(m_ReadEnd);

			// Called with null arguments to lay out the panels once; the handler reads neither
			// argument.
			ThermalViewItemUserControl_SizeChanged(null, null);

			int iIndex = 0;
			// Ten viewers are stacked vertically in each panel. RefreshImageList and the history
			// pages fill at most this many controls, by their index in Controls.
			for (iIndex = 0; iIndex < 10; ++iIndex)
			{
				ImageViewer imageViewer = new ImageViewer();
				panelShowTarget.Controls.Add(imageViewer);
				imageViewer.Top = iIndex * imageViewer.Height;
			}

			for (iIndex = 0; iIndex < 10; ++iIndex)
			{
				ImageViewer imageViewer = new ImageViewer();
				panelHistoryInfo.Controls.Add(imageViewer);
				imageViewer.Top = iIndex * imageViewer.Height;
			}

			panelShowTarget.VerticalScroll.Value = 0;
			panelHistoryInfo.VerticalScroll.Value = 0;


			// Saved file names start with a yyyyMMddHHmmssfff stamp, so sorting by name in
			// descending order puts the newest first, and everything from index 500 on is deleted.
			// Example: with 620 files, the 120 oldest are removed.
			if (Directory.Exists(g_strPicStreamDir))
			{
				string[] files = Directory.GetFiles(g_strPicStreamDir).OrderByDescending(file => file).ToArray();
				for (int i = 500; i < files.Length; i++)
				{
					File.Delete(files[i]);
				}
			}

			// Both radio buttons sit on tabPage1, so checking this one unchecks
			// radioButtonSingleFrame. If it had been checked, its CheckedChanged handler then
			// clears m_bFullScreen[3] and shows panelVideo2.
			radioButtonDoubleChannel.Checked = true;

			timerRefreshImglist.Elapsed += new System.Timers.ElapsedEventHandler(TimerRefreshImglist_Elapsed);
			// Every 500 ms the newest ten face records are redrawn.
			timerRefreshImglist.Interval = 500;

			timerRefreshImglist.Start();

			//check whether it is network error
			timerCheckVideoAndMetaDataConnect.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerCheckVideoAndMetaDataConnect_Elapsed);
			// Every five seconds the frame and metadata counters are checked; see
			// TimerCheckVideoAndMetaDataConnect_Elapsed.
			timerCheckVideoAndMetaDataConnect.Interval = 5000;
			timerCheckVideoAndMetaDataConnect.Start();

			//recode time second
			timerForLogInterval.Elapsed += new System.Timers.ElapsedEventHandler(this.TimerForLogInterval_Elapsed);
			timerForLogInterval.Interval = 1000;
			timerForLogInterval.Start();

			Debug.WriteLine("[init]currentUICulture");
			Debug.WriteLine(System.Threading.Thread.CurrentThread.CurrentUICulture);
			Debug.WriteLine(resourceManagerThisForm.GetString("videodisconnect"));
		}

		private void TimerForLogInterval_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Re-arms the once-per-second queue-size debug line in
			// CompareAndTransFrameWithMetaData.
			timeLast = DateTime.Now;
		}

		//if server condition is not ok for sending message ,then show disconnect message
		private void TimerCheckVideoAndMetaDataConnect_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// labelAlert is shared by the video and the metadata check of channel 0, so a hide
			// only happens when the label still shows that check's own text. Example: video is
			// flowing but metadata is silent. The metadata branch shows "metadatadisconnect", and
			// on the next tick the video branch leaves it alone because the text differs.
			if (_rawLiveSource1 != null)
			{
				if (iFrameCountInFiveSeconds[0] > 0)
				{
					iFrameCountInFiveSeconds[0] = 0;
					// The counter is reset here on the pool thread, but the label work is posted
					// to the UI thread.
					BeginInvoke(new Action(() =>
					{
						if (labelAlert.Visible)
						{
							if (labelAlert.Text == resourceManagerThisForm.GetString("videodisconnect"))
							{
								// When channel 0 video comes back, live mode is switched on again
								// for its raw source before the warning is hidden. The channel 1
								// branch below only hides its label.
								_rawLiveSource1.LiveModeStart = true;
								labelAlert.Hide();
							}
						}
					}));
				}
				else
				{
					BeginInvoke(new Action(() =>
					{
						if (labelAlert.Visible == false)
						{
							labelAlert.BackColor = Color.Yellow;
							labelAlert.ForeColor = Color.Black;
							labelAlert.Text = resourceManagerThisForm.GetString("videodisconnect");
							labelAlert.Show();
						}
					}));
				}
			}
			else
			{
				BeginInvoke(new Action(() =>
				{
					if (labelAlert.Visible)
					{
						if (labelAlert.Text == resourceManagerThisForm.GetString("videodisconnect"))
						{
							labelAlert.Hide();
						}
					}
				}));
			}

			// Same pattern for channel 1 video, which shares labelAlert2 with channel 1 metadata.
			if (_rawLiveSource2 != null)
			{
				if (iFrameCountInFiveSeconds[1] > 0)
				{
					iFrameCountInFiveSeconds[1] = 0;
					BeginInvoke(new Action(() =>
					{
						if (labelAlert2.Visible)
						{
							if (labelAlert2.Text == resourceManagerThisForm.GetString("videodisconnect"))
							{
								labelAlert2.Hide();
							}
						}
					}));
				}
				else
				{
					BeginInvoke(new Action(() =>
					{
						if (labelAlert2.Visible == false)
						{
							labelAlert2.BackColor = Color.Yellow;
							labelAlert2.ForeColor = Color.Black;
							labelAlert2.Text = resourceManagerThisForm.GetString("videodisconnect");
							labelAlert2.Show();
						}
					}));
				}
			}
			else
			{
				BeginInvoke(new Action(() =>
				{
					if (labelAlert2.Visible)
					{
						if (labelAlert2.Text == resourceManagerThisForm.GetString("videodisconnect"))
						{
							labelAlert2.Hide();
						}
					}
				}));
			}


			// Metadata of channel 0, reported through the same labelAlert as its video but with
			// the "metadatadisconnect" text.
			if (_metadataLiveSource != null)
			{
				if (iMetadataCountInFiveSeconds[0] > 0)
				{
					iMetadataCountInFiveSeconds[0] = 0;

					BeginInvoke(new Action(() =>
					{
						if (labelAlert.Visible)
						{
							if (labelAlert.Text == resourceManagerThisForm.GetString("metadatadisconnect"))
							{
								labelAlert.Hide();
							}
						}
					}));
				}
				else
				{
					BeginInvoke(new Action(() =>
					{
						if (labelAlert.Visible == false)
						{
							labelAlert.BackColor = Color.Yellow;
							labelAlert.ForeColor = Color.Black;
							labelAlert.Text = resourceManagerThisForm.GetString("metadatadisconnect");
							labelAlert.Show();
						}
					}));
				}
			}
			else
			{
				BeginInvoke(new Action(() =>
				{
					if (labelAlert.Visible)
					{
						if (labelAlert.Text == resourceManagerThisForm.GetString("metadatadisconnect"))
						{
							labelAlert.Hide();
						}
					}
				}));
			}

			// Metadata of channel 1, reported through labelAlert2.
			if (_metadataLiveSource2 != null)
			{
				if (iMetadataCountInFiveSeconds[1] > 0)
				{
					iMetadataCountInFiveSeconds[1] = 0;
					BeginInvoke(new Action(() =>
					{
						if (labelAlert2.Visible)
						{
							if (labelAlert2.Text == resourceManagerThisForm.GetString("metadatadisconnect"))
							{
								labelAlert2.Hide();
							}
						}
					}));
				}
				else
				{
					BeginInvoke(new Action(() =>
					{
						if (labelAlert2.Visible == false)
						{
							labelAlert2.BackColor = Color.Yellow;
							labelAlert2.ForeColor = Color.Black;
							labelAlert2.Text = resourceManagerThisForm.GetString("metadatadisconnect");
							labelAlert2.Show();
						}
					}));
				}
			}
			else
			{
				BeginInvoke(new Action(() =>
				{
					if (labelAlert2.Visible)
					{
						if (labelAlert2.Text == resourceManagerThisForm.GetString("metadatadisconnect"))
						{
							labelAlert2.Hide();
						}
					}
				}));
			}
		}

		private void AttachConsole()
		{
			// Reads console commands in a loop on its own thread and posts each one to the UI
			// thread with BeginInvoke. "sel", "selmeta" and "re" map to handlers; any other text
			// does nothing.
			Thread thread = new Thread(new ThreadStart(() =>
			{
				AllocConsole();
				while (true)
				{
					Console.WriteLine("Please input command：");
					string cmd = Console.ReadLine();
					bool isEnd = false;
					Action action = new Action(() =>
						{
							switch (cmd)
							{
								case "sel":
									this.SelectCameraMethod(null, null);
									break;
								case "selmeta":
									this.SelectMetadata(null, null);
									break;
								case "re":
									RefreshImageList();
									break;
								case "quit":
								case "exit":
									isEnd = true;
									break;
							}
						});
					BeginInvoke(action);
					if (isEnd)
						return;
				}
			}));
			thread.Start();
		}

		public override void Init()
		{
			// Only restores the selected camera item, which the main camera picker then offers as
			// its preselection; no source is started here.
			string itemValue = _viewItemManager.GetProperty(ClientControl.EmbeddedCameraFQIDProperty);
			if (itemValue != null)
			{
				_selectedCameraItem = Configuration.Instance.GetItem(new FQID(itemValue));
			}
		}
		private void OnLiveContentEvent_RawLiveSource(object sender, EventArgs e)
		{
			//如果是右边的源抛出的事件，使用右边的资源管理对象
			//if the right of the event, using the right of the source management object

			int iIndex = 0;
			// Any sender other than _rawLiveSource2 is taken as channel 0.
			if (sender == _rawLiveSource2)
			{
				iIndex = 1;
			}

			LiveSourceRawContent raw = (e as LiveContentRawEventArgs).LiveContent;
			if (raw != null)
			{
				byte[] data = raw.Content;
				// The frame is queued unmodified. CompareAndTransFrameWithMetaData later peeks at
				// it from the UI timer, so this queue is the hand-off between the live source
				// thread and the UI thread.
				m_Players.m_qFrame[iIndex].Enqueue(data);
				Interlocked.Increment(ref m_Players.m_iCount[iIndex]);
				iFrameCountInFiveSeconds[iIndex]++;

				//--------  test ---------------
				StringBuilder datastring = new StringBuilder();
				datastring.Append(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + " data ");
				// The hex dump reads 64 bytes without a length check, so frames must be at least
				// that long; by this point the frame has already been queued and counted.
				for (int i = 0; i < 64; i++)
				{
					datastring.Append(string.Format("{0:X2} ", data[i]));
				}

				datastring.Append("\n");
				File.AppendAllText(@".\temp\logdata_" + iIndex, datastring.ToString());
			}
		}

		private void SelectCameraMethod(object sender, EventArgs e)
		{

		}

		private void SelectMetadata(object sender, EventArgs e)
		{
			// Tears down the current channel 0 metadata source before the picker opens, so
			// cancelling the picker leaves no metadata source running.
			if (_metadataLiveSource != null)
			{
				_metadataLiveSource.LiveContentEvent -= new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
				_metadataLiveSource.LiveStatusEvent -= new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
				_metadataLiveSource.Close();
				_metadataLiveSource = null;
			}

			ItemPickerForm itemPickerForm = new ItemPickerForm();
			itemPickerForm.KindFilter = Kind.Metadata;
			itemPickerForm.AutoAccept = true;
			// Unlike the camera buttons, this picker is given every configured item and filtered
			// to metadata.
			itemPickerForm.Init(Configuration.Instance.GetItems());
			if (itemPickerForm.ShowDialog() == DialogResult.OK)
			{
				this._selectedMetadataItem = itemPickerForm.SelectedItem;
				_metadataLiveSource = new MetadataLiveSource(_selectedMetadataItem);
				_metadataLiveSource.LiveModeStart = true;
				_metadataLiveSource.Init();
				_metadataLiveSource.LiveContentEvent += new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
				_metadataLiveSource.LiveStatusEvent += new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
				_metadataLiveSource.ErrorEvent += new Action<MetadataLiveSource, Exception>(OnErrorEvent);
			}
			else
			{
				_selectedMetadataItem = null;
			}
		}

		private void OnErrorEvent(MetadataLiveSource arg1, Exception arg2)
		{
			Debug.Write(arg2);
		}


		/// <summary>
		/// Convert Struct to Bytes
		/// </summary>
		/// <param name="structObj"></param>
		/// <returns></returns>
		public static byte[] StructToBytes(object structObj)
		{
			// The struct is copied through unmanaged memory sized by Marshal.SizeOf. The finally
			// block frees that memory even if StructureToPtr or Copy throws.
			int size = Marshal.SizeOf(structObj);
			IntPtr buffer = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.StructureToPtr(structObj, buffer, false);
				byte[] bytes = new byte[size];
				Marshal.Copy(buffer, bytes, 0, size);
				return bytes;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// bytes convent to struct
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static object ByteToStruct(byte[] bytes, Type type)
		{
			// Returns null when the array is shorter than the struct and ignores any extra bytes.
			// The callers unbox the result directly, so a short array makes their cast throw.
			int size = Marshal.SizeOf(type);
			if (size > bytes.Length)
			{
				return null;
			}
			IntPtr structPtr = Marshal.AllocHGlobal(size);
			//copy
			Marshal.Copy(bytes, 0, structPtr, size);
			object obj = Marshal.PtrToStructure(structPtr, type);
			Marshal.FreeHGlobal(structPtr);
			return obj;
		}

		private void OnLiveContentEvent_MetadataSource(MetadataLiveSource sender, MetadataLiveContent e)
		{
			if (e.Content != null)
			{
				string content = e.Content.GetMetadataString();


				// Content with a "<tt:pic>" tag (case-insensitive) is a face-picture packet. Any
				// other content is per-frame metadata that is queued for matching with video
				// frames.
				Regex regPic = new Regex("<tt:pic>", RegexOptions.IgnoreCase);
				if (regPic.IsMatch(content))
				{
					Debug.Print(content.Length.ToString());
					// The payload is the base64 text in the first Data Value attribute; \S+ stops
					// at whitespace. A decoding failure is logged and leaves picData null, which
					// the length check below skips.
					Regex regData = new Regex("<tt:Data Value=\"(\\S+)\">");
					Match matData = regData.Match(content);
					byte[] picData = null;
					try
					{
						picData = Convert.FromBase64String(matData.Groups[1].ToString());
					}
					catch (Exception ex)
					{
						Debug.Write(ex);
					}
					if (picData != null && picData.Length > 0)
					{
						// Layout read from the payload: a 32-byte S_JpgFrameHeader at offset 0, a
						// 28-byte STRUCT_Face at 32, the per-face headers from offset 60, and then
						// all face JPEGs back to back.
						byte[] headPic = new byte[32];
						Array.Copy(picData, 0, headPic, 0, 32);
						S_JpgFrameHeader jpgFrameHeader = (S_JpgFrameHeader)ByteToStruct(headPic, typeof(S_JpgFrameHeader));

						byte[] headFace = new byte[28];
						Array.Copy(picData, 32, headFace, 0, 28);
						STRUCT_Face stFaceHeader = (STRUCT_Face)ByteToStruct(headFace, typeof(STRUCT_Face));

						//foreach face
						int iJpegOffset = 0;
						for (int iFace = 0; iFace < stFaceHeader.m_iFaceDetecNum; iFace++)
						{
							tagInnerFaceJpeg tagInnerFaceJpg = new tagInnerFaceJpeg();
							byte[] bytInnerFaceJpgHeader = new byte[Marshal.SizeOf(tagInnerFaceJpg)];
							// The header of face n starts at 60 plus n times the marshalled size
							// of tagInnerFaceJpeg.
							Array.Copy(picData, 60 + iFace * Marshal.SizeOf(tagInnerFaceJpg), bytInnerFaceJpgHeader, 0, Marshal.SizeOf(tagInnerFaceJpg));

							tagInnerFaceJpg = (tagInnerFaceJpeg)ByteToStruct(bytInnerFaceJpgHeader, typeof(tagInnerFaceJpeg));

							byte[] faceBuffer = new byte[tagInnerFaceJpg.m_iJpegLen];
							// JPEG data starts after all face headers: 60 + m_iDataLen × face
							// count, plus the lengths of the JPEGs already taken. Example: two
							// faces, m_iDataLen 200 and a first JPEG of 5000 bytes put face 0 at
							// 460 and face 1 at 5460.
							Array.Copy(picData, 60 + tagInnerFaceJpg.m_iDataLen * stFaceHeader.m_iFaceDetecNum + iJpegOffset, faceBuffer, 0, tagInnerFaceJpg.m_iJpegLen);
							iJpegOffset += tagInnerFaceJpg.m_iJpegLen;
							if (!Directory.Exists(g_strPicStreamDir))
							{
								Directory.CreateDirectory(g_strPicStreamDir);
							}
							//save file
							String filename = g_strPicStreamDir + DateTime.Now.ToString("yyyyMMddHHmmssfff ") + iFace + ".jpg";
							File.WriteAllBytes(filename, faceBuffer);

							// "-" marks attributes that the packet does not carry; the display
							// code shows these placeholders as they are.
							FacePicFileStruct stSaveInfo = new FacePicFileStruct();
							stSaveInfo.PicFileName = filename;
							stSaveInfo.Age = "-";
							stSaveInfo.Mask = "-";
							stSaveInfo.Sex = "-";
							stSaveInfo.Temp = "-";
							stSaveInfo.TempUnit = EnumAttrTemUnit.ATTR_TEMUNIT_Preserve;
							stSaveInfo.Alert = false;

							string strFaceInfo = "picture info:iWidth(" + tagInnerFaceJpg.m_stFaceJpgeSize.m_iWidth + "),iHeight(" + tagInnerFaceJpg.m_stFaceJpgeSize.m_iHeight + ")\t";
							strFaceInfo += string.Format("\tXMLlength {0}\t", content.Length);
							for (int iFaceAttrIndex = 0; iFaceAttrIndex < tagInnerFaceJpg.m_iFaceAttrSize; iFaceAttrIndex++)
							{
								// Splits one packed int. Its most significant byte (index 3 of
								// BitConverter's little-endian bytes) goes into the first four
								// bytes of the FaceAttribute block, and the low three bytes go
								// into the next four, with byte 7 left zero. Example: 0x05000020
								// becomes 0x05 and 0x000020.
								byte[] bytesFaceAttr = BitConverter.GetBytes(tagInnerFaceJpg.m_iFaceAttr[iFaceAttrIndex]);
								byte[] bytesInFaceAttr = new byte[8];
								bytesInFaceAttr[0] = bytesFaceAttr[3];
								bytesInFaceAttr[4] = bytesFaceAttr[0];
								bytesInFaceAttr[5] = bytesFaceAttr[1];
								bytesInFaceAttr[6] = bytesFaceAttr[2];
								FaceAttribute faceAttribute = (FaceAttribute)ByteToStruct(bytesInFaceAttr, typeof(FaceAttribute));

								// The name is taken from EnumFaceAttrName only when the type is
								// defined in EnumFaceAttrInfo; otherwise "Type" plus the number is
								// logged.
								if (Enum.IsDefined(typeof(EnumFaceAttrInfo), faceAttribute.iType))
								{
									strFaceInfo += Enum.GetName(typeof(EnumFaceAttrName), faceAttribute.iType) + ":";
								}
								else
								{
									strFaceInfo += "Type" + faceAttribute.iType + ":";
								}
								//iType(属性类型)；iValue(属性对应值)；iValu1
								switch (faceAttribute.iType)
								{
									case (int)EnumFaceAttrInfo.ATTR_AGE:
										stSaveInfo.Age = faceAttribute.iValue.ToString();
										break;
									case (int)EnumFaceAttrInfo.ATTR_GENDER:
										strFaceInfo += Enum.GetName(typeof(EnumAttrSexName), faceAttribute.iValue);

										stSaveInfo.Sex = Enum.GetName(typeof(EnumAttrSexName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_MASK:
										strFaceInfo += Enum.GetName(typeof(EnumAttrCommonName), faceAttribute.iValue);

										stSaveInfo.Mask = Enum.GetName(typeof(EnumAttrCommonName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_GLASSES:
										strFaceInfo += Enum.GetName(typeof(EnumAttrGlassesName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_FACERACE:
										strFaceInfo += Enum.GetName(typeof(EnumAttrRaceName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_EXPRESSION:
										strFaceInfo += Enum.GetName(typeof(EnumAttrExpressionName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_SMILE:
										// Any nonzero value counts as smiling.
										if (faceAttribute.iValue == 0)
										{
											strFaceInfo += Enum.GetName(typeof(EnumAttrSmileName), EnumAttrSmile.ATTR_SMILE_No);
										}
										else
										{
											strFaceInfo += Enum.GetName(typeof(EnumAttrSmileName), EnumAttrSmile.ATTR_SMILE_Yes);
										}
										break;
									case (int)EnumFaceAttrInfo.ATTR_NATION:
										// A negative value logs the Han name; zero or more logs
										// the Other name followed by the number.
										if (faceAttribute.iValue < 0)
										{
											strFaceInfo += Enum.GetName(typeof(EnumAttrNationName), EnumAttrNation.ATTR_NATION_Han);
										}
										else
										{
											strFaceInfo += Enum.GetName(typeof(EnumAttrNationName), EnumAttrNation.ATTR_NATION_Other) + faceAttribute.iValue;
										}
										break;
									case (int)EnumFaceAttrInfo.ATTR_TEMPERATURE:
										// Worked number: an iValue of 103650 gives (103650 −
										// 100000) / 100 = 36.5. The same figure is stored as the
										// record's Temp text.
										strFaceInfo += (float)((faceAttribute.iValue - 100000) / 100.0);
										stSaveInfo.Temp = ((float)((faceAttribute.iValue - 100000) / 100.0)).ToString();
										break;
									case (int)EnumFaceAttrInfo.ATTR_TEMPERATURE_UNIT:
										stSaveInfo.TempUnit = (EnumAttrTemUnit)faceAttribute.iValue;
										strFaceInfo += Enum.GetName(typeof(EnumAttrTemUnitName), faceAttribute.iValue);
										break;
									case (int)EnumFaceAttrInfo.ATTR_ABNORMAL_ALARM:
										// Only a value of exactly 1 raises the alert; any other
										// value leaves Alert false.
										stSaveInfo.Alert = faceAttribute.iValue == 1;
										strFaceInfo += Enum.GetName(typeof(EnumAttrAbnormalAlarmName), faceAttribute.iValue);
										break;
									default:
										strFaceInfo += faceAttribute.iValue;
										break;
								}
								strFaceInfo += "\t";
							}

							System.Console.WriteLine(strFaceInfo);
							// Added only after every attribute has been applied, so readers never
							// see a half-filled record.
							lock (listFacePicLock)
							{
								listFacePic.Add(stSaveInfo);
							}
							if (stSaveInfo.Alert)
							{
								// Runs on its own thread so that the three one-second beeps do not
								// hold up the metadata event thread. The label changes are still
								// posted to the UI thread. Hiding both labels at the end also
								// clears any disconnect warning shown meanwhile, until the next
								// five-second check.
								Thread thread = new Thread(new ThreadStart(() =>
								{
									BeginInvoke(new Action(() =>
									{
										labelAlert.BackColor = Color.Yellow;
										labelAlert.ForeColor = Color.Black;
										labelAlert.Text = resourceManagerThisForm.GetString("hightempalert");
										labelAlert2.BackColor = Color.Yellow;
										labelAlert2.ForeColor = Color.Black;
										labelAlert2.Text = resourceManagerThisForm.GetString("hightempalert");
										labelAlert.Show();
										labelAlert2.Show();
									}));
									int i;
									for (i = 0; i < 3; i++)
									{
										uint uType = 0x10;
										MessageBeep(uType);
										Thread.Sleep(1000);
									}
									try
									{
										BeginInvoke(new Action(() =>
										{
											labelAlert.Hide();
											labelAlert2.Hide();
										}));
									}
									catch (InvalidOperationException)
									{
										//the view item was closed during the alarm: there is nothing left to hide
									}
								}));
								thread.Start();
							}
						}
					}
				}
				else
				{
					int iIndex = 0;
					// Per-frame metadata. Channel 1 is chosen only for events from
					// _metadataLiveSource2.
					if (sender == _metadataLiveSource2)
					{
						iIndex = 1;
					}

					byte[] data = HandleMetadata(content);
					// Skipped while the channel's queue is null. InitPlayer replaces the queue,
					// which drops anything received before the player was set up.
					if (data != null && data.Length > 0 && m_Players.m_qMetadata[iIndex] != null)
					{
						m_Players.m_qMetadata[iIndex].Enqueue(data);
						
						iMetadataCountInFiveSeconds[iIndex]++;

						//--------  test ---------------
						StringBuilder datastring = new StringBuilder();
						datastring.Append(DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss fff") + " metadata ");
						// This dump is bounded by the data length, so short records are logged in
						// full.
						for (int i = 0; i < 64 && i < data.Length; i++)
						{
							datastring.Append(string.Format("{0:X2} ", data[i]));
						}
						datastring.Append("\n");
						File.AppendAllText(@".\temp\log_metadata_" + iIndex, datastring.ToString());
					}
				}
			}

		}

		private byte[] HandleMetadata(string metadataXml)
		{
			// Returns the decoded bytes of the first Data Value attribute, or null when decoding
			// throws.
			Regex regData = new Regex("<tt:Data Value=\"(\\S+)\">");
			Match matData = regData.Match(metadataXml);
			byte[] data = null;
			try
			{
				data = Convert.FromBase64String(matData.Groups[1].ToString());
			}
			catch (Exception ex)
			{
				Debug.Write(ex);
			}
			return data;
		}

		private void OnLiveStatusEvent(MetadataLiveSource arg1, LiveStatusEventArgs arg2)
		{
		}

		public override void Close()
		{
			// Timers are stopped first so that no tick feeds a player that is about to be deleted.
			if (timerGetData.Enabled == true)
				timerGetData.Stop();

			if (timerRefreshImglist.Enabled == true)
				timerRefreshImglist.Stop();

			if (timerCheckVideoAndMetaDataConnect.Enabled == true)
				timerCheckVideoAndMetaDataConnect.Stop();

			if (timerForLogInterval.Enabled == true)
				timerForLogInterval.Stop();

			//停止播放
			for (int i = 0; i < m_Players.GetPlayerCount(); ++i)
			{
				// A value of -1 marks a channel with no player.
				if (m_Players.m_iArrID[i] != -1)
				{
					m_PlayHelper.m_DeletePlayer(m_Players.m_iArrID[i]);
				}
			}

			m_PlayHelper.m_StopMonitorCPU();
			// Players are deleted before the play system itself.
			m_PlayHelper.m_DeleteSystem();

			//rawlivesource
			if (_rawLiveSource1 != null)
			{
				// Each live source is detached, switched out of live mode and closed, and then its
				// field is nulled so the five-second check treats it as absent.
				_rawLiveSource1.LiveContentEvent -= new EventHandler(OnLiveContentEvent_RawLiveSource);
				_rawLiveSource1.LiveModeStart = false;
				_rawLiveSource1.Close();
				_rawLiveSource1 = null;
			}

			if (_rawLiveSource2 != null)
			{
				_rawLiveSource2.LiveContentEvent -= new EventHandler(OnLiveContentEvent_RawLiveSource);
				_rawLiveSource2.LiveModeStart = false;
				_rawLiveSource2.Close();
				_rawLiveSource2 = null;
			}

			if (_metadataLiveSource != null)
			{
				_metadataLiveSource.LiveContentEvent -= new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
				_metadataLiveSource.LiveModeStart = false;
				_metadataLiveSource.Close();
				_metadataLiveSource = null;
			}

			if (_metadataLiveSource2 != null)
			{
				_metadataLiveSource2.LiveContentEvent -= new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
				_metadataLiveSource2.LiveModeStart = false;
				_metadataLiveSource2.Close();
				_metadataLiveSource2 = null;
			}
		}

		/// <summary>
		/// Because we have two mode which can be assigned to one player, we need to reset player whenerver the file format is changed.
		/// </summary>
		///
		private void InitPlayer(int iIndex, int videoType = 0)
		{

			RECT rect = new RECT();

			// An existing player on this channel is stopped, deleted and marked -1 before a new
			// one is created; the panel is invalidated to clear the last picture.
			if (m_Players.m_iArrID[iIndex] != -1)
			{
				m_Players.m_iSpeed[iIndex] = 0;

				//只有播放过调用这两项，否则会失败
				m_PlayHelper.m_Stop(m_Players.m_iArrID[iIndex]);

				m_PlayHelper.m_DeletePlayer(m_Players.m_iArrID[iIndex]);

				m_Players.m_iArrID[iIndex] = -1;

				m_panDisPlay[iIndex].Invalidate();// Repaint();
			}

			// Stream headers for the new player, indexed by videoType, so only 0 and 1 are valid.
			// The two blocks differ in one byte.
			byte[][] msgPlayHead = new byte[2][] { new byte[] {
					   0x19,	0x00,	0x80,	0x07,	0x38,	0x04,	0x15,	0x00,
						 0x00,	0x00,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0x53,	0x20,	0x4D,	0x55,	0x4C,	0x54,	0x49,	0x2D,
						 0x4D,	0x45,	0x44,	0x49,	0x41,	0x20,	0x53,	0x54,
						 0x52,	0x45,	0x41,	0x4D,	0x20,	0x28,	0x48,	0x2E,
						 0x32,	0x36,	0x34,	0x29,	0x00,	0x00,	0x00,	0x00,
						 0x00,	0x00,	0x00,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0x01,	0x10,	0x40,	0x1F,	0x00,	0x00,
						 0x80,	0x77,	0x4D,	0x00,	0x75,	0x04,	0x00,	0x00
			},
			new byte[] {
					   0x19,	0x00,	0x80,	0x07,	0x38,	0x04,	0x17,	0x00,
						 0x00,	0x00,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0x53,	0x20,	0x4D,	0x55,	0x4C,	0x54,	0x49,	0x2D,
						 0x4D,	0x45,	0x44,	0x49,	0x41,	0x20,	0x53,	0x54,
						 0x52,	0x45,	0x41,	0x4D,	0x20,	0x28,	0x48,	0x2E,
						 0x32,	0x36,	0x34,	0x29,	0x00,	0x00,	0x00,	0x00,
						 0x00,	0x00,	0x00,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,	0xFF,
						 0xFF,	0xFF,	0x01,	0x10,	0x40,	0x1F,	0x00,	0x00,
						 0x80,	0x77,	0x4D,	0x00,	0x75,	0x04,	0x00,	0x00
			}};
			try
			{
				// Fresh queues discard frames and metadata left from an earlier player. An m_iSync
				// of 10000 makes the first unmatched frames use the widest wait window of 40.
				m_Players.m_qFrame[iIndex] = new ConcurrentQueue<byte[]>();
				m_Players.m_qMetadata[iIndex] = new ConcurrentQueue<byte[]>();


				m_Players.m_qFrameWithMeta[iIndex] = new Queue<byte[]>();
				m_Players.m_iCount[iIndex] = 0;
				m_Players.m_iSync[iIndex] = 10000;

				System.Diagnostics.Debug.WriteLine("m_CreatePlayerFromVoD1");
				m_Players.m_iArrID[iIndex] = m_PlayHelper.m_CreatePlayerFromVoD(m_panDisPlay[iIndex].Handle,
											msgPlayHead[videoType],
											msgPlayHead[videoType].Length);
				System.Diagnostics.Debug.WriteLine("m_CreatePlayerFromVoD2");
				// On a negative ID an error box is shown and the method returns before any draw
				// setup, sizing or play.
				if (m_Players.m_iArrID[iIndex] < 0)
				{
					MessageBox.Show("Incorrect file format!", "Error");
					return;
				}

				// Two draw settings are sent with the same control code: first with iType 0, then
				// with CTRL_DRAW_MOTION_RECT. Each block is marshalled into CoTaskMem that is
				// freed right after the call.
				tagDrawEnable drawEnable = new tagDrawEnable();
				drawEnable.iSize = 0;
				drawEnable.iType = 0;
				drawEnable.iEnable = 1;
				drawEnable.iSize = Marshal.SizeOf(drawEnable);
				IntPtr structPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(drawEnable));
				Marshal.StructureToPtr(drawEnable, structPtr, true);
				m_PlayHelper.m_VODPlayerControl(m_Players.m_iArrID[iIndex], CTRL_DRAW_FACE_PARAM, structPtr, Marshal.SizeOf(drawEnable), new IntPtr(0));
				Marshal.FreeCoTaskMem(structPtr);

				drawEnable = new tagDrawEnable();
				drawEnable.iSize = 0;
				drawEnable.iType = (int)EM_PLAYER_CONTROL.CTRL_DRAW_MOTION_RECT;
				drawEnable.iEnable = 1;
				drawEnable.iSize = Marshal.SizeOf(drawEnable);
				structPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(drawEnable));
				Marshal.StructureToPtr(drawEnable, structPtr, true);
				m_PlayHelper.m_VODPlayerControl(m_Players.m_iArrID[iIndex], CTRL_DRAW_FACE_PARAM, structPtr, Marshal.SizeOf(drawEnable), new IntPtr(0));
				Marshal.FreeCoTaskMem(structPtr);

				// The full panel width with a 16:9 height, centred vertically. Example: in an
				// 800×600 panel the height is 450 and Y is 300 − 225 = 75. The rectangle is
				// converted to screen coordinates through this control.
				Rectangle tempRect = new Rectangle();

				tempRect.X = m_panDisPlay[iIndex].Left;
				tempRect.Width = m_panDisPlay[iIndex].Width;
				tempRect.Y = m_panDisPlay[iIndex].Height / 2 - m_panDisPlay[iIndex].Width * 9 / 16 / 2;
				tempRect.Height = m_panDisPlay[iIndex].Width * 9 / 16;
				tempRect = RectangleToScreen(tempRect);

				rect.left = tempRect.X;// Location.X;
				rect.right = tempRect.Right;
				rect.top = tempRect.Y;// Location.Y;
				rect.bottom = tempRect.Bottom;

				//设置播放句柄的显示区域
				int iRet = m_PlayHelper.m_SetPlayRect(m_Players.m_iArrID[iIndex], ref rect);

				//播放
				iRet = m_PlayHelper.m_Play(m_Players.m_iArrID[iIndex]);



			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
				Debug.WriteLine(e.StackTrace);
			}
		}

		/// <summary>
		/// Runs on the UI thread every 10 ms once timerGetData is started. Each channel that has a
		/// player is given one step of matching and then drained into its player.
		/// </summary>
		private void OnTMRGetData(object sender, EventArgs e)
		{

			for (int iIndex = 0; iIndex < 2; ++iIndex)
			{
				if (m_Players.m_iArrID[iIndex] != -1 && m_Players.m_qFrame[iIndex] != null && m_Players.m_qFrameWithMeta[iIndex] != null)
				{
					if (m_Players.m_qFrame[iIndex].Count > 0)
					{
						// Count is read again after the first call, which may dequeue. Example:
						// with two frames queued, the first call takes one, and 1 < 1 then stops
						// the second call.
						for (int i = 0; i < 2; i++)
						{
							if (i < m_Players.m_qFrame[iIndex].Count)
							{
								CompareAndTransFrameWithMetaData(iIndex);
							}
						}

						List<byte[]> listFrameWithMeta = new List<byte[]>();

						if (iIndex == 0)
						{

							// Channel 0 keeps ten merged frames buffered and feeds only the
							// surplus. Example: 13 queued means 3 are fed this tick.
							while (m_Players.m_qFrameWithMeta[iIndex].Count > 10)
							{
								byte[] dataWithMeta = m_Players.m_qFrameWithMeta[iIndex].Dequeue();

								int iRet1 = m_PlayHelper.m_PutFrameToPlayer(m_Players.m_iArrID[iIndex], dataWithMeta, dataWithMeta.Length);
								try
								{
									if (!Directory.Exists(@".\temp"))
									{
										Directory.CreateDirectory(@".\temp");
									}
									// OpenWrite does not truncate. Growing the length and seeking
									// to the old end appends the fed frame to
									// .\temp\stream_handled_0.
									FileStream fs = System.IO.File.OpenWrite(@".\temp\stream_handled_" + iIndex);
									long len = fs.Length;
									fs.SetLength(fs.Length + dataWithMeta.Length);
									fs.Position = len;

									for (int i = 0; i < dataWithMeta.Length; i++)
									{
										fs.WriteByte(dataWithMeta[i]);
									}
									fs.Close();
								}
								catch (Exception ex)
								{
									Debug.Write(ex);
								}


							}

						}
						else if (1 == iIndex)
						{
							//The thermal player may run ahead of the main player: hold it while it is too far ahead

							while (m_Players.m_qFrameWithMeta[1].Count > 0)
							{
								byte[] dataWithMetaThermal = m_Players.m_qFrameWithMeta[1].ElementAt(0);

								// Bytes 16–19 of a merged frame are copied from its metadata
								// record. Frames that went through TransFrameHead carry 0 there,
								// so they always pass the comparison below.
								int iFrameNoThermal = BitConverter.ToInt32(dataWithMetaThermal, 16);

								byte[] dataWithMetaMain = null;
								if (m_Players.m_qFrameWithMeta[0].Count > 0)
									dataWithMetaMain = m_Players.m_qFrameWithMeta[0].ElementAt(0);

								int iFrameNoMain = dataWithMetaMain == null ? 0 : BitConverter.ToInt32(dataWithMetaMain, 16);

								// The thermal frame is fed while its value stays within 50 of the
								// head of channel 0. Example: with main at 1000, 1040 is fed, but
								// 1060 waits for channel 0 to advance.
								if (iFrameNoThermal <= iFrameNoMain + 50)
								{
									dataWithMetaThermal = m_Players.m_qFrameWithMeta[iIndex].Dequeue();

									int iRet1 = m_PlayHelper.m_PutFrameToPlayer(m_Players.m_iArrID[iIndex], dataWithMetaThermal, dataWithMetaThermal.Length);
									try
									{
										if (!Directory.Exists(@".\temp"))
										{
											Directory.CreateDirectory(@".\temp");
										}
										FileStream fs = System.IO.File.OpenWrite(@".\temp\stream_handled_" + iIndex);
										long len = fs.Length;
										fs.SetLength(fs.Length + dataWithMetaThermal.Length);
										fs.Position = len;

										for (int i = 0; i < dataWithMetaThermal.Length; i++)
										{
											fs.WriteByte(dataWithMetaThermal[i]);
										}
										fs.Close();
									}
									catch (Exception ex)
									{
										Debug.Write(ex);
									}


								}
								else if (iFrameNoMain == 0)
								{
									dataWithMetaThermal = m_Players.m_qFrameWithMeta[iIndex].Dequeue();
									int iRet1 = m_PlayHelper.m_PutFrameToPlayer(m_Players.m_iArrID[iIndex], dataWithMetaThermal, dataWithMetaThermal.Length);
									try
									{
										if (!Directory.Exists(@".\temp"))
										{
											Directory.CreateDirectory(@".\temp");
										}
										FileStream fs = System.IO.File.OpenWrite(@".\temp\stream_handled_" + iIndex);
										long len = fs.Length;
										fs.SetLength(fs.Length + dataWithMetaThermal.Length);
										fs.Position = len;

										for (int i = 0; i < dataWithMetaThermal.Length; i++)
										{
											fs.WriteByte(dataWithMetaThermal[i]);
										}
										fs.Close();
									}
									catch (Exception ex)
									{
										Debug.Write(ex);
									}
								}
								else
									break;
							}


						}
					}
				}
			}
		}

		private void CompareAndTransFrameWithMetaData(int iIndex)
		{
			// Peeks without removing; the frame leaves the queue only in the hit or overflow paths
			// below.
			byte[] contentData = m_Players.m_qFrame[iIndex].ElementAt(0);

			bool hitFlag = false;
			int frameIndex = 0;
			for (int i = 0; i < m_Players.m_qMetadata[iIndex].Count; i++)
			{
				byte[] metaData = m_Players.m_qMetadata[iIndex].ElementAt(i);

				// Code type 1 (as set by GetFrameCodeType) uses a 28-byte tail and the H265 merge;
				// anything else uses 35 bytes and the H264 merge.
				int tailLength = m_Players.m_iVideoCodeType[iIndex] == 1 ? 28 : 35;
				byte[] metaDataTail = new byte[tailLength];

				Array.Copy(metaData, metaData.Length - tailLength, metaDataTail, 0, tailLength);
				//try to check if content data include tail data
				int matchCount = metaData.Length > 512 ? 512 : metaData.Length;
				int iContentStart = 0;
				for (int j = 0; j < contentData.Length; j++)
				{

					if (contentData[j] == metaDataTail[iContentStart])
					{
						iContentStart++;
					}
					else if (iContentStart == 4)
					{
						iContentStart++;
					}
					//ignore two bits <tt:pts> </tt:pts>
					else if ((iContentStart == 5 || iContentStart == 0) && tailLength == 28)
					{
						iContentStart++;
					}
					else
					{
						// Rewinds to the start of the partial match; the loop increment then
						// resumes one byte after it, so overlapping matches are not missed.
						j = j - iContentStart;
						iContentStart = 0;
					}


					if (iContentStart >= tailLength)
					{
						hitFlag = true;
						break;
					}
					if (j > matchCount)
						break;
				}

				if (hitFlag)
				{
					// frameIndex records how many metadata records sit in front of the match, so
					// they can be dropped together with it below.
					frameIndex = i;
					byte[] dataWithMeta = null;
					if (m_Players.m_iVideoCodeType[iIndex] == 1)
					{
						try
						{
							dataWithMeta = TransFrameWithMetaData_H265(iIndex, contentData, metaData);
						}
						catch (Exception ex)
						{
							Debug.Write(ex);
						}
					}
					else
					{
						try
						{
							dataWithMeta = TransFrameWithMetaData_H264(iIndex, contentData, metaData);
						}
						catch (Exception ex)
						{
							Debug.Write(ex);
						}
					}


					//a frame that could not be merged goes on with its own header, as a frame without metadata does
					if (m_Players.m_iCount[iIndex] > 0)
					{
						// m_iCount is read by the merge methods as the frame index before it is
						// incremented here.
						m_Players.m_qFrameWithMeta[iIndex].Enqueue(dataWithMeta ?? contentData);
					}
					Interlocked.Increment(ref m_Players.m_iCount[iIndex]);
					break;
				}
			}
			byte[] data;
			if (hitFlag)
			{
				m_Players.m_iSync[iIndex] = 0;
				// On a hit, the frame and the metadata up to and including the match are removed.
				// Example: a match at index 2 dequeues three records.
				m_Players.m_qFrame[iIndex].TryDequeue(out contentData);

				for (int i = 0; i <= frameIndex; i++)
				{
					byte[] tempData;
					m_Players.m_qMetadata[iIndex].TryDequeue(out tempData);
				}
			}
			else
			{
				// Each miss in a row widens the window of frames allowed to wait for metadata:
				// more than 30 misses allows 40, more than 20 allows 25, more than 10 allows 15,
				// otherwise 10. Example: at m_iSync 12 with 18 queued, the 3 oldest frames are
				// forwarded without metadata.
				m_Players.m_iSync[iIndex]++;

				int maxSync = 0;
				if (m_Players.m_iSync[iIndex] > 30)
					maxSync = 40;
				else if (m_Players.m_iSync[iIndex] > 20)
					maxSync = 25;
				else if (m_Players.m_iSync[iIndex] > 10)
					maxSync = 15;
				else
					maxSync = 10;

				byte[] tempData;

				while (m_Players.m_qFrame[iIndex].Count > maxSync)
				{
					bool ret = m_Players.m_qFrame[iIndex].TryDequeue(out tempData);
					if (ret)
					{
						TransFrameHead(iIndex, tempData);

						if (m_Players.m_iCount[iIndex] > 0)
						{
							m_Players.m_qFrameWithMeta[iIndex].Enqueue(tempData);
						}
						Interlocked.Increment(ref m_Players.m_iCount[iIndex]);
					}
				}
			}

			//clear some
			bool flag = false;
			// Caps the metadata queue at 50000 records, dropping the oldest when metadata arrives
			// that never matches.
			while (m_Players.m_qMetadata[iIndex].Count > 50000)
			{
				flag = m_Players.m_qMetadata[iIndex].TryDequeue(out data);
			}

			// See timeLast: this writes at most one line per timer second.
			if (DateTime.Now > timeLast)
			{
				Debug.WriteLine(string.Format("[td thermal] m_qFrame index {0} count {1}", iIndex, m_Players.m_qFrame[iIndex].Count));
				timeLast = DateTime.MaxValue;
			}

		}

		private void TransFrameHead(int iIndex, byte[] bytes)
		{
			// The old header is copied out first because the new one is written back over the same
			// 32 bytes of the frame.
			byte[] perData = new byte[32];
			Array.Copy(bytes, 0, perData, 0, 32);

			byte[] newData = new byte[32];

			byte[] bytesPackType = BitConverter.GetBytes(2);
			// Reversing puts 2 into big-endian order, 00 00 00 02. Bytes 2–5 of the old header are
			// reversed into bytes 4–7. Bytes 8–11 stay zero.
			Array.Reverse(bytesPackType);
			Array.Copy(bytesPackType, 0, newData, 0, 4);

			byte[] bytesTimeTick = new byte[4];
			Array.Copy(perData, 2, bytesTimeTick, 0, 4);
			Array.Reverse(bytesTimeTick);
			Array.Copy(bytesTimeTick, 0, newData, 4, 4);


			// Bytes 12–15 hold the running frame count in little-endian order, bytes 16–19 are
			// zero, and bytes 20–23 hold the payload length. Example: a 1032-byte frame stores
			// 1000 there.
			byte[] bytesFrameIndex = BitConverter.GetBytes(m_Players.m_iCount[iIndex]);
			Array.Copy(bytesFrameIndex, 0, newData, 12, 4);


			byte[] byFrameSeq = BitConverter.GetBytes(0);//byte[] {0,0,0,0};
			Array.Copy(byFrameSeq, 0, newData, 16, 4);


			byte[] bytesData1 = BitConverter.GetBytes(bytes.Length - 32);
			Array.Copy(bytesData1, 0, newData, 20, 4);


			byte[] Reserved = new byte[4];
			Array.Copy(Reserved, 0, newData, 24, 4);
			Array.Copy(Reserved, 0, newData, 28, 4);

			Array.Copy(newData, 0, bytes, 0, 32);
		}

		private byte[] TransFrameWithMetaData_H264(int iIndex, byte[] data, byte[] metadata)
		{
			// Rewrites the frame header in place, exactly as TransFrameHead does, so the caller's
			// array is changed even if the merge below throws.
			byte[] perData = new byte[32];
			Array.Copy(data, 0, perData, 0, 32);

			byte[] newData = new byte[32];

			byte[] bytesPackType = BitConverter.GetBytes(2);
			Array.Reverse(bytesPackType);
			Array.Copy(bytesPackType, 0, newData, 0, 4);

			byte[] bytesTimeTick = new byte[4];
			Array.Copy(perData, 2, bytesTimeTick, 0, 4);
			Array.Reverse(bytesTimeTick);
			Array.Copy(bytesTimeTick, 0, newData, 4, 4);


			byte[] bytesFrameIndex = BitConverter.GetBytes(m_Players.m_iCount[iIndex]);
			Array.Copy(bytesFrameIndex, 0, newData, 12, 4);


			byte[] byFrameSeq = BitConverter.GetBytes(0);//byte[] {0,0,0,0};
			Array.Copy(byFrameSeq, 0, newData, 16, 4);


			byte[] bytesData1 = BitConverter.GetBytes(data.Length - 32);
			Array.Copy(bytesData1, 0, newData, 20, 4);


			byte[] Reserved = new byte[4];
			Array.Copy(Reserved, 0, newData, 24, 4);
			Array.Copy(Reserved, 0, newData, 28, 4);

			Array.Copy(newData, 0, data, 0, 32);


			// The merged frame is the frame header, then the metadata body without its 32-byte
			// head and 35-byte tail, then the frame payload. Example: 135 bytes of metadata and a
			// 1032-byte frame give 1100 bytes, with the metadata body at 32–99 and the payload
			// from 100.
			byte[] newFullData = new byte[(metadata.Length + data.Length - 32 - 35)];

			Array.Copy(data, 0, newFullData, 0, 32);
			// Bytes 16–19 come from the metadata; OnTMRGetData reads them to pace channel 1.
			Array.Copy(metadata, 16, newFullData, 16, 4);
			Array.Copy(metadata, 32, newFullData, 32, metadata.Length - 32 - 35);
			Array.Copy(data, 32, newFullData, metadata.Length - 35, data.Length - 32);

			// The lengths are written last. Continuing the example, bytes 20–23 get 1068 and bytes
			// 4–7 get 1100, which replaces the time value written into the header above.
			byte[] bytesPackLength = BitConverter.GetBytes(newFullData.Length - 32);
			Array.Copy(bytesPackLength, 0, newFullData, 20, 4);

			byte[] bytesPackLength2 = BitConverter.GetBytes(newFullData.Length);
			Array.Copy(bytesPackLength2, 0, newFullData, 4, 4);

			return newFullData;
		}

		private byte[] TransFrameWithMetaData_H265(int iIndex, byte[] data, byte[] metadata)
		{
			// Same header rewrite on the caller's array. For this code type the frame keeps its
			// own payload, and only bytes 16–19 are taken from the metadata.
			byte[] perData = new byte[32];
			Array.Copy(data, 0, perData, 0, 32);

			byte[] newData = new byte[32];

			byte[] bytesPackType = BitConverter.GetBytes(2);
			Array.Reverse(bytesPackType);
			Array.Copy(bytesPackType, 0, newData, 0, 4);

			byte[] bytesTimeTick = new byte[4];
			Array.Copy(perData, 2, bytesTimeTick, 0, 4);
			Array.Reverse(bytesTimeTick);
			Array.Copy(bytesTimeTick, 0, newData, 4, 4);


			byte[] bytesFrameIndex = BitConverter.GetBytes(m_Players.m_iCount[iIndex]);
			Array.Copy(bytesFrameIndex, 0, newData, 12, 4);


			byte[] byFrameSeq = BitConverter.GetBytes(0);//byte[] {0,0,0,0};
			Array.Copy(byFrameSeq, 0, newData, 16, 4);


			byte[] bytesData1 = BitConverter.GetBytes(data.Length - 32);
			Array.Copy(bytesData1, 0, newData, 20, 4);


			byte[] Reserved = new byte[4];
			Array.Copy(Reserved, 0, newData, 24, 4);
			Array.Copy(Reserved, 0, newData, 28, 4);

			Array.Copy(newData, 0, data, 0, 32);

			byte[] newFullData = new byte[(data.Length)];

			Array.Copy(data, 0, newFullData, 0, 32);
			Array.Copy(metadata, 16, newFullData, 16, 4);
			Array.Copy(data, 32, newFullData, 32, data.Length - 32);


			// check if metadata meet SEI requirement,if fullfilled ,then try to insert to NU
			// 0,0,1,0x4E.
			newFullData = TransSEIforh265(newFullData);

			// Lengths are written after the possible one-byte insertion. Example: a 1032-byte
			// frame that gains a byte stores 1001 at 20 and 1033 at 4.
			byte[] bytesPackLength = BitConverter.GetBytes(newFullData.Length - 32);
			Array.Copy(bytesPackLength, 0, newFullData, 20, 4);

			byte[] bytesPackLength2 = BitConverter.GetBytes(newFullData.Length);
			Array.Copy(bytesPackLength2, 0, newFullData, 4, 4);

			return newFullData;
		}

		private byte[] TransSEIforh265(byte[] data)
		{
			int iPos = 0;
			bool insertSeiFlag = false;
			// Searches roughly the first 513 bytes for 00 00 01 4E 01. On a mismatch, i moves back
			// so the loop resumes one byte after the start of the partial match.
			byte[] seiFeature = new byte[5] { 0x00, 0x00, 0x01, 0x4E, 0x01 };
			int i = 0;
			int matchCount = 0;
			for (; i < data.Length; ++i)
			{
				if (data[i] == seiFeature[matchCount])
				{

					++matchCount;
				}
				else
				{
					//back move
					i = i - matchCount;
					matchCount = 0;
				}

				if (matchCount > 4)
				{
					insertSeiFlag = true;
					// After the fifth matching byte, i points at its last byte, so iPos is the
					// index just before the pattern.
					iPos = i - matchCount;
					break;
				}

				if (i > 512)
				{
					break;
				}
			}
			//Insert
			if (insertSeiFlag)
			{
				// A zero byte is inserted in front of the pattern. Example: a pattern at 100–104
				// gives iPos 99, new[100] = 0, and data[100..] moves up one, so the sequence reads
				// 00 00 00 01 4E 01. Without a match, the input array is returned as it is.
				byte[] newData = new byte[(data.Length + 1)];

				Array.Copy(data, 0, newData, 0, iPos + 1);
				Array.Copy(data, iPos + 1, newData, iPos + 2, data.Length - iPos - 1);

				return newData;
			}
			else
			{
				return data;
			}
		}

		private void m_PlayEndFun(int _iID)
		{
		}

		private void TimerRefreshImglist_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Runs on a pool thread; RefreshImageList marshals the label updates itself.
			RefreshImageList();
		}

		private void RefreshImageList()
		{
			List<FacePicFileStruct> arrInfo;
			lock (listFacePicLock)
			{
				// Keeps the newest 510 records. Example: with 25 records, GetRange(15, 10) copies
				// entries 15–24 for display.
				if (listFacePic.Count() > 510)
				{
					listFacePic.RemoveRange(0, listFacePic.Count() - 510);
				}

				if (listFacePic.Count() > 10)
					arrInfo = listFacePic.GetRange(listFacePic.Count() - 1 - 9, 10);
				else
					arrInfo = listFacePic.ToList();
			}

			for (int i = 0; i < panelShowTarget.Controls.Count && i < arrInfo.Count(); i++)
			{
				// Viewer 0 gets the newest record. SetImage runs on the calling thread, while the
				// text setters go through a synchronous Invoke; an Invoke that fails, for example
				// once the control is gone, is only logged.
				FacePicFileStruct stInfo = arrInfo[arrInfo.Count - 1 - i];
				ImageViewer tempImageViewer = panelShowTarget.Controls[i] as ImageViewer;
				if (tempImageViewer != null)
				{
					tempImageViewer.SetImage(stInfo.PicFileName);
					try
					{
						Invoke(new EventHandler(delegate
						{
							// Any value other than "Male", including "-", shows the female text.
							// Likewise, any mask value other than "Yes" shows no mask, and any
							// unit other than Centigrade shows °F.
							string strSex = stInfo.Sex == "Male" ? resourceManagerThisForm.GetString("strSexMale") : resourceManagerThisForm.GetString("strSexFemale");
							tempImageViewer.SetSex(strSex);
							tempImageViewer.SetAge(resourceManagerThisForm.GetString("strAge") +" " + stInfo.Age);
							string strTemUnit = ((stInfo.TempUnit == EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade) ? "°C" : "°F");
							tempImageViewer.SetTemp(stInfo.Temp + strTemUnit);

							string strMask = stInfo.Mask == "Yes" ? resourceManagerThisForm.GetString("strWearingMask") : resourceManagerThisForm.GetString("strNoMask");
							tempImageViewer.SetMask(strMask);
							tempImageViewer.SetAlert(stInfo.Alert);
						}));
					}
					catch (Exception ex)
					{
						Debug.Write(ex);
					}
				}
			}
		}

		private void m_FormPlayerClose(object sender, EventArgs e)
		{
			int index = 0;

			// Handles channel 0 only. timerGetData is stopped only when no channel still holds a
			// player ID.
			m_Players.m_iSpeed[index] = 0;
			m_PlayHelper.m_Stop(m_Players.m_iArrID[index]);
			m_PlayHelper.m_DeletePlayer(m_Players.m_iArrID[index]);
			m_Players.m_iArrID[index] = -1;

			m_panDisPlay[index].Invalidate();// Repaint();

			for (int i = 0; i < m_Players.GetPlayerCount(); ++i)
			{
				if (m_Players.m_iArrID[i] != -1)
				{
					return;
				}
			}

			timerGetData.Stop();
		}


		private void buttonClosePlayer_Click(object sender, System.EventArgs e)
		{
			m_FormPlayerClose(sender, e);
		}

		private void ThermalViewItemUserControl_SizeChanged(object sender, EventArgs e)
		{
			// Fullscreen flags are checked in order, so an enlarged panel 1 wins over panel 2 and
			// over single-frame mode. Each branch fits a 16:9 rectangle: in a 1000×400 panel, 9000
			// > 6400, so the width becomes 711 and X becomes 500 − 355 = 145.
			if (m_bFullScreen[0])
			{
				int iIndex = 0;
				m_panDisPlay[iIndex].Size = this.ClientRectangle.Size;
				Rectangle tempRect = new Rectangle();

				//proportion 16:9

				if (m_panDisPlay[iIndex].Width * 9 > m_panDisPlay[iIndex].Height * 16)
				{
					tempRect.X = (m_panDisPlay[iIndex].Width / 2) - (m_panDisPlay[iIndex].Height * 16 / 9 / 2);
					tempRect.Width = m_panDisPlay[iIndex].Height * 16 / 9;
					tempRect.Y = m_panDisPlay[iIndex].Top;
					tempRect.Height = m_panDisPlay[iIndex].Height;
				}
				else
				{
					tempRect.X = m_panDisPlay[iIndex].Left;
					tempRect.Width = m_panDisPlay[iIndex].Width;
					tempRect.Y = (m_panDisPlay[iIndex].Height / 2) - (m_panDisPlay[iIndex].Width * 9 / 16 / 2);
					tempRect.Height = m_panDisPlay[iIndex].Width * 9 / 16;
				}

				//windows
				tempRect = RectangleToScreen(tempRect);
				RECT rect = new RECT();
				rect.left = tempRect.X;// Location.X;
				rect.right = tempRect.Right;
				rect.top = tempRect.Y;// Location.Y;
				rect.bottom = tempRect.Bottom;

				int iRet = m_PlayHelper.m_SetPlayRect(m_Players.m_iArrID[iIndex], ref rect);
			}
			else if (m_bFullScreen[1])
			{
				int iIndex = 1;
				m_panDisPlay[iIndex].Top = 0;
				m_panDisPlay[iIndex].Left = 0;
				// Panel 2 fills the whole control, using Size here where the branch above uses
				// ClientRectangle.
				m_panDisPlay[iIndex].Size = this.Size;
				Rectangle tempRect = new Rectangle();

				//proportion 16:9

				if (m_panDisPlay[iIndex].Width * 9 > m_panDisPlay[iIndex].Height * 16)
				{
					tempRect.X = (m_panDisPlay[iIndex].Width / 2) - (m_panDisPlay[iIndex].Height * 16 / 9 / 2);
					tempRect.Width = m_panDisPlay[iIndex].Height * 16 / 9;
					tempRect.Y = m_panDisPlay[iIndex].Top;
					tempRect.Height = m_panDisPlay[iIndex].Height;
				}
				else
				{
					tempRect.X = m_panDisPlay[iIndex].Left;
					tempRect.Width = m_panDisPlay[iIndex].Width;
					tempRect.Y = (m_panDisPlay[iIndex].Height / 2) - (m_panDisPlay[iIndex].Width * 9 / 16 / 2);
					tempRect.Height = m_panDisPlay[iIndex].Width * 9 / 16;
				}

				//windows
				tempRect = RectangleToScreen(tempRect);
				RECT rect = new RECT();
				rect.left = tempRect.X;// Location.X;
				rect.right = tempRect.Right;
				rect.top = tempRect.Y;// Location.Y;
				rect.bottom = tempRect.Bottom;

				int iRet = m_PlayHelper.m_SetPlayRect(m_Players.m_iArrID[iIndex], ref rect);
			}
			else if (m_bFullScreen[3])
			{
				// Single-frame mode only sizes channel 0, whose panel is docked to fill panelVideo
				// by radioButtonSingleFrame_CheckedChanged.
				int iIndex = 0;

				panelExpander.Top = tabControlRight.Height / 2 - 70;
				panelExpander.Left = tabControlRight.Left - 10;

				panelVideo.Left = 0;
				panelVideo.Top = 0;
				panelVideo.Width = panelExpander.Left;
				panelVideo.Height = this.Height;

				Rectangle tempRect = new Rectangle();

				//proportion 16:9

				if (m_panDisPlay[iIndex].Width * 9 > m_panDisPlay[iIndex].Height * 16)
				{
					tempRect.X = (m_panDisPlay[iIndex].Width / 2) - (m_panDisPlay[iIndex].Height * 16 / 9 / 2);
					tempRect.Width = m_panDisPlay[iIndex].Height * 16 / 9;
					tempRect.Y = m_panDisPlay[iIndex].Top;
					tempRect.Height = m_panDisPlay[iIndex].Height;
				}
				else
				{
					tempRect.X = m_panDisPlay[iIndex].Left;
					tempRect.Width = m_panDisPlay[iIndex].Width;
					tempRect.Y = (m_panDisPlay[iIndex].Height / 2) - (m_panDisPlay[iIndex].Width * 9 / 16 / 2);
					tempRect.Height = m_panDisPlay[iIndex].Width * 9 / 16;
				}

				//windows
				tempRect = RectangleToScreen(tempRect);
				RECT rect = new RECT();
				rect.left = tempRect.X;// Location.X;
				rect.right = tempRect.Right;
				rect.top = tempRect.Y;// Location.Y;
				rect.bottom = tempRect.Bottom;

				int iRet = m_PlayHelper.m_SetPlayRect(m_Players.m_iArrID[iIndex], ref rect);


			}
			else
			{
				//panelExpander
				panelExpander.Top = tabControlRight.Height / 2 - 70;
				panelExpander.Left = tabControlRight.Left - 10;

				panelVideo.Left = 0;
				panelVideo.Top = 0;
				panelVideo.Width = panelExpander.Left;
				panelVideo.Height = this.Height;

				panelVideo1.Left = 0;
				panelVideo1.Top = 0;
				panelVideo1.Width = (panelVideo.Width) / 2 - 1;
				panelVideo1.Height = panelVideo.Height;

				panelVideo2.Left = panelVideo1.Width + 1;
				panelVideo2.Top = 0;
				panelVideo2.Width = (panelVideo.Width) / 2 - 1;
				panelVideo2.Height = panelVideo.Height;

				panelShowTarget.Height = (tabControlRight.Height) - 100;

				for (int iIndex = 0; iIndex < 2; ++iIndex)
				{
					//proportion 16:9

					Rectangle tempRect = new Rectangle();

					if (m_panDisPlay[iIndex].Width * 9 > m_panDisPlay[iIndex].Height * 16)
					{
						tempRect.X = (m_panDisPlay[iIndex].Width / 2) - (m_panDisPlay[iIndex].Height * 16 / 9 / 2);
						tempRect.Width = m_panDisPlay[iIndex].Height * 16 / 9;
						// The pillarbox X is computed inside the panel, so channel 1 adds its
						// panel width to land in the right half. panelVideo sits at 0,0, so panel
						// coordinates can go through this control's RectangleToScreen.
						if (iIndex == 1)
							tempRect.X = tempRect.X + m_panDisPlay[iIndex].Width;

						tempRect.Y = m_panDisPlay[iIndex].Top;
						tempRect.Height = m_panDisPlay[iIndex].Height;
					}
					else
					{
						tempRect.X = m_panDisPlay[iIndex].Left;
						tempRect.Width = m_panDisPlay[iIndex].Width;
						tempRect.Y = (m_panDisPlay[iIndex].Height / 2) - (m_panDisPlay[iIndex].Width * 9 / 16 / 2);
						tempRect.Height = m_panDisPlay[iIndex].Width * 9 / 16;
					}

					//windows
					tempRect = RectangleToScreen(tempRect);
					RECT rect = new RECT();
					rect.left = tempRect.X;// Location.X;
					rect.right = tempRect.Right;
					rect.top = tempRect.Y;// Location.Y;
					rect.bottom = tempRect.Bottom;

					int iRet = m_PlayHelper.m_SetPlayRect(m_Players.m_iArrID[iIndex], ref rect);
				}
			}

		}

		private void buttonSelectMainCamera_Click(object sender, EventArgs e)
		{
			ItemPickerForm itemPickerForm = new ItemPickerForm();


			itemPickerForm.KindFilter = VideoOS.Platform.Kind.Camera;
			itemPickerForm.SelectedItem = this._selectedCameraItem;
			itemPickerForm.AutoAccept = true;

			itemPickerForm.StartPosition = FormStartPosition.CenterParent;
			itemPickerForm.Text = resourceManagerThisForm.GetString("FormTitleSelectMainCamera");
			itemPickerForm.Init();
			if (itemPickerForm.ShowDialog() == DialogResult.OK)
			{
				// Accepting a main camera first runs the thermal camera picker, so both channels
				// are chosen one after the other.
				buttonSelectThermalCamera_Click(sender, e);

				if (_metadataLiveSource != null)
				{
					_metadataLiveSource.LiveContentEvent -= new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
					_metadataLiveSource.LiveStatusEvent -= new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
					_metadataLiveSource.Close();
					_metadataLiveSource = null;
				}


				if (_rawLiveSource1 != null)
				{
					_rawLiveSource1.LiveContentEvent -= new EventHandler(OnLiveContentEvent_RawLiveSource);
					_rawLiveSource1.Close();
					_rawLiveSource1 = null;
				}

				this._selectedCameraItem = itemPickerForm.SelectedItem;

				if (this._selectedCameraItem != null)
				{
					// The probe source only collects the first frames to detect the codec. The
					// live source below carries the frames that are played.
					tempRawLiveSource[0] = new RawLiveSource(_selectedCameraItem);
					tempRawLiveSource[0].StreamId = Guid.Empty;
					m_Players.m_listFrameForInit[0] = new List<byte[]>();
					tempRawLiveSource[0].LiveContentEvent += new EventHandler(OnLiveContentEvent_RawLiveSource_Head);
					tempRawLiveSource[0].Init();
					tempRawLiveSource[0].LiveModeStart = true;


					_rawLiveSource1 = new RawLiveSource(_selectedCameraItem);
					_rawLiveSource1.LiveContentEvent += new EventHandler(OnLiveContentEvent_RawLiveSource);
					_rawLiveSource1.StreamId = Guid.Empty;
					_rawLiveSource1.Init();
					_rawLiveSource1.LiveModeStart = true;
					// Stores the camera's ObjectId under the embedded-camera property and persists
					// it with SaveAllProperties further down.
					_viewItemManager.SetProperty(ClientControl.EmbeddedCameraFQIDProperty, _selectedCameraItem.FQID.ObjectId.ToString());

					timerGetData.Start();

					List<Item> relatedItems = new List<Item>();

					// Only the first related item of kind Metadata is used.
					for (int i = 0; i < _selectedCameraItem.GetRelated().Count; i++)
					{
						if (Kind.Metadata == _selectedCameraItem.GetRelated()[i].FQID.Kind)
						{
							relatedItems.Add(_selectedCameraItem.GetRelated()[i]);
						}
					}
					if (relatedItems.Count > 0)
					{
						_selectedMetadataItem = relatedItems[0];
						_metadataLiveSource = new MetadataLiveSource(_selectedMetadataItem);
						try
						{
							_metadataLiveSource.Init();
							_metadataLiveSource.LiveContentEvent += new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
							_metadataLiveSource.LiveStatusEvent += new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
							_metadataLiveSource.ErrorEvent += new Action<MetadataLiveSource, Exception>(OnErrorEvent);

							_rawLiveSource1.LiveModeStart = true;
							if (_rawLiveSource2 != null)
								_rawLiveSource2.LiveModeStart = true;
							// The raw sources are switched to live mode before the metadata
							// sources, and Thread.Sleep then blocks the UI thread for two seconds.
							// If Init or the event hookup throws, the metadata source is dropped
							// and the raw video keeps running.
							Thread.Sleep(2000);
							_metadataLiveSource.LiveModeStart = true;
							if (_metadataLiveSource2 != null)
								_metadataLiveSource2.LiveModeStart = true;
						}
						catch (Exception ex)
						{
							Debug.WriteLine("Could not Init:" + ex.Message);
							_metadataLiveSource = null;
						}
					}
				}
				else
				{
					_viewItemManager.SetProperty(ClientControl.EmbeddedCameraFQIDProperty, String.Empty);
				}
				_viewItemManager.SaveAllProperties();
				ThermalViewItemUserControl_SizeChanged(null, null);
			}

		}

		private void OnLiveContentEvent_RawLiveSource_Head(object sender, EventArgs e)
		{
			//如果是右边的源抛出的事件，使用右边的资源管理对象
			//if the right of the event, using the right of the source management object

			int iIndex = 0;
			// Any sender other than the channel 1 probe is taken as channel 0.
			if (sender == tempRawLiveSource[1])
			{
				iIndex = 1;
			}

			try
			{
				byte[] data = (e as LiveContentRawEventArgs).LiveContent.Content;
				m_Players.m_listFrameForInit[iIndex].Add(data);
				iFrameCountInFiveSeconds[iIndex]++;

				// On the fourth frame, that frame's code type decides the player. The probe
				// detaches itself, InitPlayer is posted to the UI thread (it uses panel handles
				// and a message box), and the probe is closed.
				if (m_Players.m_listFrameForInit[iIndex].Count > 3)
				{
					m_Players.m_iVideoCodeType[iIndex] = GetFrameCodeType(data);
					m_Players.m_bVideoCodeTypeChanged[iIndex] = true;
					tempRawLiveSource[iIndex].LiveContentEvent -= new EventHandler(OnLiveContentEvent_RawLiveSource_Head);

					BeginInvoke(new Action(() =>
					{
						InitPlayer(iIndex, m_Players.m_iVideoCodeType[iIndex]);
					}));

					tempRawLiveSource[iIndex].Close();
					tempRawLiveSource[iIndex] = null;
				}
			}
			catch (Exception ex)
			{
				Debug.Write(ex);
			}
		}

		private int GetFrameCodeType(byte[] bytes)
		{
			int type = 0;
			// Bytes 6–7 equal to 00 0A give type 0, and 00 0E gives type 1. Anything else,
			// including a null array, falls back to 0.
			if (bytes != null && bytes[6] == 0 && 0x0A == bytes[7])
			{
				type = 0;
			}
			else if (bytes != null && bytes[6] == 0 && 0x0E == bytes[7])
			{
				type = 1;
			}

			return type;
		}

		private void buttonSelectThermalCamera_Click(object sender, EventArgs e)
		{
			ItemPickerForm itemPickerForm = new ItemPickerForm();


			itemPickerForm.KindFilter = VideoOS.Platform.Kind.Camera;
			itemPickerForm.SelectedItem = this._selectedCameraItem2;
			itemPickerForm.AutoAccept = true;

			itemPickerForm.StartPosition = FormStartPosition.CenterParent;
			itemPickerForm.Text = resourceManagerThisForm.GetString("FormTitleSelectThermalCamera");
			itemPickerForm.Init();
			if (itemPickerForm.ShowDialog() == DialogResult.OK)
			{
				// Like the main camera button, but for channel 1. The metadata events are hooked
				// before Init, live mode starts without a delay, and cancelling leaves the old
				// sources running.
				if (_metadataLiveSource2 != null)
				{
					_metadataLiveSource2.LiveContentEvent -= new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
					_metadataLiveSource2.LiveStatusEvent -= new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
					_metadataLiveSource2.Close();
					_metadataLiveSource2 = null;
				}

				if (_rawLiveSource2 != null)
				{
					_rawLiveSource2.LiveContentEvent -= new EventHandler(OnLiveContentEvent_RawLiveSource);
					_rawLiveSource2.Close();
					_rawLiveSource2 = null;
				}

				this._selectedCameraItem2 = itemPickerForm.SelectedItem;

				if (this._selectedCameraItem2 != null)
				{
					tempRawLiveSource[1] = new RawLiveSource(_selectedCameraItem2);
					tempRawLiveSource[1].StreamId = Guid.Empty;
					m_Players.m_listFrameForInit[1] = new List<byte[]>();
					tempRawLiveSource[1].LiveContentEvent += new EventHandler(OnLiveContentEvent_RawLiveSource_Head);
					tempRawLiveSource[1].Init();
					tempRawLiveSource[1].LiveModeStart = true;



					_rawLiveSource2 = new RawLiveSource(_selectedCameraItem2);
					_rawLiveSource2.StreamId = Guid.Empty;
					_rawLiveSource2.LiveContentEvent += new EventHandler(OnLiveContentEvent_RawLiveSource);
					_rawLiveSource2.Init();
					_rawLiveSource2.LiveModeStart = true;

					timerGetData.Start();
					List<Item> relatedItems = new List<Item>();

					for (int i = 0; i < _selectedCameraItem2.GetRelated().Count; i++)
					{
						if (Kind.Metadata == _selectedCameraItem2.GetRelated()[i].FQID.Kind)
						{
							relatedItems.Add(_selectedCameraItem2.GetRelated()[i]);
						}
					}
					if (relatedItems.Count > 0)
					{
						_selectedMetadataItem2 = relatedItems[0];
						_metadataLiveSource2 = new MetadataLiveSource(_selectedMetadataItem2);
						try
						{
							_metadataLiveSource2.LiveContentEvent += new Action<MetadataLiveSource, MetadataLiveContent>(OnLiveContentEvent_MetadataSource);
							_metadataLiveSource2.LiveStatusEvent += new Action<MetadataLiveSource, LiveStatusEventArgs>(OnLiveStatusEvent);
							_metadataLiveSource2.ErrorEvent += new Action<MetadataLiveSource, Exception>(OnErrorEvent);

							_metadataLiveSource2.Init();
							_metadataLiveSource2.LiveModeStart = true;
						}
						catch (Exception ex)
						{
							Debug.WriteLine("Could not Init:" + ex.Message);
							_metadataLiveSource2 = null;
						}
					}

				}
				else
				{
					// An empty selection clears the same embedded-camera property that the main
					// camera button sets.
					_viewItemManager.SetProperty(ClientControl.EmbeddedCameraFQIDProperty, String.Empty);
				}
				_viewItemManager.SaveAllProperties();
			}
			return;

		}

		private void tabControlRight_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the history list just below the paging bar and fitted to the tab height.
			panelHistoryInfo.Top = panelSubPageInfo.Bottom + 3;
			panelHistoryInfo.Height = tabControlRight.Height - panelSubPageInfo.Height - 30;
		}

		private void tabControlRight_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 2 is tabPage3, the history page. Selecting it clears all ten viewers and takes
			// a fresh snapshot.
			if (tabControlRight.SelectedIndex == 2)
			{
				for (int i = 0; i < panelHistoryInfo.Controls.Count; i++)
				{
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage("");

						Invoke(new EventHandler(delegate
						{
							tempImageViewer.SetAge("");
							tempImageViewer.SetMask("");
							tempImageViewer.SetSex("");
							tempImageViewer.SetTemp("");
						}));
					}
				}

				lock (listFacePicLock)
				{
					arrHistoryInfo = listFacePic.ToArray();
				}
				Array.Reverse(arrHistoryInfo);
				iHistoryIndex[0] = 1;
				// Pages of ten, rounded up. Example: 25 records give 3 pages. An empty list gives
				// (−1)/10 + 1 = 1, because integer division truncates toward zero, so the label
				// reads "1/1".
				iHistoryIndex[1] = (arrHistoryInfo.Length - 1) / 10 + 1;
				labelSubPageInfo.Text = String.Format("{0}/{1}", iHistoryIndex[0], iHistoryIndex[1]);

				FacePicFileStruct[] arrInfo = new FacePicFileStruct[10];

				if (arrHistoryInfo.Length > 10)
				{
					Array.Copy(arrHistoryInfo, 0, arrInfo, 0, 10);
				}
				else
				{
					arrInfo = arrHistoryInfo;
				}

				for (int i = 0; i < panelHistoryInfo.Controls.Count && i < arrInfo.Count(); i++)
				{
					FacePicFileStruct stInfo = arrInfo[i];
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage(stInfo.PicFileName);

						Invoke(new EventHandler(delegate
						{
							string strSex = stInfo.Sex == "Male" ? resourceManagerThisForm.GetString("strSexMale") : resourceManagerThisForm.GetString("strSexFemale");
							tempImageViewer.SetSex(strSex);
							tempImageViewer.SetAge(resourceManagerThisForm.GetString("strAge")+ " " + stInfo.Age);
							string strTemUnit = ((stInfo.TempUnit == EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade) ? "°C" : "°F");
							tempImageViewer.SetTemp(stInfo.Temp + strTemUnit);

							string strMask = stInfo.Mask == "Yes" ? resourceManagerThisForm.GetString("strWearingMask") : resourceManagerThisForm.GetString("strNoMask");
							tempImageViewer.SetMask(strMask);
							tempImageViewer.SetAlert(stInfo.Alert);
						}));
					}
				}
			}
		}

		private void buttonPre_Click(object sender, EventArgs e)
		{
			if (iHistoryIndex[0] > 1)
			{
				for (int i = 0; i < panelHistoryInfo.Controls.Count; i++)
				{
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage("");

						Invoke(new EventHandler(delegate
						{
							tempImageViewer.SetAge("");
							tempImageViewer.SetMask("");
							tempImageViewer.SetSex("");
							tempImageViewer.SetTemp("");
						}));
					}
				}
				iHistoryIndex[0] = iHistoryIndex[0] - 1;
				labelSubPageInfo.Text = String.Format("{0}/{1}", iHistoryIndex[0], iHistoryIndex[1]);

				FacePicFileStruct[] arrInfo = null;
				// A full page is copied when records exist beyond this page; otherwise the
				// remainder is copied. Example: 25 records on page 2 copy ten from index 10.
				if (arrHistoryInfo.Length > iHistoryIndex[0] * 10)
				{
					arrInfo = new FacePicFileStruct[10];
					Array.Copy(arrHistoryInfo, (iHistoryIndex[0] * 10 - 10), arrInfo, 0, 10);
				}
				else
				{
					int len = arrHistoryInfo.Length + 10 - iHistoryIndex[0] * 10;
					arrInfo = new FacePicFileStruct[len];
					Array.Copy(arrHistoryInfo, (iHistoryIndex[0] * 10 - 10), arrInfo, 0, len);
				}

				for (int i = 0; i < panelHistoryInfo.Controls.Count && i < arrInfo.Count(); i++)
				{
					FacePicFileStruct stInfo = arrInfo[i];
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage(stInfo.PicFileName);

						Invoke(new EventHandler(delegate
						{
							string strSex = stInfo.Sex == "Male" ? resourceManagerThisForm.GetString("strSexMale") :  resourceManagerThisForm.GetString("strSexFemale");
							tempImageViewer.SetSex(strSex);
							tempImageViewer.SetAge(resourceManagerThisForm.GetString("strAge") + " " + stInfo.Age);
							string strTemUnit = ((stInfo.TempUnit == EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade) ? "°C" : "°F");
							tempImageViewer.SetTemp(stInfo.Temp + strTemUnit);

							string strMask = stInfo.Mask == "Yes" ? resourceManagerThisForm.GetString("strWearingMask") : resourceManagerThisForm.GetString("strNoMask");
							tempImageViewer.SetMask(strMask);
							tempImageViewer.SetAlert(stInfo.Alert);
						}));
					}
				}
			}
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			if (iHistoryIndex[0] < iHistoryIndex[1])
			{
				for (int i = 0; i < panelHistoryInfo.Controls.Count; i++)
				{
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage("");

						Invoke(new EventHandler(delegate
						{
							tempImageViewer.SetAge("");
							tempImageViewer.SetMask("");
							tempImageViewer.SetSex("");
							tempImageViewer.SetTemp("");
						}));
					}
				}
				iHistoryIndex[0] = iHistoryIndex[0] + 1;
				labelSubPageInfo.Text = String.Format("{0}/{1}", iHistoryIndex[0], iHistoryIndex[1]);

				FacePicFileStruct[] arrInfo = null;
				// Example: moving to page 3 of 25 records takes the else branch with len 25 − 30 +
				// 10 = 5, copied from index 20; viewers 5–9 stay cleared.
				if (arrHistoryInfo.Length >= iHistoryIndex[0] * 10)
				{
					arrInfo = new FacePicFileStruct[10];
					Array.Copy(arrHistoryInfo, (iHistoryIndex[0] * 10 - 10), arrInfo, 0, 10);
				}
				else
				{
					int len = arrHistoryInfo.Length - iHistoryIndex[0] * 10 + 10;
					arrInfo = new FacePicFileStruct[len];
					Array.Copy(arrHistoryInfo, (iHistoryIndex[0] * 10 - 10), arrInfo, 0, len);
				}

				for (int i = 0; i < panelHistoryInfo.Controls.Count && i < arrInfo.Count(); i++)
				{
					FacePicFileStruct stInfo = arrInfo[i];
					ImageViewer tempImageViewer = panelHistoryInfo.Controls[i] as ImageViewer;
					if (tempImageViewer != null)
					{
						tempImageViewer.SetImage(stInfo.PicFileName);

						Invoke(new EventHandler(delegate
						{
							string strSex = stInfo.Sex == "Male" ? resourceManagerThisForm.GetString("strSexMale") : resourceManagerThisForm.GetString("strSexFemale");
							tempImageViewer.SetSex(strSex);
							tempImageViewer.SetAge(resourceManagerThisForm.GetString("strAge") + " " + stInfo.Age);
							string strTemUnit = ((stInfo.TempUnit == EnumAttrTemUnit.ATTR_TEMUNIT_Centigrade) ? "°C" : "°F");
							tempImageViewer.SetTemp(stInfo.Temp + strTemUnit);
							string strMask = stInfo.Mask == "Yes" ? resourceManagerThisForm.GetString("strWearingMask") : resourceManagerThisForm.GetString("strNoMask");
							tempImageViewer.SetMask(strMask);
							tempImageViewer.SetAlert(stInfo.Alert);
						}));
					}
				}
			}
		}

		private void panelVideo2_DoubleClick(object sender, EventArgs e)
		{
		}

		private void panelVideo1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Enlarging moves panelVideo1 out of panelVideo onto this control and brings it to
			// front. Restoring puts it back and either docks it to fill (single-frame mode) or
			// shows panelVideo2 again.
			if (m_bFullScreen[0])
			{
				m_bFullScreen[0] = false;
				this.panelVideo1.Parent = this.panelVideo;
				if (radioButtonSingleFrame.Checked)
				{
					panelVideo1.Dock = System.Windows.Forms.DockStyle.Fill;
				}
				else
				{
					panelVideo2.Show();
				}
			}
			else
			{
				panelVideo2.Hide();
				panelVideo1.Dock = System.Windows.Forms.DockStyle.None;
				m_bFullScreen[0] = true;
				this.panelVideo1.Parent = this;
				this.panelVideo1.BringToFront();

			}

			ThermalViewItemUserControl_SizeChanged(null, null);
		}

		private void panelVideo2_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Restoring shows panelVideo1 again and returns panelVideo2 to panelVideo; enlarging
			// hides panel 1 and reparents panel 2 onto this control.
			if (m_bFullScreen[1])
			{
				panelVideo1.Show();
				m_bFullScreen[1] = false;
				this.panelVideo2.Parent = this.panelVideo;
			}
			else
			{
				panelVideo1.Hide();
				m_bFullScreen[1] = true;
				this.panelVideo2.Parent = this;
				this.panelVideo2.BringToFront();
			}

			ThermalViewItemUserControl_SizeChanged(null, null);
		}

		private void radioButtonSingleFrame_CheckedChanged(object sender, EventArgs e)
		{
			// Fires for both checking and unchecking. Unchecking restores the split view and
			// undocks panelVideo1 so the layout code can size it.
			if ((sender as RadioButton).Checked)
			{
				m_bFullScreen[3] = true;
				panelVideo2.Hide();
				panelVideo1.Dock = System.Windows.Forms.DockStyle.Fill;
			}
			else
			{
				m_bFullScreen[3] = false;
				panelVideo2.Show();
				panelVideo1.Dock = System.Windows.Forms.DockStyle.None;
			}

			ThermalViewItemUserControl_SizeChanged(null, null);
		}

		private void panelExpander_MouseDown(object sender, MouseEventArgs e)
		{
			// Toggles the right tab control between 240 pixels and zero width. The relayout then
			// moves the expander and widens or narrows panelVideo to match.
			if (m_bFullScreen[2])
			{
				tabControlRight.Width = 240;
				labelExpander.Text = ">";
				m_bFullScreen[2] = false;
			}
			else
			{
				labelExpander.Text = "<";
				tabControlRight.Width = 0;
				m_bFullScreen[2] = true;
			}
			ThermalViewItemUserControl_SizeChanged(null, null);
		}

		private void labelExpander_MouseDown(object sender, MouseEventArgs e)
		{
			// Forwards to the panel handler so that clicks on the arrow label also toggle.
			panelExpander_MouseDown(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: sizes, positions and texts come from the resources through
		/// ApplyResources, and timerGetData is set to tick every 10 ms on the UI thread once it is
		/// started.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThermalViewItemUserControl));
			this.panelVideo = new System.Windows.Forms.Panel();
			this.panelVideo2 = new System.Windows.Forms.Panel();
			this.labelAlert2 = new System.Windows.Forms.Label();
			this.panelVideo1 = new System.Windows.Forms.Panel();
			this.labelAlert = new System.Windows.Forms.Label();
			this.timerGetData = new System.Windows.Forms.Timer(this.components);
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.panelShowTarget = new System.Windows.Forms.Panel();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.radioButtonDoubleChannel = new System.Windows.Forms.RadioButton();
			this.radioButtonSingleFrame = new System.Windows.Forms.RadioButton();
			this.buttonSelectThermalCamera = new System.Windows.Forms.Button();
			this.buttonSelectCamera = new System.Windows.Forms.Button();
			this.tabControlRight = new System.Windows.Forms.TabControl();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.panelHistoryInfo = new System.Windows.Forms.Panel();
			this.panelSubPageInfo = new System.Windows.Forms.Panel();
			this.labelSubPageInfo = new System.Windows.Forms.Label();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonPre = new System.Windows.Forms.Button();
			this.panelExpander = new System.Windows.Forms.Panel();
			this.labelExpander = new System.Windows.Forms.Label();
			this.panelVideo.SuspendLayout();
			this.panelVideo2.SuspendLayout();
			this.panelVideo1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabControlRight.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.panelSubPageInfo.SuspendLayout();
			this.panelExpander.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelVideo
			// 
			this.panelVideo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelVideo.Controls.Add(this.panelVideo2);
			this.panelVideo.Controls.Add(this.panelVideo1);
			resources.ApplyResources(this.panelVideo, "panelVideo");
			this.panelVideo.Name = "panelVideo";
			// 
			// panelVideo2
			// 
			this.panelVideo2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panelVideo2.Controls.Add(this.labelAlert2);
			resources.ApplyResources(this.panelVideo2, "panelVideo2");
			this.panelVideo2.Name = "panelVideo2";
			this.panelVideo2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panelVideo2_MouseDoubleClick);
			// 
			// labelAlert2
			// 
			this.labelAlert2.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.labelAlert2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.labelAlert2, "labelAlert2");
			this.labelAlert2.Name = "labelAlert2";
			// 
			// panelVideo1
			// 
			this.panelVideo1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.panelVideo1.Controls.Add(this.labelAlert);
			resources.ApplyResources(this.panelVideo1, "panelVideo1");
			this.panelVideo1.Name = "panelVideo1";
			this.panelVideo1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panelVideo1_MouseDoubleClick);
			// 
			// labelAlert
			// 
			this.labelAlert.BackColor = System.Drawing.SystemColors.MenuHighlight;
			this.labelAlert.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.labelAlert, "labelAlert");
			this.labelAlert.Name = "labelAlert";
			// 
			// timerGetData
			// 
			this.timerGetData.Interval = 10;
			this.timerGetData.Tick += new System.EventHandler(this.OnTMRGetData);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.panelShowTarget);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// panelShowTarget
			// 
			resources.ApplyResources(this.panelShowTarget, "panelShowTarget");
			this.panelShowTarget.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelShowTarget.Name = "panelShowTarget";
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.radioButtonDoubleChannel);
			this.tabPage1.Controls.Add(this.radioButtonSingleFrame);
			this.tabPage1.Controls.Add(this.buttonSelectThermalCamera);
			this.tabPage1.Controls.Add(this.buttonSelectCamera);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// radioButtonDoubleChannel
			// 
			resources.ApplyResources(this.radioButtonDoubleChannel, "radioButtonDoubleChannel");
			this.radioButtonDoubleChannel.Name = "radioButtonDoubleChannel";
			this.radioButtonDoubleChannel.TabStop = true;
			this.radioButtonDoubleChannel.UseVisualStyleBackColor = true;
			// 
			// radioButtonSingleFrame
			// 
			resources.ApplyResources(this.radioButtonSingleFrame, "radioButtonSingleFrame");
			this.radioButtonSingleFrame.Name = "radioButtonSingleFrame";
			this.radioButtonSingleFrame.TabStop = true;
			this.radioButtonSingleFrame.UseVisualStyleBackColor = true;
			this.radioButtonSingleFrame.CheckedChanged += new System.EventHandler(this.radioButtonSingleFrame_CheckedChanged);
			// 
			// buttonSelectThermalCamera
			// 
			resources.ApplyResources(this.buttonSelectThermalCamera, "buttonSelectThermalCamera");
			this.buttonSelectThermalCamera.Name = "buttonSelectThermalCamera";
			this.buttonSelectThermalCamera.UseVisualStyleBackColor = true;
			this.buttonSelectThermalCamera.Click += new System.EventHandler(this.buttonSelectThermalCamera_Click);
			// 
			// buttonSelectCamera
			// 
			resources.ApplyResources(this.buttonSelectCamera, "buttonSelectCamera");
			this.buttonSelectCamera.Name = "buttonSelectCamera";
			this.buttonSelectCamera.UseVisualStyleBackColor = true;
			this.buttonSelectCamera.Click += new System.EventHandler(this.buttonSelectMainCamera_Click);
			// 
			// tabControlRight
			// 
			this.tabControlRight.Controls.Add(this.tabPage1);
			this.tabControlRight.Controls.Add(this.tabPage2);
			this.tabControlRight.Controls.Add(this.tabPage3);
			resources.ApplyResources(this.tabControlRight, "tabControlRight");
			this.tabControlRight.Name = "tabControlRight";
			this.tabControlRight.SelectedIndex = 0;
			this.tabControlRight.SelectedIndexChanged += new System.EventHandler(this.tabControlRight_SelectedIndexChanged);
			this.tabControlRight.SizeChanged += new System.EventHandler(this.tabControlRight_SizeChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.panelHistoryInfo);
			this.tabPage3.Controls.Add(this.panelSubPageInfo);
			resources.ApplyResources(this.tabPage3, "tabPage3");
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// panelHistoryInfo
			// 
			resources.ApplyResources(this.panelHistoryInfo, "panelHistoryInfo");
			this.panelHistoryInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHistoryInfo.Name = "panelHistoryInfo";
			// 
			// panelSubPageInfo
			// 
			this.panelSubPageInfo.Controls.Add(this.labelSubPageInfo);
			this.panelSubPageInfo.Controls.Add(this.buttonNext);
			this.panelSubPageInfo.Controls.Add(this.buttonPre);
			resources.ApplyResources(this.panelSubPageInfo, "panelSubPageInfo");
			this.panelSubPageInfo.Name = "panelSubPageInfo";
			// 
			// labelSubPageInfo
			// 
			resources.ApplyResources(this.labelSubPageInfo, "labelSubPageInfo");
			this.labelSubPageInfo.Name = "labelSubPageInfo";
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPre
			// 
			resources.ApplyResources(this.buttonPre, "buttonPre");
			this.buttonPre.Name = "buttonPre";
			this.buttonPre.UseVisualStyleBackColor = true;
			this.buttonPre.Click += new System.EventHandler(this.buttonPre_Click);
			// 
			// panelExpander
			// 
			this.panelExpander.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelExpander.Controls.Add(this.labelExpander);
			this.panelExpander.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.panelExpander, "panelExpander");
			this.panelExpander.Name = "panelExpander";
			this.panelExpander.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelExpander_MouseDown);
			// 
			// labelExpander
			// 
			resources.ApplyResources(this.labelExpander, "labelExpander");
			this.labelExpander.Name = "labelExpander";
			this.labelExpander.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelExpander_MouseDown);
			// 
			// ThermalViewItemUserControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelExpander);
			this.Controls.Add(this.tabControlRight);
			this.Controls.Add(this.panelVideo);
			this.Name = "ThermalViewItemUserControl";
			this.SizeChanged += new System.EventHandler(this.ThermalViewItemUserControl_SizeChanged);
			this.panelVideo.ResumeLayout(false);
			this.panelVideo2.ResumeLayout(false);
			this.panelVideo1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabControlRight.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.panelSubPageInfo.ResumeLayout(false);
			this.panelSubPageInfo.PerformLayout();
			this.panelExpander.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
