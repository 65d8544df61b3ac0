/*
 * Shared enums and small contracts: capitalization and image-placement options, a delegate that
 * returns the strings for a named field, and page-pop and base-URL interfaces.
 */
using Families.Data;
using System;

namespace Families
{
    public enum CapitalizationType { None, Words, Sentences, AllCharacters };
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom,
        ImageInCenter         
    }

    public delegate string[] GetSubfieldStrings(string fieldName);

    public interface ITrackedPage
    {
        void BeingPopped();
        event EventHandler Popped;
    }

    public interface IBaseUrl
    {
        string Get();
    }
}
