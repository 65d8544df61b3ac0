namespace Families.Plugins.BarCodeScanner.Models
{
    /// <summary>
    /// Outcome of one scan; Text and RawBytes hold the same barcode content in two forms.
    /// </summary>
    public class ScanResult 
    {
        /// <summary>
        /// Gets or sets the character string contained in the Barcode.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the raw bytes contained in the Barcode.
        /// </summary>
        public byte[] RawBytes { get; set; }

        /// <summary>
        /// Gets or sets the date/time information about when the Barcode was scanned.
        /// </summary>
        public long Timestamp { get; set; }
    }
}
