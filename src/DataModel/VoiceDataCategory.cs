using System;
using System.Collections.Generic;

namespace NordeTo.Droid.DataModel
{
    /// <summary>A category of the voice board, with its groups.</summary>
    public class VoiceDataCategory
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public List<VoiceDataGroup> Groups { get; set; }

        /// <summary>The Id's hash: MainActivity adds the drawer items under the category's hash and opens the first category by its Id's hash.</summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
