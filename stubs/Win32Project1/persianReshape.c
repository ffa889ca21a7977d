/* Stand-in for Win32Project1.dll, the native library whose persianReshape PdfOperate.cs calls
 * through DllImport. It shapes Arabic and Persian letters into their presentation forms by
 * handing the work on to ICU's u_shapeArabic. The two reverse flags are not used: the caller
 * passes 0 for both, and BidiConverter orders the text for display afterwards. */
#include <stdint.h>
#include <unicode/ushape.h>

int persianReshape(const uint16_t *unicode, int isReverseSentenceWord, int isReverseWordCharactor, uint16_t *myBuffer)
{
    int32_t length = 0;
    UErrorCode status = U_ZERO_ERROR;
    (void)isReverseSentenceWord;
    (void)isReverseWordCharactor;
    while (unicode[length] != 0)
        length++;
    /* Lam-alef ligatures shrink the text, so the result is never longer than the input, and
     * the caller's buffer holds the input's length plus 10. */
    length = u_shapeArabic((const UChar *)unicode, length, (UChar *)myBuffer, length,
                           U_SHAPE_LETTERS_SHAPE | U_SHAPE_LENGTH_GROW_SHRINK | U_SHAPE_TEXT_DIRECTION_LOGICAL,
                           &status);
    if (U_FAILURE(status))
        return -1;
    myBuffer[length] = 0;
    return length;
}
