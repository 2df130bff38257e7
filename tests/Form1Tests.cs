/*
 * Drives the Form1 window end to end: each test builds a small JPEG, wraps it in an XML file and
 * works the form's controls as a user would. Every test gets its own random temp folder as the
 * working directory, which Dispose removes. The picture should show only under a "jpeg" root, and
 * the original file should be written only when the create-file box is checked.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace JpegXml_CS.Tests
{
  public class Form1Tests : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly string oldDirectory = Environment.CurrentDirectory;

    public Form1Tests()
    {
      Directory.CreateDirectory(folder);
      // Relative output paths resolve here, which is where the tests look for original.jpg.
      Environment.CurrentDirectory = folder;
    }

    public void Dispose()
    {
      // Restored before the delete so the process no longer sits in the folder being removed.
      Environment.CurrentDirectory = oldDirectory;
      Directory.Delete(folder, true);
    }

    private static byte[] MakeJpeg()
    {
      using (Bitmap bitmap = new Bitmap(40, 30))
      using (MemoryStream stream = new MemoryStream())
      {
        // The 40 by 30 size is what the first test checks on the decoded image.
        bitmap.Save(stream, ImageFormat.Jpeg);
        return stream.ToArray();
      }
    }

    // Writes the picture as the program expects it, with a path in OriginalFileName.
    private string WriteXml(string rootName, byte[] jpeg)
    {
      string path = Path.Combine(folder, "input.xml");
      XmlTextWriter writer = new XmlTextWriter(path, null);
      writer.WriteStartDocument();
      writer.WriteStartElement(rootName);
      writer.WriteAttributeString("OriginalFileName", Path.Combine("pictures", "original.jpg"));
      // The JPEG bytes become hex text inside the root element.
      writer.WriteBinHex(jpeg, 0, jpeg.Length);
      writer.WriteEndElement();
      writer.Close();
      return path;
    }

    // Fills in the window's controls, presses Load and returns what the picture box shows.
    private static Image Load(string path, bool mustCreateFile)
    {
      using (Form1 form = new Form1())
      {
        form.Show();
        form.Controls["FileName"].Text = path;
        ((CheckBox)form.Controls["CheckBoxCreateFile"]).Checked = mustCreateFile;
        ((Button)form.Controls["ButtonLoad"]).PerformClick();
        return ((PictureBox)form.Controls["JpegImage"]).Image;
      }
    }

    [Fact]
    public void LoadShowsThePictureAndRecreatesTheOriginalJpeg()
    {
      byte[] jpeg = MakeJpeg();

      Image image = Load(WriteXml("jpeg", jpeg), true);

      Assert.Equal(new Size(40, 30), image.Size);
      // The attribute names pictures/original.jpg, yet the file is expected directly in the temp
      // folder, equal byte for byte.
      Assert.Equal(jpeg, File.ReadAllBytes(Path.Combine(folder, "original.jpg")));
    }

    [Fact]
    public void LoadWritesNoFileWhenUncheckedAndNothingForAnotherRoot()
    {
      Assert.NotNull(Load(WriteXml("jpeg", MakeJpeg()), false));
      Assert.False(File.Exists(Path.Combine(folder, "original.jpg")));

      // A "picture" root leaves the box empty and writes nothing, even when checked.
      Assert.Null(Load(WriteXml("picture", MakeJpeg()), true));
      Assert.False(File.Exists(Path.Combine(folder, "original.jpg")));
    }
  }
}
