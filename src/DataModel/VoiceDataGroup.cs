using System;
using System.Collections.Generic;

namespace NordeTo.Droid.DataModel
{
    /// <summary>A group of clips, with its header text and image.</summary>
    public class VoiceDataGroup
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public List<VoiceDataItem> Items { get; set; }
    }
}
