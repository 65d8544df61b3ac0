using System;

namespace Families.Plugins.BarCodeScanner.Exceptions
{
    /// <summary>
    /// A scan that gave no usable code.
    /// </summary>
    public class ScannerException : Exception
    {
    }
}
