// Stand-in: the three iTextSharp 5 members that PdfOperate.cs calls and the served port
// iTextSharp.LGPLv2.Core holds under other names. Each one hands on to the port's member.
using iTextSharp.text;

namespace iTextSharp.text.pdf
{
    // iTextSharp 5's name for the port's CmykColor.
    public class CMYKColor : CmykColor
    {
        public CMYKColor(float cyan, float magenta, float yellow, float black)
            : base(cyan, magenta, yellow, black)
        {
        }
    }
}

// In the global namespace, so that PdfOperate.cs sees these extension members without a using.
public static class ITextSharp5Names
{
    extension(BaseColor)
    {
        // iTextSharp 5's name for BaseColor.Red.
        public static BaseColor RED => BaseColor.Red;
    }

    extension(Image)
    {
        // The port has no recoverImage flag: the bytes are read as they are.
        public static Image GetInstance(byte[] imgb, bool recoverImage) => Image.GetInstance(imgb);
    }
}
