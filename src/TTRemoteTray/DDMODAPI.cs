/*
 * Holds integer command codes for creating, showing, hiding, repainting and destroying OSD
 * surfaces, setting their transparency and reading their bitmap or window handle, plus a module
 * message number, all as static fields.
 */
namespace TTRemoteTray {
 using System.Windows.Forms;
 using ResourceManager;

 internal class DDMODAPI {
  public DDMODAPI()
  {
  }

  public static int DDMODAPI_OSD_CREATE_SURFACE = 0x100032;     // 1048626
  public static int DDMODAPI_OSD_SHOW_SURFACE = 0x100033;       // 1048627
  public static int DDMODAPI_OSD_HIDE_SURFACE = 0x100034;       // 1048628
  public static int DDMODAPI_OSD_GET_SURFACE_BITMAP = 0x100035; // 1048629
  public static int DDMODAPI_OSD_REPAINT_SURFACE = 0x100036;    // 1048630
  public static int DDMODAPI_OSD_SET_TRANSPARENCY = 0x100037;   // 1048631
  public static int DDMODAPI_OSD_DESTROY_SURFACE = 0x100038;    // 1048632
  public static int DDMODAPI_OSD_GET_WINDOW_HANDLE = 0x100039;  // 1048633

  public static int WM_MODULE_MSG = 0x541; // 1345

 }

}
