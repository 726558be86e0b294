namespace NormeNia.Properties
{
    /// <summary>
    /// The part's images. The image files are not in the repository, so each is a blank placeholder of
    /// the size its picture box shows.
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Bitmap CPT_RGB_LG
        {
            get { return new System.Drawing.Bitmap(361, 108); }
        }
    }
}
