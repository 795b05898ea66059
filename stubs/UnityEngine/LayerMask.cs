// Stand-in for UnityEngine.LayerMask: layer names to numbers, from the engine's built-in layers and the
// project's own ones (its tag manager's list, which the host gives).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        private static bool tagManagerRead;

        public static int NameToLayer(string layerName)
        {
            ReadTagManager();
            int layer;
            return layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        // On first use: the project's tag manager, "name = number" lines in ProjectSettings/TagManager.txt beside Resources/.
        private static void ReadTagManager()
        {
            if (tagManagerRead || Resources.Root == null)
            {
                return;
            }
            tagManagerRead = true;
            string file = Path.Combine(Path.GetDirectoryName(Resources.Root), "ProjectSettings", "TagManager.txt");
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                int equals = line.IndexOf('='), layer;
                if (equals > 0 && int.TryParse(line.Substring(equals + 1).Trim(), out layer))
                {
                    layers[line.Substring(0, equals).Trim()] = layer;
                }
            }
        }
    }
}
