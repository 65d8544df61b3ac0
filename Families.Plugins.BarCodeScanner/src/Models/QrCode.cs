/*
 * Models a scanned QR payload as a kind plus a code string, mapped to the JSON keys "code" and
 * "type".
 */
using System;
using Newtonsoft.Json;

namespace Families.Plugins.BarCodeScanner.Models
{
    public enum QrCodeType
    {
        FamilyAlbum,
        Member
    }

    public class QrCode
    {
        /// <summary>
        /// Json.NET builds instances through this constructor, because the property setters are
        /// private.
        /// </summary>
        [JsonConstructor]
        public QrCode(QrCodeType type, string code)
        {
            this.Type = type;
            this.Code = code;
        }

        [JsonProperty("code")]
        public string Code { get; private set; }
        
        [JsonProperty("type")]
        public QrCodeType Type { get; private set; }
    }
}
