using System;

namespace NordeTo.Droid.DataModel
{
    /// <summary>A clip: its name and the address of its encrypted audio.</summary>
    public class VoiceDataItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string AudioUrl { get; set; }
    }
}
