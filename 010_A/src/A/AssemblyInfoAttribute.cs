/*
 * Declares an internal attribute whose string constructor argument is discarded.
 */
using System;


namespace A
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str) { }
    }
}
