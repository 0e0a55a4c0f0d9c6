// Stand-in for DirectShowLib (DirectShow is a Windows host these machines lack): the DirectShow
// interfaces, with only the methods that the program calls. HRESULTs come back as int, as in DirectShowLib.
using System;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    /// <summary>
    /// Unlike DirectShowLib, where each of these interfaces carries ComImport and Guid attributes
    /// so that a COM object can be cast to it, these are plain managed interfaces that only managed
    /// classes can implement.
    /// </summary>
    public interface IBaseFilter
    {
    }

    public interface IFileSinkFilter
    {
    }

    public interface IFilterGraph
    {
        int AddFilter(IBaseFilter pFilter, string pName);
    }

    public interface IGraphBuilder : IFilterGraph
    {
        int RenderFile(string lpcwstrFile, string lpcwstrPlayList);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface IMediaControl
    {
        int Run();

        int Pause();

        int Stop();
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr Owner);

        int put_WindowStyle(WindowStyle WindowStyle);

        int put_Visible(OABool Visible);

        int SetWindowPosition(int Left, int Top, int Width, int Height);

        int put_FullScreenMode(OABool FullScreenMode);

        int get_FullScreenMode(out OABool FullScreenMode);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);

        int SetOutputFileName(Guid pType, string lpstrFile, out IBaseFilter ppbf, out IFileSinkFilter ppSink);

        int FindInterface(DsGuid pCategory, DsGuid pType, IBaseFilter pbf, Guid riid, out object ppint);

        int RenderStream(DsGuid PinCategory, DsGuid MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    public interface IAMStreamConfig
    {
        int GetFormat(out AMMediaType pmt);

        int SetFormat(AMMediaType pmt);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType pmt);

        int GetConnectedMediaType(AMMediaType pmt);

        int SetBufferSamples(bool BufferThem);

        int GetCurrentBuffer(ref int pBufferSize, IntPtr pBuffer);
    }

    public interface IConfigAsfWriter
    {
        int ConfigureFilterUsingProfileGuid(Guid guidProfile);
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pPages);
    }
}
