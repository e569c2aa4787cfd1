/*
 * Tests the dialog for keyboard commands: it is opened from the main window, rows are taught by
 * sending a remote code and pressing a key, then saved and reopened. Private fields of the dialog
 * are read by reflection and always touched on the dialog's own thread through Invoke. The second
 * test checks, through a DVBDream instance's output, that a taught code becomes its key press once
 * and an untaught code is still passed on as a message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class TastaturbefehleTests : ProgrammTest
    {
        /// <summary>
        /// Clicks "Befehle einrichten ..." and gives the dialog.
        /// </summary>
        Form DialogOeffnen()
        {
            // The button opens a modal dialog, so it is found afterwards by its title, polled
            // until it shows.
            p.KlickModal("btnBefehleEinrichten");
            Form d = null;
            Programm.Warte(() => (d = Programm.OffenesFenster("Tastaturbefehle einrichten")) != null, "Der Dialog erscheint nicht.");
            // Runs once the dialog's loop takes messages, that is after its Load.
            d.Invoke(new Action(() => { }));
            return d;
        }

        /// <summary>
        /// Reads a non-public instance field of TTTastaturbefehleEinrichten; a wrong name makes
        /// GetField return null and the GetValue call then throws.
        /// </summary>
        static T Feld<T>(Form d, string name)
        {
            return (T)typeof(TTTastaturbefehleEinrichten).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
        }

        static string Text(Form d, string name, int zeile)
        {
            // zeile is a zero-based index into the dialog's array of text boxes.
            return (string)d.Invoke(new Func<string>(() => Feld<TextBox[]>(d, name)[zeile].Text));
        }

        static void Klick(Form d, string knopf)
        {
            d.Invoke(new Action(() => Feld<Button>(d, knopf).PerformClick()));
        }

        /// <summary>
        /// Clicks the row's code box, presses the remote key and then the keyboard key in the row's key box.
        /// </summary>
        static void ZeileLernen(Form d, int zeile, int code, Keys taste)
        {
            // Click is raised through Control's non-public OnClick so that the row's code box
            // takes the next remote code.
            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
            d.Invoke(new Action(() => onClick.Invoke(Feld<TextBox[]>(d, "txtTastencode")[zeile], new object[] { EventArgs.Empty })));
            Programm.Taste(code);
            // The code box must show the code as text, for example "20" for code 20, before the
            // key is pressed.
            Programm.Warte(() => Text(d, "txtTastencode", zeile) == code.ToString(), "Der Code kommt nicht in Zeile " + zeile + " an.");
            MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            // The KeyEventArgs carries key and modifiers together, as in Keys.F5 | Keys.Control.
            d.Invoke(new Action(() => keyDown.Invoke(Feld<TextBox[]>(d, "txtTaste")[zeile], new object[] { new KeyEventArgs(taste) })));
        }

        void SpeichernUndSchliessen(Form d)
        {
            Klick(d, "btnSpeichern");
            Klick(d, "btnSchliessen");
            // The main form's flag is false again once the dialog has closed.
            Programm.Warte(() => !p.Feld<bool>("bTastaturbefehle"), "Der Dialog schließt nicht.");
        }

        [Test]
        public void BefehleEinrichtenSpeichertInDerIniUndZeigtSieWieder()
        {
            p = Programm.Starten("Aktiv=True");
            Form d = DialogOeffnen();
            ZeileLernen(d, 0, 20, Keys.F5 | Keys.Control);
            ZeileLernen(d, 1, 21, Keys.A);
            SpeichernUndSchliessen(d);

            string ini = File.ReadAllText(Programm.IniDatei);
            // Rows are numbered from 1 in the ini: row 0 gives T1 and 1, row 1 gives T2 and 2, and
            // the untouched third row is saved as T3=0 and 3=None;None; the line break stops T1=20
            // from matching a longer value.
            foreach (string zeile in new[] { "T1=20", "1=F5;Control", "T2=21", "2=A;None", "T3=0", "3=None;None" })
            {
                StringAssert.Contains(zeile + Environment.NewLine, ini);
            }
            d = DialogOeffnen();
            Assert.AreEqual("20", Text(d, "txtTastencode", 0));
            // Modifiers are shown before the key in the reloaded dialog.
            Assert.AreEqual("Control + F5", Text(d, "txtTaste", 0));
            Assert.AreEqual("21", Text(d, "txtTastencode", 1));
            Assert.AreEqual("A", Text(d, "txtTaste", 1));
            Klick(d, "btnSchliessen");
        }

        [Test]
        public void NeueBefehleWirkenGleichNachDemSchliessenUndNurEinmal()
        {
            dd = new DVBDream();
            // The DVBDream instance is created before the start so that its output records
            // everything the program sends.
            p = Programm.Starten("Aktiv=True", "Tastaturbefehle=True");
            Form d = DialogOeffnen();
            ZeileLernen(d, 0, 20, Keys.F5 | Keys.Control);
            SpeichernUndSchliessen(d);

            Programm.Taste(20);
            dd.WarteAufZeile("key F5 modifiers Control");
            // Code 12 has no taught row and must arrive as a message carrying 12 in lparam; it is
            // sent after 20, so its line shows that the earlier code has been handled.
            Programm.Taste(12);
            dd.WarteAufZeile("message 0x543 wparam 0 lparam 12");
            // Exactly one key press for code 20, and code 20 must not also be passed on as a
            // message.
            Assert.AreEqual(1, Regex.Matches(dd.Ausgabe, "key F5 modifiers Control").Count);
            Assert.AreEqual(1, Regex.Matches(dd.Ausgabe, "lparam 12").Count);
            StringAssert.DoesNotContain("lparam 20", dd.Ausgabe);
        }
    }
}
