/*
 * Checks that Resourcer reads the images, icons, XML and raw streams embedded in an assembly and
 * extracts them to files, whether it is made from a type, the calling code or the assembly's path.
 * It also checks the exception messages for a missing resource and a missing file.
 */
using System;
using System.IO;
using NUnit.Framework;
using ResourceManager;

namespace TTRemoteTray.Tests
{
    [TestFixture]
    public class ResourcerTests
    {
        [Test]
        public void LiestDieEingebettetenRessourcenEinerAssembly()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "resourcer" + Guid.NewGuid());
            Directory.CreateDirectory(ordner);
            string dieseDll = typeof(ResourcerTests).Assembly.Location;
            // All three constructors must reach the resources of this test assembly.
            foreach (Resourcer rc in new[] { new Resourcer(typeof(ResourcerTests)), new Resourcer(LoadMethod.FromCallingCode), new Resourcer(dieseDll) })
            {
                Assert.AreEqual(32, rc.LoadImage("bild.png").Width);
                Assert.AreEqual(16, rc.LoadIcon("symbol.ico").Width);
                Assert.AreEqual("Das Erste", rc.LoadXML("kanaele.xml").DocumentElement.InnerText);
                byte[] xml = new byte[4096];
                // Reads up to 4096 bytes at once, so the length is only complete when the XML is
                // shorter.
                int laenge = rc.GetResourceStream("kanaele.xml").Read(xml, 0, xml.Length);

                string ziel = Path.Combine(ordner, "kopie.xml");
                rc.ExtractAndSaveToFile("kanaele.xml", ziel);
                Assert.AreEqual(laenge, File.ReadAllBytes(ziel).Length);
                string vorher = Environment.CurrentDirectory;
                // Without a target path the resource is saved under its own name in the current
                // directory, so the test switches there and back.
                Environment.CurrentDirectory = ordner;
                rc.ExtractAndSaveToFile("bild.png");
                Environment.CurrentDirectory = vorher;
                Assert.IsTrue(File.Exists(Path.Combine(ordner, "bild.png")));

                // A missing resource throws a plain Exception with this message.
                var fehler = Assert.Throws<Exception>(() => rc.LoadIcon("fehlt.ico"));
                Assert.AreEqual("Can not find fehlt.ico resource in container file", fehler.Message);
            }
            Assert.IsNotNull(new Resourcer(LoadMethod.FromCurrentCode).LoadIcon("tt_16_akt.ico"));
            // A missing assembly path already fails in the constructor.
            Assert.AreEqual("Specified file does not exist", Assert.Throws<Exception>(() => new Resourcer(Path.Combine(ordner, "fehlt.dll"))).Message);
            Directory.Delete(ordner, true);
        }
    }
}
