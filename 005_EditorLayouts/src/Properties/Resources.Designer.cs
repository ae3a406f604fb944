namespace EditorLayouts.Properties
{
    /// <summary>
    /// Typed access to Resources.resx: the Visualizador icon, which the editor shows when its
    /// module's icon can't be read.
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
                    resourceMan = new global::System.Resources.ResourceManager("EditorLayouts.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Icon Visualizador
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("Visualizador"); }
        }
    }
}
