/*
 * Declares a dual COM interface so script and early-bound clients can call it. The two
 * EditDocument methods take a document location and ProgID marshalled as BSTRs, and the second
 * also takes an IDispatch object. Each returns a bool.
 */
using System.Runtime.InteropServices;

namespace SpaceClaimAddIn.OpenDocument
{
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IOpenDocument
  {
    [DispId(1610743811)]
    bool EditDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentLocation, [In, MarshalAs(UnmanagedType.BStr)] string varProgID);
    [DispId(1610743812)]
    bool EditDocument2([In, MarshalAs(UnmanagedType.IDispatch)] object pdisp, [In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentLocation, [In, MarshalAs(UnmanagedType.BStr)] string varProgID);
  }
}
