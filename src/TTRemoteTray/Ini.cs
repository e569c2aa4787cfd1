using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TTRemoteTray
{
    /// <summary>
    /// Reads and writes an INI file ([Sektion], Schluessel=Wert) in managed code.
    /// </summary>
    public class Ini
    {
        private string sPfad;

        public Ini(string Pfad)
        {
            sPfad = Pfad;
        }

        /// <summary>
        /// Replaces the key's line in its section, or adds the key (and the section) when it is
        /// missing. Creates the file on the first write; all other lines stay as they are.
        /// </summary>
        public void IniWriteValue(string Sektion, string Schluessel, string Wert)
        {
            List<string> zeilen = new List<string>();
            if (File.Exists(sPfad))
            {
                zeilen.AddRange(File.ReadAllLines(sPfad, Encoding.Default));
            }

            string neueZeile = Schluessel + "=" + Wert;
            int iSektionsEnde = -1;
            bool bInSektion = false;
            for (int i = 0; i < zeilen.Count; i++)
            {
                string zeile = zeilen[i].Trim();
                if (zeile.StartsWith("["))
                {
                    bInSektion = string.Equals(zeile, "[" + Sektion + "]", StringComparison.OrdinalIgnoreCase);
                    if (bInSektion) { iSektionsEnde = i + 1; }
                    continue;
                }
                if (!bInSektion) { continue; }
                if (zeile.Length > 0) { iSektionsEnde = i + 1; }
                if (string.Equals(SchluesselVon(zeile), Schluessel, StringComparison.OrdinalIgnoreCase))
                {
                    zeilen[i] = neueZeile;
                    File.WriteAllLines(sPfad, zeilen.ToArray(), Encoding.Default);
                    return;
                }
            }

            if (iSektionsEnde == -1)
            {
                zeilen.Add("[" + Sektion + "]");
                iSektionsEnde = zeilen.Count;
            }
            zeilen.Insert(iSektionsEnde, neueZeile);
            File.WriteAllLines(sPfad, zeilen.ToArray(), Encoding.Default);
        }

        /// <summary>
        /// Gives "" for a missing file, section or key.
        /// </summary>
        public string IniReadValue(string Sektion, string Schluessel)
        {
            if (!File.Exists(sPfad))
            {
                return "";
            }

            bool bInSektion = false;
            foreach (string z in File.ReadAllLines(sPfad, Encoding.Default))
            {
                string zeile = z.Trim();
                if (zeile.StartsWith("["))
                {
                    bInSektion = string.Equals(zeile, "[" + Sektion + "]", StringComparison.OrdinalIgnoreCase);
                }
                else if (bInSektion && string.Equals(SchluesselVon(zeile), Schluessel, StringComparison.OrdinalIgnoreCase))
                {
                    return zeile.Substring(zeile.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// The text before the first '=', or null for a line without one.
        /// </summary>
        private static string SchluesselVon(string zeile)
        {
            int i = zeile.IndexOf('=');
            return (i < 0) ? null : zeile.Substring(0, i).Trim();
        }
    }
}
