namespace Families.Plugins.BarCodeScanner.Models
{
    /// <summary>
    /// Display options for one scan; any text left null is handed to the scanner as null, and its
    /// handling is up to the platform implementation.
    /// </summary>
    public class BarcodeScanningOptions
    {
        /// <summary>
        /// Gets or sets whether to use a custom ViewOverlay
        /// </summary>
        public bool UseCustomOverlay { get; set; }

        /// <summary>
        /// Gets or sets the custom 'Scan' text
        /// </summary>
        public string TopText { get; set; }

        /// <summary>
        /// Gets or sets the custom 'BottomText' text
        /// </summary>
        public string BottomText { get; set; }

        /// <summary>
        /// Gets or sets the custom 'Cancel' text
        /// </summary>
        public string CancelButtonText { get; set; }

        /// <summary>
        /// Gets or sets the custom 'Flash' text
        /// </summary>
        public string FlashButtonText { get; set; }

        /// <summary>
        /// Gets or sets the message to show when the camera is not supported
        /// </summary>
        public string CameraUnsupportedMessage { get; set; }

    }
}
