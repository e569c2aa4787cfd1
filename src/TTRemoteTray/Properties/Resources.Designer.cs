namespace TTRemoteTray.Properties {
    using System;

    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TTRemoteTray.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap TrayContext_akt {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TrayContext_akt")));
            }
        }

        internal static System.Drawing.Bitmap TrayContext_ina {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TrayContext_ina")));
            }
        }

        internal static System.Drawing.Bitmap TT_std {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("TT_std")));
            }
        }
    }
}
