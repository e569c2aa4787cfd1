/*
 * Opens a device through the native ttBdaDrvApi_Dll driver and registers a managed callback for
 * its IR receiver, raising each received key code through the TastencodeEmpfangen event. The
 * constructor builds the callback pointer first, then opens the device and IR channel, and throws
 * if either fails. Incoming codes can be throttled with VerzoegerungAktiv and Verzoegerung.
 * SchliesseHardware releases the IR channel and the device. Errors while opening are appended to a
 * log file in the application's startup folder.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.IO;
using ResourceManager;

public delegate void TastencodeEmpfangenDelegate(int Tastencode);  

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public unsafe delegate void CallbackDef(int Context, uint* Buf);

public class RemoteHandler
{
	// DLL imports
	[DllImport("ttBdaDrvApi_Dll.dll")]
	private static extern unsafe IntPtr bdaapiOpen(DEVICE_CAT dcTyp, int Index);
	
	[DllImport("ttBdaDrvApi_Dll.dll")]
	private static extern unsafe TYPE_RET_VAL bdaapiOpenIR(IntPtr Handle, IntPtr CB, int Context);
	
	[DllImport("ttBdaDrvApi_Dll.dll")]
	private static extern unsafe void bdaapiCloseIR(IntPtr ipHandle);
	
	[DllImport("ttBdaDrvApi_Dll.dll")]
	private static extern unsafe void bdaapiClose(IntPtr ipHandle);

  public IntPtr iptHardwareHandle;
  
  public event TastencodeEmpfangenDelegate TastencodeEmpfangen
  {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add
    {
      tastencodeEmpfangen += value;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove
    {
      tastencodeEmpfangen -= value;
    }
  }
  
  private TastencodeEmpfangenDelegate tastencodeEmpfangen = null;

  // Holds the callback delegate so it stays alive while the driver uses its function pointer.
  private CallbackDef cb = null;
  private IntPtr ipCB = IntPtr.Zero;
  
  /// <summary>
  /// The callback pointer has to exist before InitialisiereHardware runs, because bdaapiOpenIR
  /// receives ipCB. A Zero handle from that method means opening the device or its IR channel
  /// failed.
  /// </summary>
  public unsafe RemoteHandler(DEVICE_CAT Kartentyp, int Kartenindex)
  {
    // Create the delegate.
    cb = new CallbackDef(IRCallback);

    // Get the function pointer for the delegate.
    ipCB = Marshal.GetFunctionPointerForDelegate(cb);

    iptHardwareHandle = InitialisiereHardware(Kartentyp, Kartenindex);
    
    if (iptHardwareHandle == IntPtr.Zero)
    {
      throw (new Exception("Fehler bei der Initialisierung!"));
    }
  }

  /// <summary>
  /// The IR channel is closed before the device, and the handle is then zeroed so that a second
  /// call does nothing.
  /// </summary>
  public void SchliesseHardware()
  {
    if (iptHardwareHandle != IntPtr.Zero)
    {
      bdaapiCloseIR(iptHardwareHandle);
      bdaapiClose(iptHardwareHandle);
      iptHardwareHandle = IntPtr.Zero;
    }
  }

  /// <summary>
  /// Returns a handle only when both the card and its IR receiver opened; otherwise Zero. A handle
  /// opened before a failure is closed again.
  /// </summary>
  private unsafe IntPtr InitialisiereHardware(DEVICE_CAT Kartentyp, int Kartenindex)
  {
    TYPE_RET_VAL trvReturnValue;
    IntPtr iptHandle = IntPtr.Zero;

    try
    {
      iptHandle = bdaapiOpen(Kartentyp, Kartenindex);
      if (iptHandle == IntPtr.Zero)
      {
        return iptHandle;
      }

      trvReturnValue = bdaapiOpenIR(iptHandle, this.ipCB, 0);
      
      if (trvReturnValue != TYPE_RET_VAL.RET_SUCCESS)
      {
        Log2File(LogDatei, "bdaapiOpenIR(...) liefert " + trvReturnValue.ToString());
        bdaapiClose(iptHandle);
        return IntPtr.Zero;
      }

      return iptHandle;
    }
    catch (Exception ex)
    {
      // Exceptions raised while opening are logged and not rethrown, so the caller only sees Zero.
      if (iptHandle != IntPtr.Zero)
      {
        bdaapiClose(iptHandle);
      }
      Log2File(LogDatei, "Fehler bei InitialisiereHardware(...) -- " 
                 + ex.GetType().ToString() + " -- " +ex.Message);
    }

    return IntPtr.Zero;
  }

  private DateTime tsStart = DateTime.Now; // auf Systemzeit setzen
  public int Verzoegerung = 100;
  private unsafe void IRCallback(int Context, uint* Buf)
  {
    // Only the low byte of the first value in the driver buffer is kept, so 0x1A2B yields key code
    // 0x2B (43).
    Int32 iTastencode = Convert.ToInt32(*Buf & 0xff);

    if (VerzoegerungAktiv)
    {
      // With Verzoegerung at 100, a code arriving 60 ms after the last accepted one is dropped,
      // while one arriving at 120 ms passes. Dropped codes leave tsStart unchanged, so a run of
      // drops does not extend the window.
      if (tsStart.Add(new TimeSpan(0, 0, 0, 0, Verzoegerung)) > DateTime.Now)
      {
        return;
      }
    }

    tsStart = DateTime.Now;
    // Copying the delegate first means a concurrent remove between the null check and the call
    // cannot leave a null to invoke.
    TastencodeEmpfangenDelegate empfaenger = tastencodeEmpfangen;
    if (empfaenger != null)
    {
      empfaenger(iTastencode);
    }
  }

  public bool VerzoegerungAktiv = false;

  private string LogDatei = Application.StartupPath + "\\TTRemoteTray.log";

  /// <summary>
  /// Each call appends one timestamped line and closes the file again.
  /// </summary>
  private void Log2File(string Dateiname, string Message)
  {
    StreamWriter sw = new StreamWriter(Dateiname, true);
    sw.WriteLine(DateTime.Now.ToString() + " -- " + Message);
    sw.Close();
  }

  // DLL enums

  public enum TYPE_RET_VAL
  {
    RET_SUCCESS = 0,
    RET_NOT_IMPL,
    RET_NOT_SUPPORTED,

    RET_ERROR_HANDLE,
    RET_IOCTL_NO_DEV_HANDLE,
    RET_IOCTL_FAILED,
    RET_IR_ALREADY_OPENED,
    RET_IR_NOT_OPENED,
    RET_TO_MANY_BYTES,

    RET_CI_ERROR_HARDWARE,
    RET_CI_ALREADY_OPENED,

    RET_TIMEOUT,
    RET_READ_PSI_FAILED,
    RET_NOT_SET,

    RET_ERROR,
    RET_ERROR_POINTER
  }

  public enum DEVICE_CAT
  {
    UNKNOWN = 0,
    BUDGET_2,
    BUDGET_3,
    USB_2,
    USB_2_PINNACLE,
    USB_2_DSS
  }

}
