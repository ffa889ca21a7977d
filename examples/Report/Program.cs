// Writes a one-page fiber end-face inspection report through PdfOperate.
// Usage: dotnet run --project examples/Report -- OUT.pdf [IMAGE] [Persian|Arabic]
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using OpticalFiberEndFaceDetector;

class Program
{
    // Title, results, core, pass, cladding, fail, footer.
    static readonly string[] English = { "Optical fiber end-face inspection", "Results", "Core", "Pass", "Cladding", "Fail", "Page 1" };
    static readonly string[] Persian = { "گزارش بازرسی سطح مقطع فیبر نوری", "نتایج", "هسته", "قبول", "روکش", "مردود", "صفحه ۱" };
    static readonly string[] Arabic = { "تقرير فحص وجه نهاية الألياف الضوئية", "النتائج", "اللب", "ناجح", "الغلاف", "راسب", "صفحة 1" };

    static void Main(string[] args)
    {
        string language = args.Skip(1).FirstOrDefault(a => a == "Persian" || a == "Arabic") ?? "English";
        string image = args.Skip(1).FirstOrDefault(a => a != language);
        bool rtl = language != "English";
        string[] text = language == "Persian" ? Persian : language == "Arabic" ? Arabic : English;

        using (var stream = File.Create(args[0]))
        using (var pdf = new PdfOperate())
        {
            pdf.setLanguage(language);
            pdf.OpenDocument(stream);
            // Arabic and Persian fonts are looked up by file name in the user's Fonts folder.
            pdf.SetBaseFont(rtl ? "DejaVuSans.ttf" : "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
            pdf.AddParagraph(text[0], 16, Element.ALIGN_CENTER, 12, 0, 0);

            var table = new PdfPTable(2);
            pdf.setPhrase(text[1], 12, rtl);
            pdf.SetPdfCell(table, Element.ALIGN_CENTER, Element.ALIGN_MIDDLE, 1, 2, BaseColor.LightGray);
            Row(pdf, table, text[2], text[3], true, rtl);
            Row(pdf, table, text[4], text[5], false, rtl);
            pdf.AddPdfTable(table, 400, true, Element.ALIGN_CENTER);

            if (image != null)
                pdf.AddImage(image, 200, 200, (pdf.PageSizeWidth - 200) / 2, 450);
            pdf.AddLine(1, 36, 60, pdf.PageSizeWidth - 36, 60);
            pdf.setPhrase(text[6], 9, rtl);
            pdf.AddContentUnder();
            pdf.CloseDocument();
        }
    }

    // A result row, its label first in reading order: on the right for right-to-left text.
    static void Row(PdfOperate pdf, PdfPTable table, string label, string result, bool pass, bool rtl)
    {
        int align = rtl ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT;
        void Label()
        {
            pdf.setPhrase(label, 11, rtl);
            pdf.AddPdfCell(table, align, Element.ALIGN_MIDDLE);
        }
        if (!rtl)
            Label();
        pdf.setPhrase(result, 11, pass, rtl);
        pdf.AddPdfCell(table, align, Element.ALIGN_MIDDLE);
        if (rtl)
            Label();
    }
}
