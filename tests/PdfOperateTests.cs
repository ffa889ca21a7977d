/*
 * Tests PdfOperate end to end by writing a real PDF into memory and reading the first page back
 * with PdfPig, so each test checks what actually lands on the page: glyph positions, fonts,
 * colours, images and stroked paths. Write is the shared path: it opens the document, sets the
 * base font, runs the test's drawing calls and closes the document before parsing. Tests that need
 * a configured PdfOperate build it first and pass it in. The last test checks BidiConverter
 * directly on strings, without a PDF.
 */
using System;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using OpticalFiberEndFaceDetector;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;

public class PdfOperateTests
{
    const string DejaVu = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

    // Writes one report through PdfOperate as a caller would and reads its first page back.
    static Page Write(Action<PdfOperate> body, PdfOperate pdf = null, string font = DejaVu)
    {
        var stream = new MemoryStream();
        // Write disposes whatever PdfOperate it uses, including one passed in by a test, so a
        // passed instance cannot be reused afterwards.
        using (pdf = pdf ?? new PdfOperate())
        {
            pdf.OpenDocument(stream);
            pdf.SetBaseFont(font);
            body(pdf);
            pdf.CloseDocument();
        }
        // The bytes are read only after the using block ends; MemoryStream.ToArray still returns
        // its contents even if the stream has been closed.
        return UglyToad.PdfPig.PdfDocument.Open(stream.ToArray()).GetPage(1);
    }

    static string Text(Page page, Func<Letter, bool> which) =>
        string.Concat(page.Letters.Where(which).Select(l => l.Value));

    // A 2 x 2 24-bit BMP.
    static byte[] Bitmap()
    {
        // Size trace: a 14-byte file header plus a 40-byte info header gives the pixel offset of
        // 54. Each 2-pixel row holds 6 bytes, padded to 8, so two rows add 16 bytes, for 70 in
        // all.
        var bytes = new byte[70];
        var writer = new BinaryWriter(new MemoryStream(bytes));
        writer.Write((byte)'B'); writer.Write((byte)'M'); writer.Write(70); writer.Write(0); writer.Write(54);
        // Fields not written, including compression, stay zero from the new array, which marks the
        // pixels as uncompressed.
        writer.Write(40); writer.Write(2); writer.Write(2); writer.Write((short)1); writer.Write((short)24);
        Array.Fill<byte>(bytes, 200, 54, 16);
        return bytes;
    }

    [Fact]
    public void Document_WithMarginsIsAValidA4Pdf()
    {
        var pdf = new PdfOperate(72, 36, 36, 36);
        // 595 by 842 points is A4.
        Assert.Equal(595, pdf.PageSizeWidth);
        var page = Write(p => p.AddParagraph("Report", 12), pdf);
        Assert.Equal(595, page.Width, 0);
        Assert.Equal(842, page.Height, 0);
        // The first letter starts at x = 72, which matches the 72-point margin given to the
        // constructor.
        Assert.Equal(72, page.Letters[0].StartBaseLine.X, 0);
    }

    [Fact]
    public void Paragraphs_AreOnThePageInTheEmbeddedFontAndAligned()
    {
        var page = Write(p =>
        {
            p.AddParagraph("Fiber A", 12);
            p.AddLeading(20, 1);
            p.AddParagraph("Right", 12, Element.ALIGN_RIGHT, 0, 10, 0);
        });
        Assert.Equal("Fiber A Right", page.Text);
        Assert.All(page.Letters, l => Assert.Contains("DejaVuSans", l.FontName));
        // The right-aligned paragraph ends at the right margin, 36 points from the edge.
        Assert.Equal(559, page.Letters.Last().EndBaseLine.X, 0);
    }

