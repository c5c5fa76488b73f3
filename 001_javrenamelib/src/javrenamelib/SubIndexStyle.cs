/*
 * Lists four sub-index styles: letters, letters without a space, digits, or underscore-prefixed
 * digits.
 */
using javrenamelib;
using System.Windows.Forms;

namespace javrenamelib
{
    public enum SubIndexStyle
    {
        Alphabet,               // abc
        AlphabetWithoutSpace,
        Number,                 // 123
        NumberWithUnderbar      // _123
    }
}
