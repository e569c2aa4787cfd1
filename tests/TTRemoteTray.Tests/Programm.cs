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
    /// Runs TTRemoteTray's Form1 as Program.Main does, on the one UI thread that all tests share
    /// (Mono's Windows Forms draws from one thread). The test command runs NUnit from bin/, so
    /// Application.StartupPath is the exe's folder and the program reads the TTRemoteTray.ini
    /// beside it. Drives it as a user would: its controls, its tray menu, and remote keys through
    /// the driver stand-in's pipe.
    /// </summary>
    public class Programm
    {
        public static readonly string IniDatei = Path.Combine(Application.StartupPath, "TTRemoteTray.ini");
        public static readonly string LogDatei = Path.Combine(Application.StartupPath, "TTRemoteTray.log");
        static string[] ausgeliefert;
        static Control ui;

        public Form1 Form;
        readonly ManualResetEvent gezeigt = new ManualResetEvent(false);
        readonly ManualResetEvent beendet = new ManualResetEvent(false);

        public Programm()
        {
            if (ui == null)
            {
                var bereit = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    ui = new Control();
                    IntPtr handle = ui.Handle;
                    bereit.Set();
                    Application.Run();
                });
                thread.IsBackground = true;
                thread.Start();
                bereit.WaitOne();
            }
            Form1 form = (Form1)ui.Invoke(new Func<Form1>(() => new Form1()));
            form.Shown += delegate { gezeigt.Set(); };
            form.FormClosed += delegate { beendet.Set(); gezeigt.Set(); };
            Form = form;
            ui.BeginInvoke(new Action(form.Show));
        }

        /// <summary>
        /// Starts the program on the shipped INI with the given "Key=Value" lines changed.
        /// </summary>
        public static Programm Starten(params string[] werte)
        {
            Einstellungen(werte);
            return Oeffnen();
        }

        /// <summary>
        /// Starts the program on the INI as it is.
        /// </summary>
        public static Programm Oeffnen()
        {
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
            }
            if (ausgeliefert != null) { File.WriteAllLines(IniDatei, ausgeliefert); }
            File.Delete(LogDatei);
            Assert.IsTrue(p == null || p.Beendet(10000), "Das Programm endet nicht.");
        }

        public bool Beendet(int ms)
        {
            return beendet.WaitOne(ms);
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

        /// <summary>
        /// Runs on the UI thread without waiting, for what opens a modal window.
        /// </summary>
        public void Spaeter(Action a)
        {
            Form.BeginInvoke(a);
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
            Spaeter(() => onClick.Invoke(c, new object[] { EventArgs.Empty }));
        }

        /// <summary>
        /// Clicks a learn box, waits for the key-press window, presses the remote key and waits
        /// until the window is gone.
        /// </summary>
        public void Lernen(string kasten, int code)
        {
            KlickModal(kasten);
            Warte(() => Ui(() => Feld<Form>("formTastendruck").Visible), "Das Tastendruck-Fenster erscheint nicht.");
            Taste(code);
            Warte(() => !Ui(() => Feld<Form>("formTastendruck").Visible), "Das Tastendruck-Fenster bleibt offen.");
        }

        /// <summary>
        /// Waits until the text box shows the text.
        /// </summary>
        public void WarteAufText(string kasten, string text)
        {
            for (int i = 0; i < 200 && Text(kasten) != text; i++)
            {
                Thread.Sleep(50);
            }
            Assert.AreEqual(text, Text(kasten), kasten);
        }

        /// <summary>
        /// Presses a key on the remote: writes its code to the driver stand-in's pipe.
        /// </summary>
        public static void Taste(int code)
        {
            Taste(code, Environment.GetEnvironmentVariable("TT_PIPE") ?? "/tmp/ttremote.pipe");
        }

        /// <summary>
        /// Presses a key on the remote of a program that reads the pipe pfad.
        /// </summary>
        public static void Taste(int code, string pfad)
        {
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
        /// Whether the main window is on the screen: mapped, and all its parents too.
        /// </summary>
        public bool FensterSichtbar()
        {
            return Sichtbar(Ui(() => Form.Handle));
        }

        /// <summary>
        /// Whether the tray icon is on the screen, docked in the tray. Mono docks the icon window's
        /// outer X window (its Hwnd's WholeWindow), not the one its Handle names.
        /// </summary>
        public bool SymbolSichtbar(NotifyIcon icon)
        {
            var fenster = (Control)typeof(NotifyIcon).GetField("window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
            Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            return Sichtbar(Ui(() => (IntPtr)hwnd.GetProperty("WholeWindow").GetValue(
                hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { fenster.Handle }))));
        }

        static bool Sichtbar(IntPtr fenster)
        {
            var xwininfo = new ProcessStartInfo("xwininfo", "-id " + fenster);
            xwininfo.UseShellExecute = false;
            xwininfo.RedirectStandardOutput = true;
            using (Process info = Process.Start(xwininfo))
            {
                string ausgabe = info.StandardOutput.ReadToEnd();
                info.WaitForExit();
                return ausgabe.Contains("Map State: IsViewable");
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

    /// <summary>
    /// Catches what is written to standard error (the desktop stand-in's Beep) while it is open.
    /// </summary>
    public class Fehlerausgabe : IDisposable
    {
        readonly string datei = Path.GetTempFileName();
        readonly int gesichert = Syscall.dup(2);

        public Fehlerausgabe()
        {
            int fd = Syscall.open(datei, OpenFlags.O_WRONLY | OpenFlags.O_TRUNC);
            Syscall.dup2(fd, 2);
            Syscall.close(fd);
        }

        public string Text
        {
            get { return File.ReadAllText(datei); }
        }

        public void Dispose()
        {
            Syscall.dup2(gesichert, 2);
            Syscall.close(gesichert);
            File.Delete(datei);
        }
    }

    /// <summary>
    /// The DVB Dream stand-in, started from bin/ with its standard output read line by line.
    /// </summary>
    public class DVBDream : IDisposable
    {
        public static readonly string Pfad = Path.Combine(Application.StartupPath, "dvbdream.exe");
        readonly Process prozess;
        readonly StringBuilder ausgabe = new StringBuilder();

        public DVBDream()
        {
            var start = new ProcessStartInfo(Pfad);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            prozess = Process.Start(start);
            prozess.OutputDataReceived += (s, e) => { lock (ausgabe) { ausgabe.AppendLine(e.Data); } };
            prozess.BeginOutputReadLine();
            Programm.Warte(() => Fenster() != IntPtr.Zero, "Das DVB-Dream-Fenster erscheint nicht.");
        }

        public string Ausgabe
        {
            get { lock (ausgabe) { return ausgabe.ToString(); } }
        }

        public void WarteAufZeile(string zeile)
        {
            Programm.Warte(() => Ausgabe.Contains(zeile + Environment.NewLine), "DVB Dream gibt nicht aus: " + zeile + "\n" + Ausgabe);
        }

        /// <summary>
        /// The stand-in's window, found by its title.
        /// </summary>
        public static IntPtr Fenster()
        {
            var xdotool = new ProcessStartInfo("xdotool", "search --name \"^DVB Dream v\"");
            xdotool.UseShellExecute = false;
            xdotool.RedirectStandardOutput = true;
            using (Process suche = Process.Start(xdotool))
            {
                string[] fenster = suche.StandardOutput.ReadToEnd().Split('\n');
                suche.WaitForExit();
                return fenster[0].Length > 0 ? new IntPtr(long.Parse(fenster[0])) : IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            AlleBeenden();
        }

        /// <summary>
        /// Ends every stand-in, also those that the program started.
        /// </summary>
        public static void AlleBeenden()
        {
            foreach (Process p in Process.GetProcessesByName("dvbdream"))
            {
                p.Kill();
                p.WaitForExit();
            }
        }
    }

    /// <summary>
    /// A test of the running program. Afterwards the program has ended, the shipped INI is back
    /// and no DVB Dream stand-in runs.
    /// </summary>
    public abstract class ProgrammTest
    {
        protected Programm p;
        protected DVBDream dd;

        /// <summary>
        /// Starts the program and ticks "Aktiv".
        /// </summary>
        protected Programm StartenUndAktivieren(params string[] werte)
        {
            p = Programm.Starten(werte);
            p.Haken("chkAktiv", true);
            return p;
        }

        [TearDown]
        public void Aufraeumen()
        {
            Programm.Aufraeumen(p);
            p = null;
            dd = null;
            DVBDream.AlleBeenden();
        }
    }
}
