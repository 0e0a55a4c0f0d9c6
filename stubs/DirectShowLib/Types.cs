// Stand-in for DirectShowLib (DirectShow is a Windows host these machines lack): the GUIDs, enums and
// media-type structures that the program's capture, recording and playback code use, laid out as
// DirectShow lays them out.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
        public static readonly Guid Preview = new Guid("fb6c4282-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
        public static readonly Guid Asf = new Guid("3db80f90-9412-11d1-aded-0000f8754b99");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public enum OABool
    {
        False = 0,
        True = -1
    }

    [Flags]
    public enum WindowStyle
    {
        Child = 0x40000000,
        ClipSiblings = 0x04000000,
        ClipChildren = 0x02000000
    }

    /// <summary>
    /// A GUID that may be null where DirectShow takes an optional GUID pointer. The stand-in
    /// graph connects every stream the same way, so the value is not kept.
    /// </summary>
    public class DsGuid
    {
        public static implicit operator DsGuid(Guid g)
        {
            return new DsGuid();
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect;
        public DsRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    /// <summary>
    /// DirectShowLib's AMMediaType also has fixedSizeSamples, temporalCompression, sampleSize and
    /// unkPtr; this one carries only the GUIDs and the format block.
    /// </summary>
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public int formatSize;
        public IntPtr formatPtr;

        /// <summary>Fills this type with an RGB24 video format of the given size.</summary>
        internal void SetVideo(int width, int height)
        {
            DsUtils.FreeAMMediaType(this);
            VideoInfoHeader header = new VideoInfoHeader();
            header.BmiHeader.Size = Marshal.SizeOf(typeof(BitmapInfoHeader));
            header.BmiHeader.Width = width;
            header.BmiHeader.Height = height;
            header.BmiHeader.Planes = 1;
            header.BmiHeader.BitCount = 24;
            header.BmiHeader.ImageSize = VideoInfo.Stride(width) * height;
            this.majorType = MediaType.Video;
            this.subType = MediaSubType.RGB24;
            this.formatType = FormatType.VideoInfo;
            this.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
            this.formatPtr = Marshal.AllocCoTaskMem(this.formatSize);
            Marshal.StructureToPtr(header, this.formatPtr, false);
        }
    }

    public static class DsUtils
    {
        /// <summary>
        /// A null media type throws here, whereas DirectShowLib's version does nothing for null;
        /// that version also releases unkPtr, which this type lacks.
        /// </summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
                mediaType.formatPtr = IntPtr.Zero;
            }
            mediaType.formatSize = 0;
        }
    }

    internal static class VideoInfo
    {
        /// <summary>RGB24 rows are padded to whole 32-bit words.</summary>
        public static int Stride(int width)
        {
            return (width * 3 + 3) & ~3;
        }
    }

    internal static class HResult
    {
        public const int S_OK = 0;
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int VFW_E_WRONG_STATE = unchecked((int)0x80040227);
        public const int VFW_E_UNSUPPORTED_STREAM = unchecked((int)0x80040265);
    }
}
