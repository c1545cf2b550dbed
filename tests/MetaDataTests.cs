/*
 * Feeds MetaDataReader.ReadAttachmentMetaData files of several kinds: PDF, PNG, JPEG with EXIF, a
 * compound file, an unknown file and a missing one. It checks which MetaDataProperties subtype
 * comes back and which fields are filled. Each input is first written to a fresh temp folder, by
 * Write or built in place.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using OpenMcdf;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class MetaDataTests
{
    /// <summary>
    /// Writes the bytes under a new folder with the given name and returns the full path.
    /// </summary>
    private static string Write(string p_strName, byte[] p_arData)
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), p_strName);
        File.WriteAllBytes(strPath, p_arData);
        return strPath;
    }

    [Fact]
    public void PdfGivesAuthorTitlePagesVersionAndTheGeneralFacts()
    {
        string strPath = Path.Combine(TestFiles.NewFolder(), "plan.pdf");
        using (FileStream objFile = File.Create(strPath))
        {
            Document objDocument = new Document();
            PdfWriter objWriter = PdfWriter.GetInstance(objDocument, objFile);
            objDocument.AddAuthor("Alice");
            objDocument.AddTitle("Plan");
            objDocument.Open();
            // The creation date is put straight into the Info dictionary after Open, as a PDF date
            // string; it must read back as the DateTime built from the same fields.
            objWriter.Info.Put(PdfName.Creationdate, new PdfString("D:20200102030405"));
            objDocument.Add(new Paragraph("page one"));
            objDocument.NewPage();
            objDocument.Add(new Paragraph("page two"));
            objDocument.Close();
        }

        PDFProperties objPdf = Assert.IsType<PDFProperties>(new MetaDataReader().ReadAttachmentMetaData(strPath));

        Assert.Equal(FileType.PDF, objPdf.AttchmentType);
        Assert.Equal("Alice", objPdf.author);
        Assert.Equal("Plan", objPdf.title);
        // The producer is left to the library, so only its prefix is checked.
        Assert.StartsWith("iTextSharp", objPdf.pdfProducer);
        Assert.Equal(new System.DateTime(2020, 1, 2, 3, 4, 5), objPdf.CreationDate);
        // NewPage starts a second page, so the count is 2.
        Assert.Equal(2, objPdf.PDFPages);
        Assert.False(string.IsNullOrEmpty(objPdf.PdfVersion));
        // FileName, Extension and Size are general facts, also filled for the other kinds below.
        Assert.Equal("plan.pdf", objPdf.FileName);
        Assert.Equal(".pdf", objPdf.Extension);
        Assert.Equal(new FileInfo(strPath).Length, objPdf.Size);
    }

    [Fact]
    public void PngGivesItsSizeAndBitDepth()
    {
        ImageProperties objImage = Assert.IsType<ImageProperties>(new MetaDataReader().ReadAttachmentMetaData(Write("logo.png", TestFiles.Png(5, 7))));

        Assert.Equal(FileType.Image, objImage.AttchmentType);
        Assert.Equal(5, objImage.Width);
        Assert.Equal(7, objImage.Height);
        // The bitmap was made as 32-bit ARGB, so BitDepth is 32.
        Assert.Equal(32, objImage.BitDepth);
    }

    [Fact]
    public void JpegGivesItsExifMakeAndModel()
    {
        JpegImageProperties objJpeg = Assert.IsType<JpegImageProperties>(new MetaDataReader().ReadAttachmentMetaData(Write("photo.jpg", TestFiles.JpegWithExif("Acme", "Cam 1", "Paint 2"))));

        Assert.Equal(FileType.JpegImage, objJpeg.AttchmentType);
        Assert.Equal("Acme", objJpeg.Make);
        Assert.Equal("Cam 1", objJpeg.Model);
        Assert.Equal("Paint 2", objJpeg.Software);
        Assert.Equal("photo.jpg", objJpeg.FileName);
    }

    [Fact]
    public void CompoundFileGivesItsSummaryProperties()
    {
        // The .tif name doesn't match the content; the reader must still return OfficeMetaData for
        // this compound file.
        string strPath = Path.Combine(TestFiles.NewFolder(), "scan.tif");
        using (RootStorage objRoot = RootStorage.Create(strPath, Version.V3, StorageModeFlags.None))
        using (CfbStream objStream = objRoot.CreateStream("\u0005SummaryInformation"))
        {
            byte[] arSummary = TestFiles.SummaryInformation("Scan title", "Bob");
            objStream.Write(arSummary, 0, arSummary.Length);
        }

        OfficeMetaData objOffice = Assert.IsType<OfficeMetaData>(new MetaDataReader().ReadAttachmentMetaData(strPath));

        Assert.Equal(FileType.Office, objOffice.AttchmentType);
        Assert.Equal("Scan title", objOffice.Title);
        Assert.Equal("Bob", objOffice.Author);
    }

    [Fact]
    public void OtherFilesGiveTheGeneralFactsAndMissingOnesOnlyTheirName()
    {
        MetaDataProperties objData = new MetaDataReader().ReadAttachmentMetaData(Write("blob.dat", new byte[] { 1, 2, 3 }));

        // Exact type check: unknown content gives the base class, not a subtype.
        Assert.Equal(typeof(MetaDataProperties), objData.GetType());
        Assert.Equal(FileType.Other, objData.AttchmentType);
        Assert.Equal("blob.dat", objData.FileName);
        Assert.Equal(3, objData.Size);

        // A missing file still gives an object with only the name filled: size 0 and FileType
        // null.
        MetaDataProperties objMissing = new MetaDataReader().ReadAttachmentMetaData(Path.Combine(TestFiles.NewFolder(), "gone.dat"));
        Assert.Equal("gone.dat", objMissing.FileName);
        Assert.Equal(0, objMissing.Size);
        Assert.Null(objMissing.FileType);
    }
}
