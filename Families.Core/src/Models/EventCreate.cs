/*
 * Dialog payload for creating an event: a name, a date preset to local now at construction, and a
 * QR code switch.
 */
using System;

namespace Families.Core.Models
{
    public class EventCreate : DialogPayload
    {
        public EventCreate()
        {
            Date = DateTime.Now;
        }

        public string Name { get; set; }
        public DateTime Date { get; set; }
        public bool EnableQrCode { get; set; }
    }
}