    [Fact]
    public void Table_HoldsEveryCellAndASizeOfZeroKeepsThePreviousPhrase()
    {
        var page = Write(p =>
        {
            var table = new PdfPTable(2);
            p.setPhrase("Results", 12, true);
            p.SetPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_TOP, 1, 2, BaseColor.LightGray);
            p.setPhrase("Core", 10, true);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE, Rectangle.BOX);
            p.setPhrase("ignored", 0, true);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE, BaseColor.White);
            p.setPhrase("Clad", 10, true);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
            p.AddPdfTable(table, 300, true, Element.ALIGN_LEFT);
        });
        // Trace: the size-0 phrase leaves "Core" in place for the second cell, and the last two
        // cells both reuse "Clad".
        Assert.Equal("ResultsCoreCoreCladClad", page.Text);
        // Left-aligned with a locked width of 300: from the left margin, past a cell's padding of 2.
        Assert.Equal(38, page.Letters.Min(l => l.StartBaseLine.X), 0);
        // 336 is the 36-point margin plus the locked width of 300.
        Assert.True(page.Letters.Max(l => l.EndBaseLine.X) < 336);
    }

    [Fact]
    public void FailedResult_IsRedAndPassedIsNot()
    {
        var page = Write(p =>
        {
            var table = new PdfPTable(2);
            p.setPhrase("PASS", 10, true, true);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
            p.setPhrase("FAIL", 10, false, true);
            p.AddPdfCell(table, Element.ALIGN_LEFT, Element.ALIGN_MIDDLE);
            p.AddPdfTable(table, 300, true, Element.ALIGN_LEFT);
        });
        // Red is matched exactly as RGB (1, 0, 0).
        bool red(Letter l) => l.Color.ToRGBValues() == (1d, 0d, 0d);
        Assert.Equal("FAIL", Text(page, red));
        Assert.Equal("PASS", Text(page, l => !red(l)));
    }

    [Fact]
    public void Images_FromFileAndBytesArePlacedAndBadOnesSkipped()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
        File.WriteAllBytes(file, Bitmap());
        var page = Write(p =>
        {
            p.AddImage(file, 50, 50, 100, 600);
            p.AddImage(Bitmap(), 40, 40, 300, 600);
            // A missing file and unreadable bytes must neither add an image nor stop the paragraph
            // that follows.
            p.AddImage(file + ".missing", 50, 50, 0, 0);
            p.AddImage(new byte[] { 1, 2, 3 }, 50, 50, 0, 0);
            p.AddParagraph("still here", 10);
        });
        File.Delete(file);
        // Sorting by the left edge puts the file image (x 100) before the byte image (x 300).
        var images = page.GetImages().OrderBy(i => i.BoundingBox.Left).ToList();
        Assert.Equal(2, images.Count);
        Assert.Equal((100d, 600d, 50d), (images[0].BoundingBox.Left, images[0].BoundingBox.Bottom, images[0].BoundingBox.Width));
        Assert.Equal((300d, 600d, 40d), (images[1].BoundingBox.Left, images[1].BoundingBox.Bottom, images[1].BoundingBox.Width));
        Assert.Equal("still here", page.Text);
    }

    [Fact]
    public void Line_IsACyanStroke()
    {
        var page = Write(p => p.AddLine(2, 36, 700, 559, 700));
        var line = Assert.Single(page.Paths);
        Assert.True(line.IsStroked);
        Assert.Equal(2, line.LineWidth);
        Assert.Equal((0d, 1d, 1d), line.StrokeColor.ToRGBValues());
        var bounds = line.GetBoundingRectangle().Value;
        // The stroke runs from x 36 to 559 at y 700, so its bounding box is flat.
        Assert.Equal((36d, 559d, 700d), (bounds.Left, bounds.Right, bounds.Bottom));
    }

    [Fact]
    public void Footer_IsTheLastPhraseAtTheBottomRight()
    {
        var page = Write(p =>
        {
            p.setPhrase("Page 1", 8, true);
            p.AddContentUnder();
        });
        Assert.Equal("Page 1", page.Text);
        Assert.Equal(20, page.Letters[0].StartBaseLine.Y, 0);
        Assert.Equal(560, page.Letters.Last().EndBaseLine.X, 0);
    }

    [Fact]
    public void Persian_IsShapedAndReadsRightToLeft()
    {
        // HOME is pointed at a temporary folder whose .fonts directory holds DejaVu, so the font
        // given by bare file name below is found there; the real value is restored in finally.
        string home = Environment.GetEnvironmentVariable("HOME");
        string fakeHome = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(fakeHome, ".fonts"));
        File.Copy(DejaVu, Path.Combine(fakeHome, ".fonts", "DejaVuSans.ttf"));
        Environment.SetEnvironmentVariable("HOME", fakeHome);
        try
        {
            var pdf = new PdfOperate();
            // The language is set before Write opens the document, in the same order as the report
            // example.
            pdf.setLanguage("Persian");
            var page = Write(p =>
            {
                p.AddParagraph("سلام", 12, Element.ALIGN_RIGHT, 0, 0, 0);
                var table = new PdfPTable(1);
                p.setPhrase("سلام", 10, false, true);
                p.AddPdfCell(table, Element.ALIGN_RIGHT, Element.ALIGN_MIDDLE);
                p.AddPdfTable(table, 300, true, Element.ALIGN_RIGHT);
            }, pdf, "DejaVuSans.ttf");
            // Sorting from top to bottom and then left to right gives the order a reader sees, so
            // the expected string checks both shaping and right-to-left ordering.
            var shown = page.Letters.OrderByDescending(l => l.StartBaseLine.Y).ThenBy(l => l.StartBaseLine.X);
            Assert.Equal("\uFEE1\uFEFC\uFEB3\uFEE1\uFEFC\uFEB3", string.Concat(shown.Select(l => l.Value)));
            // The first three letters come from the paragraph; the rest come from the cell written
            // with pass false.
            Assert.All(page.Letters.Skip(3), l => Assert.Equal((1d, 0d, 0d), l.Color.ToRGBValues()));
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(fakeHome, true);
        }
    }

    [Fact]
    public void BidiConverter_OrdersRightToLeftTextForDisplay()
    {
        // Digits keep their own order and come first; the letters are reversed.
        Assert.Equal("123 مالس", BidiConverter.Convert("سلام 123", true, true));
        // Brackets keep facing the word.
        Assert.Equal("(مالس)", BidiConverter.Convert("(سلام)", true, true));
        // With a left-to-right base and no right-to-left letters, no level is odd, so lowestOdd
        // stays at int.MaxValue, the reversal loop never runs and the text comes back unchanged.
        Assert.Equal("Fiber (A) 12", BidiConverter.Convert("Fiber (A) 12", false, true));
        // Empty input returns before any levels are computed.
        Assert.Equal("", BidiConverter.Convert("", true, true));
        // Display to logical undoes logical to display.
        Assert.Equal("سلام (1) 23", BidiConverter.Convert(BidiConverter.Convert("سلام (1) 23", true, true), true, false));
    }
}
