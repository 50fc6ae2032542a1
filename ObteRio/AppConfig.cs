using System.Collections.Generic;

namespace ObteRio
{
    /// <summary>
    /// The app's open modules, in the order they were entered: a page pushes its module name when
    /// it appears and pops it when it disappears.
    /// </summary>
    public static class AppConfig
    {
        static readonly List<string> Modules = new List<string>();

        public static void PushModule(string module)
        {
            Modules.Add(module);
        }

        /// <summary>
        /// Removes the latest entry of that module.
        /// </summary>
        public static void PopModule(string module)
        {
            int index = Modules.LastIndexOf(module);
            if (index >= 0)
            {
                Modules.RemoveAt(index);
            }
        }
    }
}
