/*
 * Loads a JPEG image stored as hex text in an XML file and shows it in a picture box. Clicking the
 * load button passes the typed path and the checkbox state to ReadImageFromXml. That method reads
 * the root element's OriginalFileName attribute and decodes the hex content into bytes. It then
 * builds a bitmap from those bytes and can also write them to a file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace JpegXml_CS
{
    public class Form1 : System.Windows.Forms.Form
    {
    private System.Windows.Forms.TextBox FileName;
    private System.Windows.Forms.PictureBox JpegImage;
    private System.Windows.Forms.CheckBox CheckBoxCreateFile;
    private System.Windows.Forms.Button ButtonLoad;

    public Form1()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.JpegImage = new System.Windows.Forms.PictureBox();
      this.FileName = new System.Windows.Forms.TextBox();
      this.ButtonLoad = new System.Windows.Forms.Button();
      this.CheckBoxCreateFile = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // JpegImage
      // 
      this.JpegImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.JpegImage.Location = new System.Drawing.Point(8, 40);
      this.JpegImage.Name = "JpegImage";
      this.JpegImage.Size = new System.Drawing.Size(608, 208);
      this.JpegImage.TabIndex = 0;
      this.JpegImage.TabStop = false;
      // 
      // FileName
      // 
      this.FileName.Location = new System.Drawing.Point(8, 8);
      this.FileName.Name = "FileName";
      this.FileName.Size = new System.Drawing.Size(296, 20);
      this.FileName.TabIndex = 1;
      this.FileName.Text = "univac.xml";
      // 
      // ButtonLoad
      // 
      this.ButtonLoad.Location = new System.Drawing.Point(312, 8);
      this.ButtonLoad.Name = "ButtonLoad";
      this.ButtonLoad.Size = new System.Drawing.Size(96, 24);
      this.ButtonLoad.TabIndex = 2;
      this.ButtonLoad.Text = "Load...";
      this.ButtonLoad.Click += new System.EventHandler(this.ButtonLoad_Click);
      // 
      // CheckBoxCreateFile
      // 
      this.CheckBoxCreateFile.Checked = true;
      this.CheckBoxCreateFile.CheckState = System.Windows.Forms.CheckState.Checked;
      this.CheckBoxCreateFile.Location = new System.Drawing.Point(440, 8);
      this.CheckBoxCreateFile.Name = "CheckBoxCreateFile";
      this.CheckBoxCreateFile.Size = new System.Drawing.Size(176, 24);
      this.CheckBoxCreateFile.TabIndex = 3;
      this.CheckBoxCreateFile.Text = "Recreate JPG file";
      // 
      // Form1
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(624, 255);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.CheckBoxCreateFile,
                                                                    this.ButtonLoad,
                                                                    this.FileName,
                                                                    this.JpegImage});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.Name = "Form1";
      this.Text = "Loading Encoded JPEG Images...";
      this.ResumeLayout(false);

    }

    [STAThread]
    static void Main()
    {
      Application.Run(new Form1());
    }

    private void ButtonLoad_Click(object sender, System.EventArgs e)
    {
      this.ReadImageFromXml(FileName.Text, CheckBoxCreateFile.Checked);
    }

    private void ReadImageFromXml(string filename, bool mustCreateFile)
    {
      XmlTextReader reader = new XmlTextReader(filename);

      try
      {
        // Reading the header
        reader.Read();
        // MoveToContent skips the XML declaration, whitespace and comments, so the attribute and
        // name checks below see the root element.
        reader.MoveToContent();
        string originalFileName = reader["OriginalFileName"];

        // Reading the Jpeg picture
        if (reader.LocalName == "jpeg")
        {
          // When the root is not named jpeg, nothing is decoded and the picture box keeps its
          // previous image.
          System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
          // The buffer is sized to the whole XML file, which always exceeds the decoded length since
          // each byte takes two hex digits; only the count that ReadBinHex returns is used.
          int lobLength = (int)(fileInfo.Length);
          byte[] blob = new byte[lobLength];
          // ReadBinHex returns how many bytes it decoded from the element's hex text.
          int count = reader.ReadBinHex(blob, 0, lobLength);

          System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
          memoryStream.Write(blob, 0, count);
          // The stream stays open: the bitmap reads from it for as long as it lives.
          Bitmap bmp = new Bitmap(memoryStream);

          if (mustCreateFile)
          {
            // GetFileName drops any directory part, so the copy is written to the working
            // directory, and FileMode.Create overwrites an existing file there.
            string outputFileName = System.IO.Path.GetFileName(originalFileName);
            System.IO.FileStream fileStream = new System.IO.FileStream(outputFileName, System.IO.FileMode.Create);
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);
            try
            {
              writer.Write(blob, 0, count);
            }
            finally
            {
              writer.Close();
            }
          }
          JpegImage.Image = bmp;
        }
      }
      finally
      {
        reader.Close();
      }
    }
    }
}
