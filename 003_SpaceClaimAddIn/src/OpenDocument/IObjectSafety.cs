/*
 * Declares a COM interface whose two methods carry PreserveSig, so callers get HRESULT codes back
 * as plain ints rather than as thrown exceptions. The options are passed as int bit masks, with
 * the set mask choosing which bits the enabled value changes.
 */
using System;
using System.Runtime.InteropServices;

namespace SpaceClaimAddIn.OpenDocument
{
  [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
  public interface IObjectSafety
  {
    [PreserveSig]
    int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);
    [PreserveSig]
    int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
  }
}
