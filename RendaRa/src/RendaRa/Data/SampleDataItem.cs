/*
 * Holds six strings that describe one sample item. Only the constructor shown here assigns them,
 * and the private setters stop other classes from changing them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml.Media.Imaging;

namespace RendaRa.Data
{
    /// <summary>
    /// Generic item data model.
    /// </summary>
    public class SampleDataItem
    {
        /// <summary>
        /// The arguments are stored as given, with no null or empty checks. Note that imagePath
        /// comes before description in the parameter list, which differs from the order in which
        /// they are assigned.
        /// </summary>
        public SampleDataItem(String uniqueId, String title, String subtitle, String imagePath, String description, String content)
        {
            this.UniqueId = uniqueId;
            this.Title = title;
            this.Subtitle = subtitle;
            this.Description = description;
            this.ImagePath = imagePath;
            this.Content = content;
        }

        public string UniqueId { get; private set; }
        public string Title { get; private set; }
        public string Subtitle { get; private set; }
        public string Description { get; private set; }
        public string ImagePath { get; private set; }
        public string Content { get; private set; }

        /// <summary>
        /// Returns Title, so any text display of the item shows its title and no other field.
        /// </summary>
        public override string ToString()
        {
            return this.Title;
        }
    }
}
