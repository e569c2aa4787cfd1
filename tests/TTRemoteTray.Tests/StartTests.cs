/*
 * Starts the tray program with chosen settings and checks the state it reaches: startup values, a
 * refused out-of-range value, settings kept across a restart, hiding to and restoring from the
 * tray, starting straight into the tray, and ending. Each test stores its instance in the
 * inherited field p and touches controls through p.Ui or by their field names.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class StartTests : ProgrammTest
    {
        [Test]
        public void StartZeigtDasFensterMitDenWertenAusDerIni()
        {
            // Settings are passed as key=value lines; TimerInterval is given in milliseconds, so
            // 30000 is expected to show as 30 in nudScanTime.
            p = Programm.Starten("Verz=300", "TimerInterval=30000", "MausSchritt=150");

            Assert.AreEqual("TTRemoteTray Version 0.9.1.3 (BETA)", p.Ui(() => p.Form.Text));
            Assert.AreEqual("BUDGET_2", p.Text("cmbKarte"));
            Assert.AreEqual(300m, p.Ui(() => p.Feld<NumericUpDown>("nudVerz").Value));
            Assert.AreEqual(30m, p.Ui(() => p.Feld<NumericUpDown>("nudScanTime").Value));
            Assert.AreEqual(150m, p.Ui(() => p.Feld<NumericUpDown>("nudMausSchrittweite").Value));
            // No window with the error title may be open after a valid start.
            Assert.IsNull(Programm.OffenesFenster("TTRemoteTray - Fehler"));
        }

        [Test]
        public void EinWertAusserhalbDesBereichsGibtFehler4UndBeendet()
        {
            // 5000 is expected to be outside what nudVerz accepts; the settings are written first
            // and the program is created directly rather than through Starten.
            Programm.Einstellungen("Verz=5000");
            p = new Programm();

            // The error message has to be closed before the program can exit.
            Programm.FehlermeldungSchliessen();

            Assert.IsTrue(p.Beendet(10000), "Das Programm läuft weiter.");
            // The log must record error code 4 for the rejected value.
            StringAssert.Contains("Fehlercode 4", File.ReadAllText(Programm.LogDatei));
        }

        [Test]
        public void OhneVerzoegerungInDerIniGilt200ms()
        {
            // An empty value for Verz must fall back to 200 without showing an error.
            p = Programm.Starten("Verz=");

            Assert.AreEqual(200m, p.Ui(() => p.Feld<NumericUpDown>("nudVerz").Value));
            Assert.IsNull(Programm.OffenesFenster("TTRemoteTray - Fehler"));
        }

        [Test]
        public void GespeicherteEinstellungenGeltenBeimNaechstenStart()
        {
            // After the restart chkAktiv is expected to be checked, so the activation done here
            // must be saved along with the other fields.
            StartenUndAktivieren();
            p.Haken("chkVerzAktiv", true);
            p.Ui(() => p.Feld<NumericUpDown>("nudVerz").Value = 300);
            p.Ui(() => p.Feld<NumericUpDown>("nudScanTime").Value = 30);
            p.Ui(() => p.Feld<NumericUpDown>("nudMausSchrittweite").Value = 150);
            p.Haken("chkShiftAktiv", true);
            p.Klick("btnSpeichern");
            p.Klick("btnBeenden");
            Assert.IsTrue(p.Beendet(10000), "Beenden beendet nicht.");

            // Oeffnen passes no settings, so every value checked below must come from what
            // btnSpeichern wrote.
            p = Programm.Oeffnen();

            Assert.IsTrue(p.Ui(() => p.Feld<CheckBox>("chkAktiv").Checked));
            Assert.IsTrue(p.Ui(() => p.Feld<CheckBox>("chkVerzAktiv").Checked));
            Assert.IsTrue(p.Ui(() => p.Feld<CheckBox>("chkShiftAktiv").Checked));
            Assert.AreEqual(300m, p.Ui(() => p.Feld<NumericUpDown>("nudVerz").Value));
            Assert.AreEqual(30m, p.Ui(() => p.Feld<NumericUpDown>("nudScanTime").Value));
            Assert.AreEqual(150m, p.Ui(() => p.Feld<NumericUpDown>("nudMausSchrittweite").Value));
            // The ini keeps the raw form: 30 seconds in the field is stored as
            // TimerInterval=30000.
            string ini = File.ReadAllText(Programm.IniDatei);
            StringAssert.Contains("Verz=300", ini);
            StringAssert.Contains("TimerInterval=30000", ini);
            StringAssert.Contains("MausSchritt=150", ini);
        }

        [Test]
        public void TrayVersteckenUndWiederherstellenUndBeenden()
        {
            p = Programm.Starten();
            NotifyIcon icon = p.Feld<NotifyIcon>("notifyIcon1");

            p.Klick("btnTray");
            // Hiding is polled: the taskbar entry and window must be gone and the tray icon shown,
            // both by property and on screen.
            Programm.Warte(() => !p.Ui(() => p.Form.ShowInTaskbar) && !p.FensterSichtbar() && p.Ui(() => icon.Visible) && p.SymbolSichtbar(icon), "Nicht im Tray.");
            // Same reference, not just an equal picture: the program is not active, so the
            // inactive icon instance must be the one in use.
            Assert.AreSame(p.Feld<System.Drawing.Icon>("icInaktiv"), icon.Icon);
            Assert.AreEqual("Status: inaktiv", p.Ui(() => p.Feld<ToolStripMenuItem>("statusToolStripMenuItem").Text));

            p.Ui(() => p.Feld<ToolStripMenuItem>("wiederherstellenToolStripMenuItem").PerformClick());
            Programm.Warte(() => p.Ui(() => p.Form.ShowInTaskbar && !icon.Visible) && p.FensterSichtbar(), "Nicht wiederhergestellt.");

            p.Klick("btnTray");
            Programm.Warte(() => p.Ui(() => icon.Visible) && p.SymbolSichtbar(icon), "Nicht im Tray.");
            // NotifyIcon raises its double click only from a non-public method, so it is called by
            // reflection with a two-click left-button event.
            MethodInfo doppelklick = typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
            p.Ui(() => doppelklick.Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) }));
            Programm.Warte(() => !p.Ui(() => icon.Visible) && p.FensterSichtbar(), "Doppelklick stellt nicht wieder her.");

            p.Klick("btnTray");
            Programm.Warte(() => p.Ui(() => icon.Visible) && p.SymbolSichtbar(icon), "Nicht im Tray.");
            p.Ui(() => p.Feld<ToolStripMenuItem>("beendenToolStripMenuItem").PerformClick());
            Assert.IsTrue(p.Beendet(10000), "Beenden im Tray-Menü beendet nicht.");
        }

        [Test]
        public void MitAktivUndTrayModusGespeichertOeffnetDerStartDieKarteImTray()
        {
            // With both saved as true the program must start active and already hidden in the
            // tray.
            p = Programm.Starten("Aktiv=True", "StartTray=True");

            Programm.Warte(() => !p.Ui(() => p.Form.ShowInTaskbar) && !p.FensterSichtbar(), "Nicht im Tray.");
            StringAssert.StartsWith("HWHandle: ", p.Ui(() => p.Feld<ToolStripStatusLabel>("lblStatus").Text));
            // A zero handle would mean no handle was obtained even though the status label shows
            // one.
            Assert.AreNotEqual(IntPtr.Zero, p.Feld<IntPtr>("ipHWHandle"));
            Assert.AreEqual("Status: aktiv", p.Ui(() => p.Feld<ToolStripMenuItem>("statusToolStripMenuItem").Text));
        }

        [Test]
        public void BeendenGibtDenEmpfaengerFreiUndBeendet()
        {
            p = Programm.Starten("Aktiv=True");
            int empfangen = 0;
            // Counts every code the shared receiver passes on; one code is sent and must arrive
            // once before ending.
            Form1.rh.TastencodeEmpfangen += delegate { empfangen++; };
            Programm.Taste(5);
            Programm.Warte(() => empfangen == 1, "Kein Code empfangen.");

            p.Klick("btnBeenden");

            Assert.IsTrue(p.Beendet(10000), "Beenden beendet nicht.");
            Programm.Taste(6);
            // Nothing signals a code that is not delivered, so a fixed half second is allowed
            // before checking that the count is still 1.
            System.Threading.Thread.Sleep(500);
            Assert.AreEqual(1, empfangen, "Der Empfänger bekommt nach Beenden noch Codes.");
        }
    }
}
