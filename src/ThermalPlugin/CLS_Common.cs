using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace CSharpPlayerDemo
{
    public class CLS_Players
    {
        //播放实例数目
        private Int32 m_iPlayerNum;

        //用于从文件中读取一次码流的最大长度
        private const int MAX_READBUFFER = 1024 * 100;

        //播放器的Id，即SDK内部实例的Id
        public int[] m_iArrID;

        //当前速度
        public int[] m_iSpeed;

        //正常播放队列
        public ConcurrentQueue<byte[]>[] m_qFrame;

        public Queue<byte[]>[] m_qFrameWithMeta;

        public int[] m_iCount;

        public int[] m_iVideoCodeType;
        public bool[] m_bVideoCodeTypeChanged;

        //处于播放中的通道数。
        public Int32[] m_iAudioArr;

        //用于从文件中读取一次码流
        public byte[][] m_fileDataBuff;

        //用于简单播放，不使用回调
        public ConcurrentQueue<byte[]>[] m_qMetadata;

        //用于创建播放器
        public List<byte[]>[] m_listFrameForInit;

        public int[] m_iSync;


        //构造函数 初始化i_Players大小成员变量pnum
        public CLS_Players(Int32 _pnum)
        {
            m_iPlayerNum = _pnum;
            m_iArrID = new Int32[_pnum];
            m_iSpeed = new Int32[_pnum];
            m_qFrame = new ConcurrentQueue<byte[]>[_pnum];
            m_iAudioArr = new Int32[_pnum];
            m_fileDataBuff = new byte[_pnum][];
            m_qMetadata = new ConcurrentQueue<byte[]>[_pnum];
            m_qFrameWithMeta = new Queue<byte[]>[_pnum];
            m_iSync = new int[_pnum];
            m_iCount = new Int32[_pnum];
            m_iVideoCodeType = new Int32[_pnum];
            m_bVideoCodeTypeChanged = new bool[_pnum];
            m_listFrameForInit = new List<byte[]>[_pnum];

        }

        public void InitPlayers()
        {
            for (int i = 0; i < m_iPlayerNum; i++)
            {
                m_iArrID[i] = -1;
                m_iSpeed[i] = 0;
                m_qFrame[i] = new ConcurrentQueue<byte[]>();
                m_fileDataBuff[i] = new byte[MAX_READBUFFER];
                m_iAudioArr[i] = -1;
                m_iVideoCodeType[i] = 0;
                m_bVideoCodeTypeChanged[i] = false;
                m_qMetadata[i] = new ConcurrentQueue<byte[]>();
                m_qFrameWithMeta[i] = new Queue<byte[]>();
                m_listFrameForInit[i] = new List<byte[]>();
                m_iSync[i] = 10000;
            }
        }

        //获取玩家实例数。
        public int GetPlayerCount()
        {
            return m_iPlayerNum;
        }
    }

    public class CLS_PlaySDK
    {
        //播放库的路径
#if DEBUG
        static string Path = AppDomain.CurrentDomain.BaseDirectory + ".\\PlaySdkM4.dll";
#else
        static string Path = AppDomain.CurrentDomain.BaseDirectory + ".\\PlaySdkM4.dll";
#endif

        [DllImport(".\\User32.dll")]
        private static extern bool PostMessage(
           IntPtr _hWnd,    // handle to destination window 
           int _msg,     // message 
           int _wParam,   // first message parameter 
           int _lParam); // second message parameter 

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreateSystem(
            IntPtr _hWnd
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_DeleteSystem(
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreatePlayerFromFile(
            IntPtr _hWnd,
            string _pcFileName,
            Int32 _iDownloadBufSz,
            Int32 _iFileTrueSz,
            ref Int32 _piNowSz,
            Int32 _iLastFrmNo,
            ref Int32 _piCompleteFlag
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreatePlayerFromFile(
            IntPtr _hWnd,
            string _pcFileName,
            Int32 _iDownloadBufSz,
            Int32 _iFileTrueSz,
            IntPtr _piNowSz,
            Int32 _iLastFrmNo,
            IntPtr _piCompleteFlag
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_DeletePlayer(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern void TC_RegisterEventMsg(
            IntPtr _hEventWnd,
            uint _uiEventMsg
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_RegisterNotifyPlayToEnd(
            delegatePlayEndFun _PlayEndFun
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_RegisterNotifyGetDecAV(
             Int32 _iID,
             IntPtr _GetDecAVCbk,
             bool _blDisplay
         );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Play(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Pause(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Stop(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_FastForward(
            Int32 _iID,
            Int32 _iSpeed
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_FastBackward(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GoBegin(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GoEnd(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_PlayAudio(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_StopAudio(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Seek(
            Int32 _iID,
            Int32 _iFrameNO
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SeekEx(
            Int32 _iID,
            Int32 _iFrameNo
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetAudioVolumn(
            ushort _ustVolumn
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetPlayRect(
            Int32 _iID,
            ref RECT _pDrawRect
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetPlayRectEx(
            Int32 _iID,
            ref RECT _pDrawRect,
            Int32 _dwMask
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SlowForward(
            Int32 _iID,
            Int32 _iSpeed
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_StepBackward(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_StepForward(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetBeginEnd(
            Int32 _iID,
            ref Int32 _piBegin,
            ref Int32 _piEnd
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetFileName(
            Int32 _iID,
            string _pcFileName
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetFrameCount(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetFrameRate(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetPlayingFrameNum(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetPlayTime(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetVideoParam(
            Int32 _iID,
            IntPtr _pWidth,
            IntPtr _pHeight,
            IntPtr _pFrameRate
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetVideoParam(
            Int32 _iID,
            ref Int32 _pWidth,
            ref Int32 _pHeight,
            ref Int32 _pFrameRate
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CaptureBmpPic(
            Int32 _iID,
            string _pcSaveFile
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CapturePic(
            Int32 _iID,
            [In, Out] byte[] _ppucYUV
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_PutStreamToPlayer(
            Int32 _iID,
            byte[] _pucStreamData,
            Int32 _iSize
        );
        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_PutFrameToPlayer(
           Int32 _iID,
           byte[] _pucStreamData,
           Int32 _iSize
       );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreatePlayerFromStreamEx(
            IntPtr _hWnd,
            byte[] _pucVideoHeadBuf,
            Int32 _iHeadSize,
            Int32 _iStreamBufferSize
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreatePlayerFromStream(
            IntPtr _hWnd,
            byte[] _pucVideoHeadBuf,
            Int32 _iHeadSize
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CleanStreamBuffer(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetEZoom(
            Int32 _iID,
            Int32 _iZoomID,
            RECT _pRectInVideo
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_ResetEZoom(
            Int32 _iID,
            Int32 _iZoomID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_AddEZoom(
           Int32 _iID,
           IntPtr _hWnd,
           ref RECT _rcZoom,
           Int32 _iCount
       );


        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_RemoveEZoom(
            Int32 _iID,
            Int32 _iZoomID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_StartMonitorCPU(
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_StopMonitorCPU(
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_VECleanup(
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_VEAbort(
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SegmentToFile(
            string _pcSaveFile,
            string _pcSourceFile,
            Int32 _iBeginFrmNo,
            Int32 _iEndFrmNo
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_RemoveAudio(
            string _pcSaveFile,
            string _pcSourceFile,
            Int32 _iBeginFrmNo,
            Int32 _iEndFrmNo
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_RegisterVECallBack(
            IntPtr _VECallBack
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Locate(
            Int32 _iID,
            ref Int32 _piFrameNo
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetVEState(
            ref Int32 _piState,
            ref Int32 _piProgress
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_Combine(
            string _pcSaveFile,
            string _pcSource1,
            Int32 _iBeginFrmNo1,
            Int32 _iEndFrmNo1,
            string _pcSource2,
            Int32 _iBeginFrmNo2,
            Int32 _iEndFrmNo2
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_GetVersion(
            ref SDK_VERSION _pVer
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_CreatePlayerFromVoD(
            IntPtr _hWnd,
            byte[] _pucVideoHeadBuf,
            Int32 _iHeadSize
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetVoDPlayerOver(
            Int32 _iID
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_SetCleanVoDBuffer(
            Int32 _iID
        );


        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_DrawRect(
            Int32 _iID,
            ref RECT _rcDraw,
            Int32 _iCount
        );

        [DllImport(".\\PlaySdkM4.dll")]
        private static extern Int32 TC_VODPlayerControl(
            Int32 _iID,
            Int32 _iCmd,
            IntPtr _pvCmdBuf,
            Int32 _iBufLen,
            IntPtr _pvUserData
        );


        public bool m_MyPostMessage(IntPtr _hWnd, int _msg, int _wParam, int _lParam)
        {
            return PostMessage(_hWnd, _msg, _wParam, _lParam);
        }

        public Int32 m_CreateSystem(IntPtr _hWnd)
        {
            return TC_CreateSystem(_hWnd);
        }
        public Int32 m_DeleteSystem()
        {
            return TC_DeleteSystem();
        }
        //1.基本操作
        public Int32 m_CreatePlayerFromFile(IntPtr _hWnd, string _pcFileName, Int32 _iDownloadBufSz, Int32 _iFileTrueSz, ref Int32 _piNowSz, Int32 _iLastFrmNo, ref Int32 _piCompleteFlag)
        {
            return TC_CreatePlayerFromFile(_hWnd, _pcFileName, _iDownloadBufSz, _iFileTrueSz, ref _piNowSz, _iLastFrmNo, ref _piCompleteFlag);
        }
        public Int32 m_CreatePlayerFromFile(IntPtr _hWnd, string _pcFileName, Int32 _iDownloadBufSz)
        {
            Int32 iNow = 0, iFlag = 0;
            return TC_CreatePlayerFromFile(_hWnd, _pcFileName, _iDownloadBufSz, 0, ref iNow, 0, ref iFlag);
        }

        public Int32 m_DeletePlayer(Int32 _iID)
        {
            return TC_DeletePlayer(_iID);
        }

        //回调函数注册
        public Int32 m_RegisterNotifyPlayToEnd(delegatePlayEndFun _PlayEndFun)
        {
            return TC_RegisterNotifyPlayToEnd(_PlayEndFun);
        }

        public void m_TC_RegisterEventMsg(IntPtr _hEventWnd, uint _uiEventMsg)
        {
            TC_RegisterEventMsg(_hEventWnd, _uiEventMsg);
        }

        //正常控制
        public Int32 m_Play(Int32 _iID)
        {
            return TC_Play(_iID);
        }

        public Int32 m_Pause(Int32 _iID)
        {
            return TC_Pause(_iID);
        }

        public Int32 m_Stop(Int32 _iID)
        {
            return TC_Stop(_iID);
        }

        public Int32 m_FastForward(Int32 _iID, Int32 _iSpeed)
        {
            return TC_FastForward(_iID, _iSpeed);
        }

        public Int32 m_FastBackward(Int32 _iID)
        {
            return TC_FastBackward(_iID);
        }

        public Int32 m_GoBegin(Int32 _iID)
        {
            return TC_GoBegin(_iID);
        }

        public Int32 m_GoEnd(Int32 _iID)
        {
            return TC_GoEnd(_iID);
        }

        public Int32 m_PlayAudio(Int32 _iID)
        {
            return TC_PlayAudio(_iID);
        }

        public Int32 m_StopAudio(Int32 _iID)
        {
            return TC_StopAudio(_iID);
        }

        public Int32 m_Seek(Int32 _iID, Int32 _iFrameNO)
        {
            return TC_Seek(_iID, _iFrameNO);
        }

        public Int32 m_SeekEx(Int32 _iID, Int32 _iFrameNo)
        {
            return TC_SeekEx(_iID, _iFrameNo);
        }

        public Int32 m_SetAudioVolumn(ushort _ustVolumn)
        {
            return TC_SetAudioVolumn(_ustVolumn);
        }

        public Int32 m_SetPlayRect(Int32 _iID, ref RECT _pDrawRect)
        {
            return TC_SetPlayRect(_iID, ref _pDrawRect);
        }

        public Int32 m_SetPlayRectEx(Int32 _iID, ref RECT _pDrawRect, Int32 _dwMask)
        {
            return TC_SetPlayRectEx(_iID, ref _pDrawRect, _dwMask);
        }

        public Int32 m_SlowForward(Int32 _iID, Int32 _iSpeed)
        {
            return TC_SlowForward(_iID, _iSpeed);
        }

        public Int32 m_StepBackward(Int32 _iID)
        {
            return TC_StepBackward(_iID);
        }

        public Int32 m_StepForward(Int32 _iID)
        {
            return TC_StepForward(_iID);
        }

        //状态读取
        public Int32 m_GetBeginEnd(Int32 _iID, ref Int32 _piBegin, ref Int32 _piEnd)
        {
            return TC_GetBeginEnd(_iID, ref _piBegin, ref _piEnd);
        }

        public Int32 m_GetFrameCount(Int32 _iID)
        {
            return TC_GetFrameCount(_iID);
        }

        public Int32 m_GetFrameRate(Int32 _iID)
        {
            return TC_GetFrameRate(_iID);
        }

        public Int32 m_GetPlayingFrameNum(Int32 _iID)
        {
            return TC_GetPlayingFrameNum(_iID);
        }

        public Int32 m_GetPlayTime(Int32 _iID)
        {
            return TC_GetPlayTime(_iID);
        }

        public Int32 m_GetVideoParam(Int32 _iID, ref Int32 _pWidth, ref Int32 _pHeight, ref Int32 _pFrameRate)
        {
            return TC_GetVideoParam(_iID, ref _pWidth, ref _pHeight, ref _pFrameRate);
        }

        //抓图
        public Int32 m_CaptureBmpPic(Int32 _iID, string _pcSaveFile)
        {
            return TC_CaptureBmpPic(_iID, _pcSaveFile);
        }

        public Int32 m_CapturePic(Int32 _iID, [In, Out] byte[] _ppucYUV)
        {
            return TC_CapturePic(_iID, _ppucYUV);
        }

        //流式播放
        public Int32 m_PutStreamToPlayer(Int32 _iID, byte[] _pucStreamData, Int32 _iSize)
        {
            return TC_PutStreamToPlayer(_iID, _pucStreamData, _iSize);
        }
        public Int32 m_PutFrameToPlayer(Int32 _iID, byte[] _pucStreamData, Int32 _iSize)
        {
            return TC_PutFrameToPlayer(_iID, _pucStreamData, _iSize);
        }

        public Int32 m_CreatePlayerFromStreamEx(IntPtr _hWnd, byte[] _pucVideoHeadBuf, Int32 _iHeadSize, Int32 _iStreamBufferSize)
        {
            return TC_CreatePlayerFromStreamEx(_hWnd, _pucVideoHeadBuf, _iHeadSize, _iStreamBufferSize);
        }

        public Int32 m_CreatePlayerFromStream(IntPtr _hWnd, byte[] _pucVideoHeadBuf, Int32 _iHeadSize)
        {
            return TC_CreatePlayerFromStream(_hWnd, _pucVideoHeadBuf, _iHeadSize);
        }

        public Int32 m_CleanStreamBuffer(Int32 _iID)
        {
            return TC_CleanStreamBuffer(_iID);
        }

        //2、局部放大与恢复
        public Int32 m_SetEZoom(Int32 _iID, Int32 _iZoomID, RECT _pRectInVideo)
        {
            return TC_SetEZoom(_iID, _iZoomID, _pRectInVideo);
        }

        public Int32 m_ResetEZoom(Int32 _iID, Int32 _iZoomID)
        {
            return TC_ResetEZoom(_iID, _iZoomID);
        }

        public Int32 m_RemoveEZoom(Int32 _iID, Int32 _iZoomID)
        {
            return TC_RemoveEZoom(_iID, _iZoomID);
        }

        //3、CPU占用率
        public Int32 m_StartMonitorCPU()
        {
            return TC_StartMonitorCPU();
        }

        public Int32 m_StopMonitorCPU()
        {
            return TC_StopMonitorCPU();
        }

        //4、视频编辑
        public Int32 m_VECleanup()
        {
            return TC_VECleanup();
        }

        public Int32 m_VEAbort()
        {
            return TC_VEAbort();
        }

        public Int32 m_SegmentToFile(string _pcSaveFile, string _pcSourceFile, Int32 _iBeginFrmNo, Int32 _iEndFrmNo)
        {
            return TC_SegmentToFile(_pcSaveFile, _pcSourceFile, _iBeginFrmNo, _iEndFrmNo);
        }

        public Int32 m_RemoveAudio(string _pcSaveFile, string _pcSourceFile, Int32 _iBeginFrmNo, Int32 _iEndFrmNo)
        {
            return TC_RemoveAudio(_pcSaveFile, _pcSourceFile, _iBeginFrmNo, _iEndFrmNo);
        }

        public Int32 m_RegisterVECallBack(IntPtr _VECallBack)
        {
            return TC_RegisterVECallBack(_VECallBack);
        }

        public Int32 m_Locate(Int32 _iID, ref Int32 _piFrameNo)
        {
            return TC_Locate(_iID, ref _piFrameNo);
        }

        public Int32 m_GetVEState(ref Int32 _piState, ref Int32 _piProgress)
        {
            return TC_GetVEState(ref _piState, ref _piProgress);
        }

        public Int32 m_Combine(string _pcSaveFile, string _pcSource1, Int32 _iBeginFrmNo1, Int32 _iEndFrmNo1,
                                                string _pcSource2, Int32 _iBeginFrmNo2, Int32 _iEndFrmNo2)
        {
            return TC_Combine(_pcSaveFile, _pcSource1, _iBeginFrmNo1, _iEndFrmNo1, _pcSource2, _iBeginFrmNo2, _iEndFrmNo2);
        }

        //获取版本
        public Int32 m_GetVersion(ref SDK_VERSION _pVer)
        {
            return TC_GetVersion(ref _pVer);
        }

        public Int32 m_CreatePlayerFromVoD(IntPtr _hWnd, byte[] _pucVideoHeadBuf, Int32 _iHeadSize)
        {
            return TC_CreatePlayerFromVoD(_hWnd, _pucVideoHeadBuf, _iHeadSize);
        }

        public Int32 m_SetVoDPlayerOver(Int32 _iID)
        {
            return TC_SetVoDPlayerOver(_iID);
        }

        public Int32 m_SetCleanVoDBuffer(Int32 _iID)
        {
            return TC_SetCleanVoDBuffer(_iID);
        }

        public Int32 m_AddEZoom(Int32 _iID, IntPtr _hWnd, ref RECT _rcZoom, Int32 _iCount)
        {
            return TC_AddEZoom(_iID, _hWnd, ref _rcZoom, _iCount);
        }

        public Int32 m_DrawRect(Int32 _iID, ref RECT _rcDraw, Int32 _iCount)
        {
            return TC_DrawRect(_iID, ref _rcDraw, _iCount);
        }

        public Int32 m_VODPlayerControl(Int32 _iID, Int32 _iCmd, IntPtr _pvCmdBuf, Int32 _iBufLen, IntPtr _pvUserData)
        {
            return TC_VODPlayerControl(_iID, _iCmd, _pvCmdBuf, _iBufLen, _pvUserData);
        }
    }
}
