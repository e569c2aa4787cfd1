/*
 * End-to-end tests of how the program works with a running DVBDream window, whose received
 * messages, keys and clicks can be read through dd.Ausgabe. Each test writes INI settings, starts
 * and activates the program through the base class, sends remote codes with Programm.Taste and
 * waits for the matching line. They cover the window search, forwarding of unassigned codes, shift
 * layer, start key, keyboard commands and mouse control with its growing step width.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class DVBDreamTests : ProgrammTest
    {
        /// <summary>
        /// Read on the UI thread, since the label belongs to the form.
        /// </summary>
        string Status()
        {
            return p.Ui(() => p.Feld<ToolStripStatusLabel>("lblStatus").Text);
        }

        [Test]
        public void FensterSucheBeimAktivierenUndImSuchintervall()
        {
            dd = new DVBDream();
            StartenUndAktivieren("TimerInterval=5000");

            StringAssert.EndsWith("DDHwnd: " + DVBDream.Fenster(), Status());
            // NotifyIcon has no public way to raise a click, so its protected OnClick is called by
            // reflection to see that a tray click refreshes the menu item with the window handle.
            MethodInfo klick = typeof(NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            p.Ui(() => klick.Invoke(p.Feld<NotifyIcon>("notifyIcon1"), new object[] { EventArgs.Empty }));
            Assert.AreEqual("DDHwnd: " + DVBDream.Fenster(), p.Ui(() => p.Feld<ToolStripMenuItem>("dDHwndToolStripMenuItem").Text));

            // Closing the window must make the periodic search report 0; a new window must then be
            // found without restarting.
            dd.Dispose();
            Programm.Warte(() => Status().EndsWith("DDHwnd: 0"), "Das geschlossene Fenster bleibt: " + Status());
            dd = new DVBDream();
            Programm.Warte(() => Status().EndsWith("DDHwnd: " + DVBDream.Fenster()), "Das neue Fenster wird nicht gefunden: " + Status());
        }

        [Test]
        public void UnbelegteCodesGehenAnDVBDreamInDerShiftEbenePlus100()
        {
            dd = new DVBDream();
            StartenUndAktivieren("ShiftAktiv=True", "ShiftTaste=50");

            // An unassigned code goes to DVBDream as message 0x543 with the code in lparam: 12
            // arrives as 12, and after shift key 50 it arrives as 112.
            Programm.Taste(12);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 12");
            Programm.Taste(50);
            Programm.Taste(12);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 112");
            // The shift key only switches the layer and is never forwarded.
            StringAssert.DoesNotContain("lparam 50", dd.Ausgabe);
        }

        [Test]
        public void StarttasteStartetUndBeendetDVBDream()
        {
            StartenUndAktivieren("DD=True", "DDStarten=60", "DDPfad=" + DVBDream.Pfad, "TimerInterval=5000");

            // The same code starts the process when it is not running and ends it when it is.
            Programm.Taste(60);
            Programm.Warte(() => Process.GetProcessesByName("dvbdream").Length == 1, "DVB Dream startet nicht.");
            Programm.Warte(() => Status().EndsWith("DDHwnd: " + DVBDream.Fenster()), "Das Fenster wird nicht gefunden: " + Status());

            Programm.Taste(60);
            Programm.Warte(() => Process.GetProcessesByName("dvbdream").Length == 0, "DVB Dream endet nicht.");
        }

        [Test]
        public void TastaturbefehleTippenInDVBDreamStattWeiterzuleiten()
        {
            dd = new DVBDream();
            // T1..T3 are codes, 1..3 the key and modifiers typed for them; code 23 has no command.
            StartenUndAktivieren("Tastaturbefehle=True", "T1=20", "1=F5;Control", "T2=21", "2=A;None", "T3=22", "3=B;Shift, Alt");

            Programm.Taste(20);
            dd.WarteAufZeile("key F5 modifiers Control");
            Programm.Taste(21);
            dd.WarteAufZeile("key a modifiers None");
            Programm.Taste(22);
            dd.WarteAufZeile("key b modifiers Shift+Alt");
            // Codes without a command, code 0 included, are still forwarded as messages.
            Programm.Taste(23);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 23");
            Programm.Taste(0);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 0");
            // No message may carry code 2 exactly; the newline keeps this from matching lparam 20
            // to 23.
            StringAssert.DoesNotContain("lparam 2" + Environment.NewLine, dd.Ausgabe);
            StringAssert.DoesNotContain("lparam 20", dd.Ausgabe);
        }

        /// <summary>
        /// Mouse settings shared by both mouse tests; MausSchritt is the highest step width.
        /// </summary>
        static readonly string[] Maustasten = { "MausAktiv=True", "MausSignal=True", "TasteMausAktiv=30", "MausHoch=31", "MausRunter=32", "MausLinks=33", "MausRechts=34", "MausLinksKlick=35", "MausRechtsKlick=36", "MausSchritt=20" };

        Point Zeiger()
        {
            return p.Ui(() => Cursor.Position);
        }

        /// <summary>
        /// Presses a mouse key and gives how far the pointer moved.
        /// </summary>
        Size Bewegung(int taste)
        {
            Point vorher = Zeiger();
            Programm.Taste(taste);
            // Gives the program time to move the pointer before it is read again.
            Thread.Sleep(60);
            return new Size(Zeiger().X - vorher.X, Zeiger().Y - vorher.Y);
        }

        [Test]
        public void MaussteuerungSchaltetBewegtUndKlickt()
        {
            dd = new DVBDream();
            StartenUndAktivieren(Maustasten);
            // Starts away from the screen edges so every move in the test can be made in full.
            p.Ui(() => Cursor.Position = new Point(600, 600));

            // Signal tones are written to standard error and read from there.
            using (var stderr = new Fehlerausgabe())
            {
                Programm.Taste(30);
                Programm.Warte(() => stderr.Text.Contains("Beep 1800 Hz 200 ms"), "Kein Signalton beim Einschalten.");
                // The first step is 5 pixels even though MausSchritt is 20; the step only grows
                // with repeats.
                Assert.AreEqual(new Size(5, 0), Bewegung(34));
                Assert.AreEqual(new Size(0, 5), Bewegung(32));
                Assert.AreEqual(new Size(-5, 0), Bewegung(33));
                Assert.AreEqual(new Size(0, -5), Bewegung(31));

                IntPtr dvbDream = DVBDream.Fenster();
                // Puts the window at a known place and the pointer at 40,30 inside it, so the
                // clicks can be checked in window coordinates.
                Process.Start("xdotool", "windowmove " + dvbDream + " 700 100").WaitForExit();
                Process.Start("xdotool", "mousemove --window " + dvbDream + " 40 30").WaitForExit();
                Programm.Taste(35);
                // Button 1 is the left click and button 3 the right click.
                dd.WarteAufZeile("click button 1 at 40 30");
                Programm.Taste(36);
                dd.WarteAufZeile("click button 3 at 40 30");

                Programm.Taste(30);
                Programm.Warte(() => stderr.Text.Contains("Beep 900 Hz 200 ms"), "Kein Signalton beim Ausschalten.");
            }
            // With mouse control off, the mouse codes are forwarded like any other code.
            Programm.Taste(34);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 34");
        }

        [Test]
        public void SchrittweiteWaechstBeiWiederholungBisZumHoechstwertUndFaelltZurueck()
        {
            StartenUndAktivieren(Maustasten);
            p.Ui(() => Cursor.Position = new Point(300, 300));
            Programm.Taste(30);

            int[] schritte = new int[8];
            for (int i = 0; i < schritte.Length; i++)
            {
                schritte[i] = Bewegung(34).Width;
            }
            // The step grows by 5 every second repeat of the same key until it reaches MausSchritt
            // 20.
            CollectionAssert.AreEqual(new[] { 5, 5, 10, 10, 15, 15, 20, 20 }, schritte);
            Assert.AreEqual(5, Bewegung(32).Height, "Eine andere Taste beginnt wieder bei 5.");
            // Second press of the new key still moves 5, so the third moves 10.
            Bewegung(32);
            Assert.AreEqual(10, Bewegung(32).Height);
            // A 300 ms pause counts as a new start, so the step falls back to 5.
            Thread.Sleep(300);
            Assert.AreEqual(5, Bewegung(32).Height, "Nach einer Pause beginnt es wieder bei 5.");
        }
    }
}
