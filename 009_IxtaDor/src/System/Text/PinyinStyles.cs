/*
 * Flags enum of pinyin output styles; its one member has the value 1, so styles are meant to
 * combine bitwise.
 */
using System;

namespace System.Text
{
    [Flags]
    public enum PinyinStyles
    {
        SpaceSeparated = 1
    }
}
