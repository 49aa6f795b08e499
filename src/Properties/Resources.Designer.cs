namespace UpdateServer.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up the libraries embedded in this executable.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("UpdateServer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   The background of the install button, kept as PNG bytes.
        /// </summary>
        internal static global::System.Drawing.Bitmap ButtonDOwn2
        {
            get
            {
                return new global::System.Drawing.Bitmap(new global::System.IO.MemoryStream((byte[])ResourceManager.GetObject("ButtonDOwn2")));
            }
        }
    }
}
