/*
 * Declares types for marshaling between managed code and unmanaged memory: a callback delegate
 * taking an int id, sequential-layout structs whose field order fixes their byte layout, and enums
 * for face snapshot attributes. Most attribute enums come in pairs, one holding the raw values and
 * one holding display names with the same numbers, so a raw value can be cast to the name enum and
 * printed.
 */
using System.Runtime.InteropServices;

namespace CSharpPlayerDemo
{
    //播放结束回调
    public delegate void delegatePlayEndFun(int _iID);

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SDK_VERSION
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct tagDrawEnable
    {
        public int iSize;
        public int iType;
        public int iEnable;
    }

    public enum EM_PLAYER_CONTROL
    {
        CTRL_DRAW_MOTION_RECT = 10,
    }

    //抓拍图片帧头，32字节
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct S_JpgFrameHeader
    {
    }

    //人脸信息头，28字节
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    public struct STRUCT_Face
    {
        /// <summary>
        /// This is the only declared field, but Size = 28 pads the struct so Marshal.SizeOf gives
        /// 28, leaving 24 bytes after the count unmapped.
        /// </summary>
        public int m_iFaceDetecNum;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct tagFaceJpegSize
    {
        public int m_iWidth;
        public int m_iHeight;
    }

    //每张人脸的信息头，m_iFaceAttr每项高8位为属性类型，低24位为属性值
    [StructLayout(LayoutKind.Sequential)]
    public struct tagInnerFaceJpeg
    {
        public int m_iDataLen;
        public int m_iJpegLen;
        public tagFaceJpegSize m_stFaceJpgeSize;
        public int m_iFaceAttrSize;
        /// <summary>
        /// The array is marshaled as 32 ints inline rather than as a pointer, so the struct takes 4
        /// + 4 + 8 + 4 + 128 = 148 bytes. An entry with type 8 and value 103650 is stored as (8
        /// &lt;&lt; 24) | 103650.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] m_iFaceAttr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FaceAttribute
    {
        public int iType;
        public int iValue;
    }

    /// <summary>
    /// Values run from 0 to 10 in the same order as EnumFaceAttrName, so casting one enum to the
    /// other gives the matching name.
    /// </summary>
    public enum EnumFaceAttrInfo
    {
        ATTR_AGE = 0,
        ATTR_GENDER,
        ATTR_MASK,
        ATTR_GLASSES,
        ATTR_FACERACE,
        ATTR_EXPRESSION,
        ATTR_SMILE,
        ATTR_NATION,
        /// <summary>
        /// For example, 36.5 degrees gives 3650 + 100000 = 103650.
        /// </summary>
        ATTR_TEMPERATURE,           //温度值：(度数 x 100) + 100000
        ATTR_TEMPERATURE_UNIT,
        ATTR_ABNORMAL_ALARM,
    }

    public enum EnumFaceAttrName
    {
        Age = 0,
        Gender,
        Mask,
        Glasses,
        Race,
        Expression,
        Smile,
        Nation,
        Temperature,
        TemperatureUnit,
        AbnormalAlarm,
    }

    public enum EnumAttrSexName
    {
        Male = 0,
        Female = 1,
    }

    public enum EnumAttrCommonName
    {
        No = 0,
        Yes = 1,
    }

    public enum EnumAttrGlassesName
    {
        NoGlasses = 0,
        Glasses = 1,
        Sunglasses = 2,
    }

    public enum EnumAttrRaceName
    {
        Yellow = 0,
        White = 1,
        Black = 2,
    }

    public enum EnumAttrExpressionName
    {
        Calm = 0,
        Happy = 1,
        Sad = 2,
        Angry = 3,
        Surprised = 4,
    }

    public enum EnumAttrSmile
    {
        ATTR_SMILE_No = 0,
        ATTR_SMILE_Yes = 1,
    }

    public enum EnumAttrSmileName
    {
        NoSmile = 0,
        Smile = 1,
    }

    public enum EnumAttrNation
    {
        ATTR_NATION_Han = 0,
        ATTR_NATION_Other = 1,
    }

    public enum EnumAttrNationName
    {
        Han = 0,
        Other = 1,
    }

    /// <summary>
    /// Preserve (2) has no member in EnumAttrTemUnitName, so casting it there gives an unnamed
    /// value whose ToString is "2".
    /// </summary>
    public enum EnumAttrTemUnit
    {
        ATTR_TEMUNIT_Centigrade = 0,
        ATTR_TEMUNIT_Fahrenheit = 1,
        ATTR_TEMUNIT_Preserve = 2,
    }

    public enum EnumAttrTemUnitName
    {
        Centigrade = 0,
        Fahrenheit = 1,
    }

    public enum EnumAttrAbnormalAlarmName
    {
        Normal = 0,
        Alarm = 1,
    }
}
