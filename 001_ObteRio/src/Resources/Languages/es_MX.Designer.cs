namespace ObteRio.Resources.Languages {
    /// <summary>
    ///   The Spanish texts (es_MX.resx): only the resource manager that LanguageService reads.
    /// </summary>
    internal class es_MX {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ObteRio.Resources.Languages.es_MX", global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(es_MX)).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
