// Stand-in for Atlas.Framework.Core.Definitions (an outside UI framework that is not in the tree): the
// resource key the program looks up with FindResource, with only the key it uses. The key is a
// ComponentResourceKey, so WPF finds its style in this assembly's Themes/Generic.xaml wherever it is
// looked up.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Atlas.Framework.Core.Definitions
{
    public static class ResourceDefinitions
    {
        private static readonly ComponentResourceKey atlasTextBoxStyleKey = new ComponentResourceKey(typeof(ResourceDefinitions), "AtlasTextBoxStyle");

        /// <summary>The key of the text box style.</summary>
        public static ComponentResourceKey AtlasTextBoxStyleKey { get { return atlasTextBoxStyleKey; } }
    }
}
