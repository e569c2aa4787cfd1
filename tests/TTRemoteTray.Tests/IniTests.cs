/*
 * Checks that writing keeps sections and keys in the order they were created and changes values in
 * place, that a value may contain '=', and that a missing file, section or key reads as an empty
 * string.
 */
using System.IO;
using NUnit.Framework;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class IniTests
    {
        [Test]
        public void SchreibenLegtAnUndBehaeltDieAnderenSchluessel()
        {
            string datei = Path.GetTempFileName();
            // Only the name is needed, so the file is removed to test reading and writing a
            // missing file.
            File.Delete(datei);
            Ini ini = new Ini(datei);
            Assert.AreEqual("", ini.IniReadValue("TTRemoteTray", "Aktiv"), "Datei fehlt");

            ini.IniWriteValue("TTRemoteTray", "Aktiv", "True");
            ini.IniWriteValue("Andere", "Aktiv", "False");
            // The '=' in the value must survive the round trip.
            ini.IniWriteValue("TTRemoteTray", "DDPfad", "C:\\a=b\\dvbdream.exe");
            ini.IniWriteValue("TTRemoteTray", "Aktiv", "False");

            Assert.AreEqual("False", ini.IniReadValue("TTRemoteTray", "Aktiv"));
            Assert.AreEqual("False", ini.IniReadValue("Andere", "Aktiv"));
            Assert.AreEqual("C:\\a=b\\dvbdream.exe", ini.IniReadValue("TTRemoteTray", "DDPfad"));
            Assert.AreEqual("", ini.IniReadValue("TTRemoteTray", "Verz"), "Schlüssel fehlt");
            Assert.AreEqual("", ini.IniReadValue("Fehlt", "Aktiv"), "Sektion fehlt");
            // The first write creates the file; overwriting Aktiv keeps its place and Andere stays
            // a separate section.
            CollectionAssert.AreEqual(new[] { "[TTRemoteTray]", "Aktiv=False", "DDPfad=C:\\a=b\\dvbdream.exe", "[Andere]", "Aktiv=False" }, File.ReadAllLines(datei));
            File.Delete(datei);
        }
    }
}
