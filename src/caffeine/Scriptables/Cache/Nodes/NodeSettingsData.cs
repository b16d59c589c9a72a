/*
 * Node flag stored by NodeSettings; incompatible node assembly starts enabled.
 */
namespace Caffeine.Scriptables.Cache.Nodes
{
    [System.Serializable]
    public class NodeSettingsData
    {
        public bool EnableIncompatibleNodeAssembly = true;
    }
}
