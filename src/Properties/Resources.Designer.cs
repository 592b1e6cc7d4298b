namespace LibraryCL.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the images of the progress dialog's buttons.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager(
                        "LibraryCL.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap ok
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("ok"); }
        }

        internal static global::System.Drawing.Bitmap cancel_b
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("cancel_b"); }
        }
    }
}
