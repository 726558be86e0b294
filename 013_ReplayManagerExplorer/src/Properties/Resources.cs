/*
 * Hands out named 16x16 bitmaps. A blank one is created the first time a name is asked for and
 * kept in a shared dictionary, so every later call with that name returns the same Bitmap object.
 * Each property passes a fixed name to GetImage. SetPlaceholderImages instead fills an ImageList
 * with fresh, uncached blank images sized to the list.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ReplayManagerExplorer.Properties
{
    /// <summary>
    /// The explorer's images. The picture files are not part of the sources, so each image is a
    /// blank placeholder of the usual 16x16 icon size, made once per name.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Keyed by the names used in the properties below. Entries are never removed or disposed,
        /// so the bitmaps live for the whole process.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Because the cached object is shared, a caller that disposes or draws on a returned
        /// bitmap affects every other user of that name.
        /// </summary>
        private static Bitmap GetImage(string name)
        {
            // The lock covers both lookup and insert, so two threads asking for a new name at once
            // still end up with a single bitmap.
            lock (images)
            {
                Bitmap image;
                if (!images.TryGetValue(name, out image))
                {
                    // Blank and sized 16x16 whatever the caller displays it at.
                    image = new Bitmap(16, 16);
                    images[name] = image;
                }
                return image;
            }
        }

        /// <summary>
        /// Each property costs a locked dictionary lookup per call; only the first call for a name
        /// creates a bitmap.
        /// </summary>
        internal static Bitmap check { get { return GetImage("check"); } }

        internal static Bitmap comp_logo { get { return GetImage("comp_logo"); } }

        internal static Bitmap copy { get { return GetImage("copy"); } }

        internal static Bitmap data_certificate { get { return GetImage("data_certificate"); } }

        internal static Bitmap data_copy { get { return GetImage("data_copy"); } }

        internal static Bitmap data_delete { get { return GetImage("data_delete"); } }

        internal static Bitmap data_forbidden { get { return GetImage("data_forbidden"); } }

        internal static Bitmap data_gear { get { return GetImage("data_gear"); } }

        internal static Bitmap data_into_1 { get { return GetImage("data_into_1"); } }

        internal static Bitmap data_ok { get { return GetImage("data_ok"); } }

        internal static Bitmap data_out { get { return GetImage("data_out"); } }

        internal static Bitmap data_preferences { get { return GetImage("data_preferences"); } }

        internal static Bitmap data_refresh { get { return GetImage("data_refresh"); } }

        internal static Bitmap data_replace { get { return GetImage("data_replace"); } }

        internal static Bitmap data_scroll { get { return GetImage("data_scroll"); } }

        internal static Bitmap data_time { get { return GetImage("data_time"); } }

        /// <summary>
        /// Stands in for an image list's designer stream, which is not part of the sources: gives
        /// the list one blank placeholder per image the designer then names.
        /// </summary>
        internal static void SetPlaceholderImages(System.Windows.Forms.ImageList list, int count)
        {
            // Adds exactly count images; a count of zero or less adds none. Images already in the
            // list are kept, so new ones are appended after them.
            for (int i = 0; i < count; i++)
            {
                // Uses the list's own ImageSize, so an ImageList set to 32x32 gets 32x32 bitmaps.
                // Each call creates new objects that are not cached.
                list.Images.Add(new Bitmap(list.ImageSize.Width, list.ImageSize.Height));
            }
        }

        internal static Bitmap data_up { get { return GetImage("data_up"); } }

        internal static Bitmap date_time { get { return GetImage("date_time"); } }

        internal static Bitmap environment_preferences { get { return GetImage("environment_preferences"); } }

        internal static Bitmap firewall_warning { get { return GetImage("firewall_warning"); } }

        internal static Bitmap folder_document { get { return GetImage("folder_document"); } }

        internal static Bitmap folder_time { get { return GetImage("folder_time"); } }

        internal static Bitmap information { get { return GetImage("information"); } }

        internal static Bitmap nav_plain_green { get { return GetImage("nav_plain_green"); } }

        internal static Bitmap note_pinned { get { return GetImage("note_pinned"); } }

        internal static Bitmap note_warning { get { return GetImage("note_warning"); } }

        internal static Bitmap preferences { get { return GetImage("preferences"); } }

        internal static Bitmap server_preferences { get { return GetImage("server_preferences"); } }

        internal static Bitmap warning { get { return GetImage("warning"); } }

        internal static Bitmap workstation_network { get { return GetImage("workstation_network"); } }
    }
}
