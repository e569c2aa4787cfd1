using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mono.Unix.Native;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    /// <summary>
    /// Runs TTRemoteTray's Form1 on a UI thread of its own, as Program.Main does. The test command
    /// runs NUnit from bin/, so Application.StartupPath is the exe's folder and the program reads
    /// the TTRemoteTray.ini beside it. Drives it as a user would: its controls, its tray menu, and
    /// remote keys through the driver stand-in's pipe.
    /// </summary>
    public class Programm
    {
        public static readonly string IniDatei = Path.Combine(Application.StartupPath, "TTRemoteTray.ini");
        public static readonly string LogDatei = Path.Combine(Application.StartupPath, "TTRemoteTray.log");
        static string[] ausgeliefert;

        public Form1 Form;
        readonly Thread ui;
        readonly ManualResetEvent gezeigt = new ManualResetEvent(false);

        public Programm()
        {
            ui = new Thread(() =>
            {
                Form = new Form1();
                Form.Shown += delegate { gezeigt.Set(); };
                Application.Run(Form);
                gezeigt.Set();
            });
            ui.IsBackground = true;
            ui.Start();
        }

        /// <summary>
        /// Starts the program on the shipped INI with the given "Key=Value" lines changed.
        /// </summary>
        public static Programm Starten(params string[] werte)
        {
            Einstellungen(werte);
            Programm p = new Programm();
            Assert.IsTrue(p.gezeigt.WaitOne(20000), "Das Fenster erscheint nicht.");
            Assert.IsFalse(p.Beendet(0), "Das Programm hat sich beendet.");
            return p;
        }

        public static void Einstellungen(params string[] werte)
        {
            if (ausgeliefert == null)
            {
                ausgeliefert = File.ReadAllLines(IniDatei);
            }
            var zeilen = ausgeliefert.ToList();
            foreach (string wert in werte)
            {
                string schluessel = wert.Split('=')[0] + "=";
                zeilen.RemoveAll(z => z.StartsWith(schluessel));
                zeilen.Add(wert);
            }
            File.WriteAllLines(IniDatei, zeilen.ToArray());
        }

        /// <summary>
        /// Puts the shipped INI back and ends what a test left running.
        /// </summary>
        public static void Aufraeumen(Programm p)
        {
            if (p != null && !p.Beendet(0))
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f != p.Form && f.IsHandleCreated) { f.BeginInvoke(new Action(f.Close)); }
                }
                p.Form.BeginInvoke(new Action(p.Form.Close));
                p.Beendet(10000);
            }
            if (ausgeliefert != null) { File.WriteAllLines(IniDatei, ausgeliefert); }
            File.Delete(LogDatei);
        }

        public bool Beendet(int ms)
        {
            return ui.Join(ms);
        }

        public T Feld<T>(string name)
        {
            FieldInfo f = typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return (T)f.GetValue(Form);
        }

        /// <summary>
        /// A field of the settings struct ttEinstellungen.
        /// </summary>
        public object Einstellung(string name)
        {
            object e = Feld<object>("ttEinstellungen");
            return e.GetType().GetField(name).GetValue(e);
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public void Ui(Action a)
        {
            Form.Invoke(a);
        }

        public string Text(string steuerelement)
        {
            return Ui(() => Feld<Control>(steuerelement).Text);
        }

        public void Klick(string knopf)
        {
            Ui(() => Feld<Button>(knopf).PerformClick());
        }

        public void Haken(string kasten, bool an)
        {
            Ui(() => Feld<CheckBox>(kasten).Checked = an);
        }

        /// <summary>
        /// A click on a control that opens a modal window: it returns at once.
        /// </summary>
        public void KlickModal(string steuerelement)
        {
            Control c = Ui(() => Feld<Control>(steuerelement));
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            Form.BeginInvoke(new Action(() => onClick.Invoke(c, new object[] { EventArgs.Empty })));
        }

        public bool TastendruckOffen()
        {
            return Ui(() => Feld<Form>("formTastendruck").Visible);
        }

        /// <summary>
        /// Presses a key on the remote: writes its code to the driver stand-in's pipe.
        /// </summary>
        public static void Taste(int code)
        {
            string pfad = Environment.GetEnvironmentVariable("TT_PIPE") ?? "/tmp/ttremote.pipe";
            byte[] zeile = Encoding.ASCII.GetBytes(code + "\n");
            for (int i = 0; i < 500; i++)
            {
                int fd = Syscall.open(pfad, OpenFlags.O_WRONLY | OpenFlags.O_NONBLOCK);
                if (fd >= 0)
                {
                    using (var pipe = new Mono.Unix.UnixStream(fd, true))
                    {
                        pipe.Write(zeile, 0, zeile.Length);
                    }
                    return;
                }
                Thread.Sleep(10);
            }
            Assert.Fail("Der Treiber liest die Pipe " + pfad + " nicht.");
        }

        public static void Warte(Func<bool> bedingung, string was)
        {
            for (int i = 0; i < 200 && !bedingung(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.IsTrue(bedingung(), was);
        }

        /// <summary>
        /// Waits for the error box and closes it as a user would.
        /// </summary>
        public static void FehlermeldungSchliessen()
        {
            Form box = null;
            Warte(() => (box = OffenesFenster("TTRemoteTray - Fehler")) != null, "Keine Fehlermeldung.");
            box.BeginInvoke(new Action(box.Close));
        }

        /// <summary>
        /// Whether the main window is on the screen (mapped, with all its parents).
        /// </summary>
        public static bool FensterSichtbar()
        {
            var xdotool = new ProcessStartInfo("xdotool", "search --onlyvisible --name \"^TTRemoteTray Version\"");
            xdotool.UseShellExecute = false;
            xdotool.RedirectStandardOutput = true;
            using (Process suche = Process.Start(xdotool))
            {
                string fenster = suche.StandardOutput.ReadToEnd();
                suche.WaitForExit();
                return fenster.Trim().Length > 0;
            }
        }

        public static Form OffenesFenster(string titel)
        {
            try
            {
                return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == titel);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
