/*
 * Loads embedded manifest resources from one assembly, chosen at construction from a file path,
 * the calling or executing assembly, or the assembly that contains a given type. Every loader
 * first resolves a short name to a full manifest name through GetResourceFullName and throws if
 * nothing matches. It then opens the resource stream and turns it into an image, an icon, an XML
 * document, a raw stream or a file on disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ResourceManager {

  public enum LoadMethod
  {
    FromCallingCode = 0,
    FromCurrentCode = 1
  }

  public class Resourcer
  {
    private Assembly asm;

    public Resourcer(string containerFile)
    {
      if (!File.Exists(containerFile))
      {
        throw new Exception("Specified file does not exist");
      }
      asm = Assembly.LoadFrom(containerFile);
    }

    public Resourcer(LoadMethod loadMethod)
    {
      if (loadMethod == LoadMethod.FromCurrentCode)
      {
        asm = Assembly.GetExecutingAssembly();
        return;
      }
      // GetCallingAssembly returns the assembly of the code that invoked this constructor, which
      // differs from the executing assembly when the caller lives elsewhere.
      asm = Assembly.GetCallingAssembly();
    }

    public Resourcer(Type containedClass)
    {
      asm = Assembly.GetAssembly(containedClass);
    }

    public Image LoadImage(string imageFileName)
    {
      string fullName = GetResourceFullName(imageFileName);
      if (fullName == null)
      {
        throw new Exception("Can not find " + imageFileName + " resource in container file");
      }
      Stream stream = asm.GetManifestResourceStream(fullName);
      return Image.FromStream(stream);
    }

    public Icon LoadIcon(string iconFileName)
    {
      string fullName = GetResourceFullName(iconFileName);
      if (fullName == null)
      {
        throw new Exception("Can not find " + iconFileName + " resource in container file");
      }
      Stream stream = asm.GetManifestResourceStream(fullName);
      return new Icon(stream);
    }

    public XmlDocument LoadXML(string xmlFileName)
    {
      string fullName = GetResourceFullName(xmlFileName);
      if (fullName == null)
      {
        throw new Exception("Can not find " + xmlFileName + " resource in container file");
      }
      XmlDocument doc = new XmlDocument();
      using (Stream stream = asm.GetManifestResourceStream(fullName))
      {
        doc.Load(stream);
      }
      return doc;
    }

    /// <summary>
    /// The stream is returned open, and disposing it is left to the caller.
    /// </summary>
    public Stream GetResourceStream(string resourceFileName)
    {
      string fullName = GetResourceFullName(resourceFileName);
      if (fullName == null)
      {
        throw new Exception("Can not find " + resourceFileName + " resource in container file");
      }
      return asm.GetManifestResourceStream(fullName);
    }

    public void ExtractAndSaveToFile(string resourceFileName)
    {
      // The resource name doubles as the destination path, so a bare name is written into the
      // current working directory.
      ExtractAndSaveToFile(resourceFileName, resourceFileName);
    }

    public void ExtractAndSaveToFile(string resourceFileName, string destinationFileName)
    {
      string fullName = GetResourceFullName(resourceFileName);
      if (fullName == null)
      {
        throw new Exception("Can not find " + resourceFileName + " resource in container file");
      }
      // FileMode.Create overwrites any existing destination file. The loop copies in 1024-byte
      // chunks until Read returns 0, and that final pass writes zero bytes, which has no effect.
      using (Stream source = asm.GetManifestResourceStream(fullName))
      using (FileStream target = new FileStream(destinationFileName, FileMode.Create))
      {
        int bufferSize = 1024;
        byte[] buffer = new byte[bufferSize];
        int bytesRead;
        do
        {
          bytesRead = source.Read(buffer, 0, bufferSize);
          target.Write(buffer, 0, bytesRead);
        } while (bytesRead != 0);
        target.Close();
      }
    }

    /// <summary>
    /// Returns the first manifest name, in the order GetManifestResourceNames lists them, that ends
    /// with resName, or null if none does. For example, logo.png matches App.Images.logo.png but
    /// also App.Images.mylogo.png, whichever comes first.
    /// </summary>
    private string GetResourceFullName(string resName)
    {
      string fullName = null;
      foreach (string name in asm.GetManifestResourceNames())
      {
        if (name.EndsWith(resName))
        {
          fullName = name;
          break;
        }
      }
      return fullName;
    }
  }
}
