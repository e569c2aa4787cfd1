 /*
  * Declares this namespace's delegate types: a cdecl unmanaged callback taking an int and a uint
  * pointer, UI helpers, and one taking a window handle and an int.
  */
 using System;
 using System.Windows.Forms;
 using System.Runtime.InteropServices;

 using ResourceManager;

namespace TTRemoteTray {
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public unsafe delegate void CallbackDef(int Context, uint* Buf);

  public delegate void HideWindowDelegate();
  public delegate void HideWindowDelegate2();
  public delegate void UpdateTextDelegate(string t, TextBox txt);
  public delegate int EWCallBackDef(IntPtr hwnd, Int32 lParam);

}
