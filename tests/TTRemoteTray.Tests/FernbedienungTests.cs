/*
 * Tests of the remote receiver seen through the main form: opening and closing it with "Aktiv", an
 * error for a missing card, the test mode, the delay between codes, the shift layer, and learning
 * codes into the setting boxes. Each test starts the program via the base class, sends codes with
 * Programm.Taste and reads the form's controls on the UI thread. The delay test near midnight
 * instead starts a separate process on a faked clock and talks to it through its own pipe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class FernbedienungTests : ProgrammTest
    {
        /// <summary>
        /// Activates the receiver and switches on test mode, in which txtTestcode shows every code
        /// received.
        /// </summary>
        Programm StartenImTestmodus(params string[] werte)
        {
            StartenUndAktivieren(werte);
            p.Klick("btnTesten");
            return p;
        }

        bool Gesperrt()
        {
            // State of a closed receiver: the settings groups are disabled and the card can be
            // chosen.
            return p.Ui(() => !p.Feld<GroupBox>("groupBox3").Enabled && !p.Feld<GroupBox>("groupBox9").Enabled && p.Feld<ComboBox>("cmbKarte").Enabled);
        }

        [Test]
        public void AktivOeffnetDenEmpfaengerUndAusSchliesstIhn()
        {
            p = Programm.Starten();
            Assert.IsTrue(Gesperrt());

            p.Haken("chkAktiv", true);

            // An open receiver shows a non-zero hardware handle in the status bar.
            StringAssert.IsMatch("^HWHandle: [1-9][0-9]* ", p.Ui(() => p.Feld<ToolStripStatusLabel>("lblStatus").Text));
            // While open, the card and card index are locked.
            Assert.IsTrue(p.Ui(() => p.Feld<GroupBox>("groupBox3").Enabled && p.Feld<GroupBox>("groupBox9").Enabled && !p.Feld<ComboBox>("cmbKarte").Enabled && !p.Feld<NumericUpDown>("nudKartenIndex").Enabled));
            int empfangen = 0;
            // Counts codes reaching the static receiver, to prove that a closed one stops
            // delivering them.
            Form1.rh.TastencodeEmpfangen += delegate { empfangen++; };

            p.Haken("chkAktiv", false);

            Assert.IsTrue(Gesperrt());
            StringAssert.StartsWith("HWHandle: 0 ", p.Ui(() => p.Feld<ToolStripStatusLabel>("lblStatus").Text));
            Programm.Taste(9);
            Thread.Sleep(300);
            Assert.AreEqual(0, empfangen, "Der geschlossene Empfänger bekommt noch Codes.");
        }

        [Test]
        public void EineFehlendeKarteGibtFehler1()
        {
            p = Programm.Starten();
            // A card type that is not present, so opening must fail.
            p.Ui(() => p.Feld<ComboBox>("cmbKarte").SelectedItem = RemoteHandler.DEVICE_CAT.USB_2);

            // Set later rather than now, since the error message box would block the call.
            p.Spaeter(() => p.Feld<CheckBox>("chkAktiv").Checked = true);

            Programm.FehlermeldungSchliessen();
            Programm.Warte(() => !p.Ui(() => p.Feld<CheckBox>("chkAktiv").Checked), "Aktiv bleibt angehakt.");
            Assert.IsTrue(Gesperrt());
            // The failure is also written to the log with code 1.
            StringAssert.Contains("Fehlercode 1", File.ReadAllText(Programm.LogDatei));
        }

        [Test]
        public void TestmodusZeigtJedenEmpfangenenCode()
        {
            StartenImTestmodus();
            Assert.AreEqual("Test beenden", p.Text("btnTesten"));

            Programm.Taste(12);
            p.WarteAufText("txtTestcode", "12");
            Programm.Taste(37);
            p.WarteAufText("txtTestcode", "37");

            p.Klick("btnTesten");
            Assert.AreEqual("Testen", p.Text("btnTesten"));
            // With test mode off, code 40 must not replace the last shown code 37.
            Programm.Taste(40);
            Thread.Sleep(300);
            Assert.AreEqual("37", p.Text("txtTestcode"));
        }

        /// <summary>
        /// The delay counts from the receiver's creation too, so the first code waits for it. With
        /// 500 ms delay: 11 passes, 22 after 100 ms is dropped, 33 after 700 ms passes.
        /// </summary>
        void PruefeVerzoegerung()
        {
            // Waits past the 500 ms counted from the receiver's creation.
            Thread.Sleep(600);
            Programm.Taste(11);
            Thread.Sleep(100);
            Programm.Taste(22);
            // Waiting for 11 after 22 was sent shows 22 was dropped.
            p.WarteAufText("txtTestcode", "11");
            Thread.Sleep(700);
            // Still 11 after 700 ms, so 22 was dropped and not only late.
            Assert.AreEqual("11", p.Text("txtTestcode"));
            Programm.Taste(33);
            p.WarteAufText("txtTestcode", "33");
        }

        [Test]
        public void VerzoegerungVerwirftCodesInnerhalbDerWartezeit()
        {
            StartenImTestmodus();
            p.Haken("chkVerzAktiv", true);
            p.Ui(() => p.Feld<NumericUpDown>("nudVerz").Value = 500);

            PruefeVerzoegerung();
        }

        [Test]
        public void GespeicherteVerzoegerungGiltBeimAktivieren()
        {
            StartenImTestmodus("VerzAktiv=True", "Verz=500");

            PruefeVerzoegerung();
        }

        [Test]
        public void DieVerzoegerungZaehltAbDemLetztenDurchgelassenenCode()
        {
            StartenImTestmodus("VerzAktiv=True", "Verz=500");
            Thread.Sleep(600);

            // 11 passes; 22 at 300 ms lies inside 500 ms and is dropped; 33 at 600 ms passes,
            // which it would not if the dropped 22 had restarted the wait.
            Programm.Taste(11);
            p.WarteAufText("txtTestcode", "11");
            Thread.Sleep(300);
            Programm.Taste(22);
            Thread.Sleep(300);
            Programm.Taste(33);
            p.WarteAufText("txtTestcode", "33");
        }

        /// <summary>
        /// The program started as a user starts it, on a clock 15 s before midnight, with 500 ms
        /// delay: a code passed before midnight does not hold back the codes after it.
        /// </summary>
        [Test]
        public void VerzoegerungUeberMitternacht()
        {
            dd = new DVBDream();
            Programm.Einstellungen("Aktiv=True", "VerzAktiv=True", "Verz=500");
            // The process id in the name keeps parallel runs from sharing a pipe.
            string pipe = Path.Combine(Path.GetTempPath(), "ttremote-mitternacht." + Process.GetCurrentProcess().Id);
            var start = new ProcessStartInfo("mono", "TTRemoteTray.exe");
            start.UseShellExecute = false;
            start.WorkingDirectory = Application.StartupPath;
            // Codes for this process go through its own pipe instead of the shared one.
            start.EnvironmentVariables["TT_PIPE"] = pipe;
            start.EnvironmentVariables["LD_PRELOAD"] = "/usr/lib/x86_64-linux-gnu/faketime/libfaketimeMT.so.1";
            start.EnvironmentVariables["FAKETIME"] = "@2026-12-14 23:59:45";
            // Only the wall clock is faked; the monotonic clock stays real.
            start.EnvironmentVariables["FAKETIME_DONT_FAKE_MONOTONIC"] = "1";
            Stopwatch uhr = Stopwatch.StartNew();
            using (Process programm = Process.Start(start))
            {
                try
                {
                    Programm.Warte(() => File.Exists(pipe), "Der Empfänger öffnet nicht.");
                    // Repeats 11 every 300 ms until DVBDream shows it, the first tries may come
                    // before the receiver is ready, all within 14 s, before midnight on the faked
                    // clock.
                    while (!dd.Ausgabe.Contains("lparam 11") && uhr.ElapsedMilliseconds < 14000)
                    {
                        Programm.Taste(11, pipe);
                        Thread.Sleep(300);
                    }
                    Assert.Less(uhr.ElapsedMilliseconds, 14000, "11 kommt vor Mitternacht nicht an.");
                    // Sleeps until 16 s after start, just past midnight, so 22 is the first code
                    // of the new day.
                    Thread.Sleep(16000 - (int)uhr.ElapsedMilliseconds);
                    Programm.Taste(22, pipe);
                    dd.WarteAufZeile("message 0x543 wparam 0 lparam 22");
                }
                finally
                {
                    // Always ends the process and removes the pipe, even when an assertion fails.
                    programm.Kill();
                    File.Delete(pipe);
                }
            }
        }

        /// <summary>
        /// A code that arrives before anyone listens is passed by, not thrown on the driver's thread.
        /// </summary>
        [Test]
        public void EinEmpfaengerOhneZuhoererUebergehtDenCode()
        {
            // Records any exception no code caught, such as one thrown on the driver's thread.
            object fehler = null;
            UnhandledExceptionEventHandler merken = (s, e) => fehler = e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += merken;
            // A receiver with no TastencodeEmpfangen handler at all.
            RemoteHandler rh = new RemoteHandler(RemoteHandler.DEVICE_CAT.BUDGET_2, 0);
            Programm.Taste(9);
            // Gives the driver time to deliver code 9 before the receiver is closed.
            Thread.Sleep(500);
            rh.SchliesseHardware();
            AppDomain.CurrentDomain.UnhandledException -= merken;
            Assert.IsNull(fehler);
        }

        [Test]
        public void ShiftTasteSchaltetDieEbeneMitSignaltonUm()
        {
            StartenImTestmodus();
            p.Lernen("txtShiftCode", 50);
            p.WarteAufText("txtShiftCode", "50");
            p.Haken("chkShiftAktiv", true);
            p.Haken("chkShiftBeep", true);

            using (var stderr = new Fehlerausgabe())
            {
                Programm.Taste(50);
                // 800 Hz means the shift layer is now on, 200 Hz that it is off again.
                Programm.Warte(() => stderr.Text.Contains("Beep 800 Hz 100 ms"), "Kein Signalton beim Einschalten.");
                Programm.Taste(12);
                // In the shift layer code 12 is shown as 112.
                p.WarteAufText("txtTestcode", "112");
                Programm.Taste(50);
                Programm.Warte(() => stderr.Text.Contains("Beep 200 Hz 100 ms"), "Kein Signalton beim Ausschalten.");
                Programm.Taste(12);
                p.WarteAufText("txtTestcode", "12");
            }
        }

        [Test]
        public void TastenLernenFuerDDStartUndMaus()
        {
            StartenUndAktivieren();
            p.Lernen("txtDDStart", 60);
            p.WarteAufText("txtDDStart", "60");
            // Learning writes the field behind the box, not only its text.
            Assert.AreEqual(60, p.Einstellung("iDDStarten"));
            string[] kaesten = { "txtTasteMausHoch", "txtTasteMausRunter", "txtTasteMausLinks", "txtTasteMausRechts", "txtTasteMausLinksKlick", "txtTasteMausRechtsKlick", "txtTasteMausAktiv" };
            for (int i = 0; i < kaesten.Length; i++)
            {
                // Codes 71 to 77 in box order, so the first box gets 71 and the last,
                // txtTasteMausAktiv, gets 77.
                p.Lernen(kaesten[i], 71 + i);
                p.WarteAufText(kaesten[i], (71 + i).ToString());
            }
            Assert.AreEqual(71, p.Einstellung("iTasteMausHoch"));
            Assert.AreEqual(77, p.Einstellung("iTasteMausAktiv"));
            Assert.IsTrue(p.Ui(() => p.Form.Enabled), "Nach dem Lernen bleibt das Fenster gesperrt.");

            // Opens the Tastendruck window without waiting for it to close.
            p.KlickModal("txtTasteMausHoch");
            Form fenster = null;
            Programm.Warte(() => (fenster = Programm.OffenesFenster("Tastendruck")) != null, "Das Tastendruck-Fenster erscheint nicht.");
            // Closing the window without a code must unlock the form and leave the receiver
            // working, checked with test code 5.
            fenster.BeginInvoke(new Action(fenster.Close));

            Programm.Warte(() => Programm.OffenesFenster("Tastendruck") == null, "Das Fenster schließt nicht.");
            Assert.IsTrue(p.Ui(() => p.Form.Enabled), "Nach dem Schließen bleibt das Fenster gesperrt.");
            p.Klick("btnTesten");
            Programm.Taste(5);
            p.WarteAufText("txtTestcode", "5");
        }

        [Test]
        public void LernenNimmtDenCodeDerShiftEbeneUndDieShiftTasteVorDemUmschalten()
        {
            StartenUndAktivieren("ShiftAktiv=True", "ShiftTaste=50");
            // Switches the shift layer on.
            Programm.Taste(50);

            p.Lernen("txtShiftCode", 50);
            p.Lernen("txtDDStart", 7);

            // The shift key is learned as its raw 50, while the later start key 7 is learned in
            // the shift layer as 107.
            p.WarteAufText("txtDDStart", "107");
            Assert.AreEqual("50", p.Text("txtShiftCode"));
        }

        [Test]
        public void TestmodusGehtDemLernenDerStarttasteVorAberNichtDerShiftTaste()
        {
            StartenImTestmodus();
            p.Lernen("txtShiftCode", 50);
            p.WarteAufText("txtShiftCode", "50");

            p.KlickModal("txtDDStart");
            Programm.Warte(() => Programm.OffenesFenster("Tastendruck") != null, "Das Tastendruck-Fenster erscheint nicht.");
            // In test mode code 8 goes to the test box, the start key stays 0 and the window stays
            // open waiting; learning the shift key above worked in spite of test mode.
            Programm.Taste(8);

            p.WarteAufText("txtTestcode", "8");
            Assert.AreEqual("0", p.Text("txtDDStart"));
            Assert.IsNotNull(Programm.OffenesFenster("Tastendruck"));
        }
    }
}
