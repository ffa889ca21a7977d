/*
 * Wraps iTextSharp to build one PDF per instance. The constructor creates an A4 document,
 * OpenDocument binds a writer to a stream and opens it, the Add methods append content, and
 * CloseDocument finishes the file. Text calls share state: SetBaseFont must run before any font
 * size is set, and setPhrase stores the phrase that the cell methods and AddContentUnder later
 * consume. The language chosen through setLanguage decides whether text first goes through the
 * native reshaper and BidiConverter. Dispose disposes the document.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Timers;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpticalFiberEndFaceDetector
{
    public class PdfOperate : IDisposable
    {
        /// <summary>
        /// Native entry point called only by GetSpecialString, which passes a pointer to a
        /// zero-terminated UTF-16 buffer, two integer flags and an output array for the native side
        /// to fill.
        /// </summary>
        [DllImport("Win32Project1.dll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int persianReshape(IntPtr unicode, int isReverseSentenceWord, int isReverseWordCharactor, ushort[] myBuffer);

        //function to find the pointer from array of ushorts
        public IntPtr GetPtrFormUshortArray(ushort[] value)
        {
            // Returns the address of element 0, so the array must be non-empty; GetSpecialString
            // always passes at least one slot and keeps the array pinned while the pointer is in
            // use.
            unsafe
            {
                fixed (ushort* p = &value[0])
                {
                    return new IntPtr(p);
                }
            }
        }
        //return the reshaped string
        public string GetSpecialString(string text)
        {
            String reshapedString = "";
            //step 1 : convert input String to unishort[]
            // Pinned, so the pointer below stays valid after its fixed block ends, and one longer
            // than the text, so the native code finds the terminating zero.
            ushort[] value = GC.AllocateArray<ushort>(text.Length + 1, pinned: true);
            // Copies each UTF-16 code unit and leaves the extra last slot at 0; for example "abc"
            // becomes [a, b, c, 0].
            for (int i = 0; i < text.Length; i++)
            {
                value[i] = text[i];
            }
            //step 2:find pointer from Array of ushort
            IntPtr pointer = GetPtrFormUshortArray(value);
            //step 3:Sent pointer to the Dll persian reshape
            ushort[] buf = new ushort[text.Length + 10];
            // Both reverse flags go as 0, and the reshaped result comes back in buf.
            persianReshape(pointer, 0, 0, buf);
            // Keeps the pinned input array reachable until the native call has returned.
            GC.KeepAlive(value);
            // Rebuilds the result from every non-zero slot, so zeros anywhere in buf are dropped,
            // not just trailing ones; a 5-character input gives 15 slots, so at most 15 characters
            // come back.
            for (int i = 0; i < buf.Length; i++)
            {
                if (buf[i] != 0)
                {
                    reshapedString = reshapedString + (((char)buf[i]).ToString());
                }
            }
            return reshapedString;
        }

        // pageSize width and height
        public float PageSizeWidth { get { return pageSizeWidth; } }
        public float PageSizeHeight { get { return pageSizeHeight; } }


        private iTextSharp.text.Rectangle rect = iTextSharp.text.PageSize.A4;
        private float pageSizeWidth = iTextSharp.text.PageSize.A4.Width;
        private float pageSizeHeight = iTextSharp.text.PageSize.A4.Height;
        /// <summary>
        /// The constructors read rect when they build the document, and at that point rect still
        /// holds A4 from its field initializer.
        /// </summary>
        public iTextSharp.text.Rectangle Rect
        {
            get { return rect; }
            set { rect = value; }
        }
        // itextsharp document
        iTextSharp.text.Document document;

        // itextsharp pdfwriter
        iTextSharp.text.pdf.PdfWriter pdfWriter;

        // itextsharp font
        iTextSharp.text.Font font;

        // itextsharp basefont
        iTextSharp.text.pdf.BaseFont baseFont;

        // itextsharp chunk
        iTextSharp.text.Chunk chunk;

        // itextsharp phrase
        iTextSharp.text.Phrase phrase;

        // itextsharp pdfcell
        iTextSharp.text.pdf.PdfPCell cell;
     

       
        /// <summary>
        /// Only the exact, case-sensitive values "Arabic" and "Persian" turn on font-folder lookup
        /// and text reshaping.
        /// </summary>
        private String language ="English";
        public PdfOperate()
        {
            this.document = new iTextSharp.text.Document(rect);
        }

        public PdfOperate(float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            // Same as the default constructor but with page margins, which the document applies to
            // flowing content.
            this.document = new iTextSharp.text.Document(rect, marginLeft, marginRight, marginTop, marginBottom);
        }

        /// <summary>
        /// Must run before the document is opened and before AddLine or AddContentUnder, which draw
        /// through pdfWriter.
        /// </summary>
        public void GetInstance(Stream os)
        {
            this.pdfWriter = iTextSharp.text.pdf.PdfWriter.GetInstance(this.document, os);
        }

        // open document
        public void OpenDocument(Stream os)
        {
            // Attaches the writer first, then opens the document, since iTextSharp needs a writer
            // on the document before Open.
            this.GetInstance(os);
            document.Open();
        }

        // close document
        public void CloseDocument()
        {
            document.Close();
        }

        // set basefont path
        public void SetBaseFont(string path)
        {
            // For Arabic or Persian, path is treated as a file name under the system Fonts folder,
            // so "arial.ttf" becomes that folder plus "arial.ttf"; otherwise path is used as
            // given. Both branches embed the font with Identity-H encoding.
            if (language=="Arabic" || language=="Persian")
            {
                string fontPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), path);
                baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(fontPath, "Identity-H", true);
            }
            else
            {
                baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(path, "Identity-H", true);
            }
         
        }

        // set font size
        public void SetFont(float size)
        {
            // Rebuilds the shared font from baseFont at the given size; later paragraph and phrase
            // calls read this field.
            font = new iTextSharp.text.Font(baseFont, size);
        }

        //set chunk with font and content

        public void SetChunk(string content, float size)
        {
            // Does nothing when no base font is set; the chunk it builds is stored but not read
            // anywhere in this class.
            if (baseFont != null)
            {
                this.SetFont(size);
                chunk = new iTextSharp.text.Chunk(content, font);
            }
        }

        public void setLanguage(string language)
        {
            this.language = language;
        }
        //set phrase wit content

        public void setPhrase(string content, float size,bool rightToLeft)
        {
            // If baseFont is missing or size is zero or less, phrase keeps its previous value, and
            // the next cell call reuses that old text.
            if (baseFont != null && size > 0)
            {
                this.SetFont(size);
                if (language == "Arabic" || language == "Persian")
                {
                    // Only non-empty text goes to the native reshaper, but BidiConverter runs even
                    // on empty text, using the caller's direction flag.
                    if (content.Length > 0)
                        content = this.GetSpecialString(content);
                    content = BidiConverter.Convert(content,rightToLeft,true);
                }
                phrase = new iTextSharp.text.Phrase(content, font);
            }

        }
        /// <summary>
        /// When pass is true, the text is drawn in the shared font at the given size. When it is
        /// false, a local red font is used and the shared font is left as it was. Neither path
        /// checks baseFont.
        /// </summary>
        public void setPhrase(string content, float size, bool pass ,bool rightToLeft)
        {
            if (pass)
            {
                this.SetFont(size);
                if (language == "Arabic" || language == "Persian")
                {
                    if (content.Length > 0)
                        content = this.GetSpecialString(content);
                    content = BidiConverter.Convert(content, rightToLeft, true);
                }
                phrase = new iTextSharp.text.Phrase(content, font);
            }
            else
            {
                iTextSharp.text.Font f = new iTextSharp.text.Font(baseFont, size, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.RED);
                if (language == "Arabic" || language == "Persian")
                {
                    if (content.Length > 0)
                        content = this.GetSpecialString(content);
                    content = BidiConverter.Convert(content, rightToLeft, true);
                }
                phrase = new iTextSharp.text.Phrase(content, f);
            }

        }
        //add pdf cell into pdf table

        public void AddPdfCell(iTextSharp.text.pdf.PdfPTable pdfTable, int hAlignment, int vAlignment,int borderWidth)
        {
            // Each cell wraps the phrase from the last setPhrase call. The integer is assigned to
            // Border, which iTextSharp reads as a mask of sides to draw, so 0 draws no border.
            cell = new iTextSharp.text.pdf.PdfPCell(phrase);
            cell.Border = borderWidth;
            cell.VerticalAlignment = vAlignment;
            cell.HorizontalAlignment = hAlignment;
            pdfTable.AddCell(cell);
        }
        public void AddPdfCell(iTextSharp.text.pdf.PdfPTable pdfTable, int hAlignment, int vAlignment,iTextSharp.text.BaseColor color)
        {
            cell = new iTextSharp.text.pdf.PdfPCell(phrase);
            cell.HorizontalAlignment = hAlignment;
            cell.VerticalAlignment = vAlignment;
            // CMYK (1, 0, 0, 0) is full cyan, the border colour shared by these cell helpers and
            // by AddLine.
            cell.BorderColor = new iTextSharp.text.pdf.CMYKColor(1f,0f,0f,0f);
            cell.BackgroundColor = color;
            pdfTable.AddCell(cell);
        }
        public void AddPdfCell(iTextSharp.text.pdf.PdfPTable pdfTable, int hAlignment, int vAlignment)
        {
            cell = new iTextSharp.text.pdf.PdfPCell(phrase);
            cell.HorizontalAlignment = hAlignment;
            cell.VerticalAlignment = vAlignment;
            cell.BorderColor = new iTextSharp.text.pdf.CMYKColor(1f, 0f, 0f, 0f);
            pdfTable.AddCell(cell);
        }
        /// <summary>
        /// Like AddPdfCell with a colour, but also sets how many rows and columns the cell spans.
        /// </summary>
        public void SetPdfCell(iTextSharp.text.pdf.PdfPTable pdfTable, int hAlignment, int vAlignment,int rowSpan,int colSpan,iTextSharp.text.BaseColor color)
        {
            cell = new iTextSharp.text.pdf.PdfPCell(phrase);
            cell.Colspan = colSpan;
            cell.Rowspan = rowSpan;
            cell.HorizontalAlignment = hAlignment;
            cell.VerticalAlignment = vAlignment;
            cell.BorderColor = new iTextSharp.text.pdf.CMYKColor(1f, 0f, 0f, 0f);
            cell.BackgroundColor = color;
            pdfTable.AddCell(cell);
        }
        //add paragraph
        public void AddParagraph(string content,float fontSize)
        {
            // Adds the text as given, with no reshaping, in the shared font at fontSize.
            this.SetFont(fontSize);
            iTextSharp.text.Paragraph p = new iTextSharp.text.Paragraph(content, font);
            document.Add(p);
        }

        public void AddParagraph(string content, float fontsize, int Alignment, float SpacingAfter, float SpacingBefore, float MultipliedLeading)
        {
            this.SetFont(fontsize);
            // Unlike setPhrase, this overload always converts with right-to-left set to true and
            // skips BidiConverter when the text is empty.
            if (language == "Arabic" || language == "Persian")
            {
                if (content.Length > 0)
                {
                    content = this.GetSpecialString(content);
                    content = BidiConverter.Convert(content, true, true);
                }
            }
            iTextSharp.text.Paragraph p = new iTextSharp.text.Paragraph(content, font);
   
            p.Alignment = Alignment;
            // A zero argument leaves the library default in place instead of setting that property
            // to 0.
            if(SpacingAfter!=0)
                p.SpacingAfter = SpacingAfter;
            if(SpacingBefore!=0)
                p.SpacingBefore = SpacingBefore;
            if(MultipliedLeading!=0)
                p.MultipliedLeading = MultipliedLeading;
            document.Add(p);
        }
    
        //add leading
 
        public void AddLeading(int fixedLeading ,int multipliedLeading)
        {
            iTextSharp.text.Paragraph p = new iTextSharp.text.Paragraph();
            // An empty paragraph with this fixed and multiplied leading only adds vertical space.
            p.SetLeading(fixedLeading, multipliedLeading);
            document.Add(p);
        }
        //add pdf table
        public void AddPdfTable(iTextSharp.text.pdf.PdfPTable pdfTable, float width, bool lockedWidth, int alignment)
        {
            // iTextSharp applies TotalWidth to the layout only when LockedWidth is true; otherwise
            // the table's width percentage is used.
            pdfTable.TotalWidth = width;
            pdfTable.LockedWidth = lockedWidth;
            pdfTable.HorizontalAlignment = alignment;
            document.Add(pdfTable);
        }

        // add image with path and margin
        public void AddImage(string path,float width,float height,float absoluteX,float absoluteY)
        {
            // Any failure, such as an unreadable path, is swallowed, so the image is simply left
            // out of the PDF.
            try
            {
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(path);
                image.ScaleToFit(width, height);
                image.SetAbsolutePosition(absoluteX,absoluteY);
                document.Add(image);
            }
            catch (Exception)
            {
            }
        
        }

        // add image with image buffer and margin

        public void AddImage(byte[] imgBuffer,float width,float height,float absoluteX,float absoluteY)
        {
            try
            {
                // The bytes are parsed as an image, then scaled to fit inside width by height
                // while keeping their proportions.
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(imgBuffer, true);
                image.ScaleToFit(width, height);
                image.SetAbsolutePosition(absoluteX, absoluteY);
                document.Add(image);
            }
            catch (Exception)
            {
            }
           
        }

        // add line

        public void AddLine(float lineWidth, float startX, float startY, float endX, float endY)
        {
            // DirectContent draws above the page's flowing content. SaveState and RestoreState
            // keep this stroke colour and width from carrying over to later drawing.
            iTextSharp.text.pdf.PdfContentByte cb = pdfWriter.DirectContent;
            cb.SaveState();
            cb.SetColorStroke(new iTextSharp.text.pdf.CMYKColor(1f, 0f, 0f, 0f));
            cb.SetLineWidth(lineWidth);
            cb.MoveTo(startX, startY);
            cb.LineTo(endX, endY);
            cb.Stroke();
            cb.RestoreState();
        }

        // add current phrase right-aligned under the page content
        public void AddContentUnder()
        {
            // Draws the phrase beneath page content with its right edge 35 points from the page's
            // right side and 20 points above the bottom; on A4 (595 wide) that is x = 560.
            iTextSharp.text.pdf.ColumnText.ShowTextAligned(pdfWriter.DirectContentUnder, iTextSharp.text.Element.ALIGN_RIGHT, phrase, PageSizeWidth - 35, 20, 0);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The document is disposed only on the Dispose path; the finalizer passes false and leaves
        /// managed objects alone.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                document.Dispose();
            }
        }

        ~PdfOperate()
        {
            Dispose(false);
        }

      
    }
}
